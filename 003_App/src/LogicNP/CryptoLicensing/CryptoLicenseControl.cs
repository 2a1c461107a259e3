using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LogicNP.CryptoLicensing
{
	// The event classes below repeat the library's (007's CryptoLicenseXML.cs) and stay out of the build.
#if CONTROL_EVENT_CLASSES
	#region Event class

	public class IsMachineCodeValidEventArgs : EventArgs
	{
		/// <summary>
		/// IsValid and Handled both start false, so a handler that does nothing leaves the code
		/// reported as not valid and not handled.
		/// </summary>
		internal bool isValidValue = false;
		internal byte[] localCodeBytes = null;
		internal byte[] licenseCodeBytes = null;
		internal bool handledFlag = false;
		/// <summary>
		/// Stores the array references as given, not copies, so later changes to either array show
		/// through the properties.
		/// </summary>
		internal IsMachineCodeValidEventArgs(byte[] localMachineCode, byte[] licenseMachineCode)
		{
			localCodeBytes = localMachineCode;
			licenseCodeBytes = licenseMachineCode;
		}

		public bool IsValid  
		{
			get{return isValidValue;}
			set{isValidValue = value;}
		}
		public byte[] LocalMachineCode {get {return localCodeBytes;}}
		public byte[] LicenseMachineCode {get {return licenseCodeBytes;}}
		public bool Handled {get{return handledFlag;} set{handledFlag = value;}}
	}

	public class LoadSaveEvaluationInfoEventArgs : EventArgs
	{
		internal byte[] dataBytes = null;
		internal bool handledFlag = false;
		/// <summary>
		/// Data is settable, so a handler can replace the array the caller passed in.
		/// </summary>
		internal LoadSaveEvaluationInfoEventArgs(byte[] data){dataBytes = data;}
		public byte[] Data {get{return dataBytes;} set{dataBytes = value;}}
		public bool Handled {get{return handledFlag;} set{handledFlag = value;}}
	}

	public class LoadSaveCustomInfoEventArgs : EventArgs
	{
		internal byte[] dataBytes = null;
		internal bool handledFlag = false;
		internal LoadSaveCustomInfoEventArgs(byte[] data) { dataBytes = data; }
		public byte[] Data { get { return dataBytes; } set { dataBytes = value; } }
		public bool Handled { get { return handledFlag; } set { handledFlag = value; } }
	}

	public class GetLocalMachineCodeEventArgs : EventArgs
	{
		internal byte[] machineCodeBytes = null;
		internal bool handledFlag = false;
		/// <summary>
		/// MachineCode stays null unless a handler assigns it.
		/// </summary>
		public GetLocalMachineCodeEventArgs(){}
		public byte[] MachineCode {get{return machineCodeBytes;} set{machineCodeBytes = value;}}
		public bool Handled {get{return handledFlag;} set{handledFlag = value;}}
	}

	public class InitWebRequestEventArgs : EventArgs
	{
		internal System.Net.HttpWebRequest httpRequest = null;
		internal InitWebRequestEventArgs(System.Net.HttpWebRequest request)
		{
			httpRequest = request;
		}

		public System.Net.HttpWebRequest Request { get { return httpRequest; } }
	}

	/// <summary>
	/// Used for the heartbeat event.
	/// </summary>
	public class FloatingHeartBeatEventArgs : EventArgs
	{
		internal Exception heartBeatException = null;
		/// <summary>
		/// Left at its default value until set inside this assembly; the start and end times are
		/// never exposed.
		/// </summary>
		internal FloatingHeartBeatResult heartBeatResult;
		internal DateTime startTime;
		internal DateTime endTime;

		internal FloatingHeartBeatEventArgs()
		{
		}

		public FloatingHeartBeatResult Result { get { return heartBeatResult; } }
		/// <summary>
		/// Null unless the heartbeat recorded an error.
		/// </summary>
		public Exception Exception { get { return heartBeatException; } }
	}

	#endregion
#endif

	#region License Control

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CryptoLicenseControl : Control
	{
		/// <summary>
		/// Created with the control and never replaced, since the property has no setter, so it is
		/// never null.
		/// </summary>
		private CryptoLicense m_CryptoLicense = new CryptoLicense();
		public CryptoLicenseControl()
		{
		}

		/// <summary>
		/// Get the underline license instance.
		/// </summary>
		[Browsable(false)]
		public CryptoLicense CryptoLicense { get { return m_CryptoLicense; } }

		protected override void OnPaint(PaintEventArgs e)
		{
			// Base painting runs first and raises Paint, so the caption is drawn over any handler
			// output.
			base.OnPaint(e);
			// Drawn at the top-left corner with the control's font and the system window-text
			// colour.
			e.Graphics.DrawString(App.StringLookup.GetString(100970), this.Font, SystemBrushes.WindowText, 0, 0);
		}
	}
	#endregion
}
