using System;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Specifies an event raised for a floating license heartbeat.
	/// </summary>
	public class FloatingHeartBeatEventArgs : EventArgs
	{
		internal System.Exception HeartBeatException;
		internal FloatingHeartBeatResult HeartBeatResult;
		internal DateTime StartTime;
		internal DateTime EndTime;

		internal FloatingHeartBeatEventArgs() {}

		/// <summary>
		/// Gets the result of the heartbeat.
		/// </summary>
		public FloatingHeartBeatResult Result { get { return HeartBeatResult; } }

		/// <summary>
		/// Gets the exception that occurred during the heartbeat, if any.
		/// </summary>
		public System.Exception Exception { get { return HeartBeatException; } }
	}
}
