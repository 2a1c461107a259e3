using System;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Specifies an event used to load and save evaluation info.
	/// </summary>
	public class LoadSaveEvaluationInfoEventArgs : EventArgs
	{
		internal byte[] DataBytes;
		internal bool HandledFlag = false;

		internal LoadSaveEvaluationInfoEventArgs(byte[] data)
		{
			DataBytes = data;
		}

		/// <summary>
		/// Gets or sets the evaluation data.
		/// </summary>
		public byte[] Data { get { return DataBytes; } set { DataBytes = value; } }

		/// <summary>
		/// Gets or sets whether the event has been handled.
		/// </summary>
		public bool Handled { get { return HandledFlag; } set { HandledFlag = value; } }
	}
}
