using System;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Specifies an event used to get the local machine code.
	/// </summary>
	public class GetLocalMachineCodeEventArgs : EventArgs
	{
		internal byte[] MachineCodeBytes;
		internal bool HandledFlag = false;

        /// <summary>
        /// Initializes a new instance of the GetLocalMachineCodeEventArgs class.
        /// </summary>
        public GetLocalMachineCodeEventArgs() {}

        /// <summary>
        /// Gets or sets the machine code.
        /// </summary>
        public byte[] MachineCode { get { return MachineCodeBytes; } set { MachineCodeBytes = value; } }

		/// <summary>
		/// Gets or sets whether the event has been handled.
		/// </summary>
		public bool Handled { get { return HandledFlag; } set { HandledFlag = value; } }
	}
}
