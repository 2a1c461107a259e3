using System;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Specifies an event used to load and save custom data.
	/// </summary>
	public class LoadSaveCustomInfoEventArgs : EventArgs
	{
		internal byte[] DataBytes;
		internal bool HandledFlag = false;

		internal LoadSaveCustomInfoEventArgs(byte[] data)
		{
			DataBytes = data;
		}

		/// <summary>
		/// Gets or sets the custom data.
		/// </summary>
		public byte[] Data { get { return DataBytes; } set { DataBytes = value; } }

		/// <summary>
		/// Gets or sets whether the event has been handled.
		/// </summary>
		public bool Handled { get { return HandledFlag; } set { HandledFlag = value; } }
	}
}
