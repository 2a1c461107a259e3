using System;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Specifies an event used when verifying a machine code.
	/// </summary>
	public class IsMachineCodeValidEventArgs : EventArgs
	{
		internal byte[] LocalCodeBytes, LicenseCodeBytes;
		internal bool ValidFlag = false, HandledFlag = false;

		internal IsMachineCodeValidEventArgs(byte[] localMachineCode, byte[] licenseMachineCode)
		{
			LocalCodeBytes = localMachineCode;
			LicenseCodeBytes = licenseMachineCode;
		}

        /// <summary>
        /// Gets and sets whether the license machine code matches the local one.
        /// </summary>
        public bool IsValid { get { return ValidFlag; } set { ValidFlag = value; } }

        /// <summary>
        /// Gets the local machine code.
        /// </summary>
        public byte[] LocalMachineCode { get { return LocalCodeBytes; } }

        /// <summary>
        /// Gets the license machine code.
        /// </summary>
        public byte[] LicenseMachineCode { get { return LicenseCodeBytes; } }

		/// <summary>
		/// Gets or sets whether the event has been handled.
		/// </summary>
		public bool Handled { get { return HandledFlag; } set { HandledFlag = value; } }
	}
}
