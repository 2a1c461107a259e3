using System;
using System.Net;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Specifies an event used to initialize a web request.
	/// </summary>
	public class InitWebRequestEventArgs : EventArgs
	{
		internal HttpWebRequest HttpRequest;

		internal InitWebRequestEventArgs(HttpWebRequest request)
		{
			HttpRequest = request;
		}

		/// <summary>
		/// Gets the web request.
		/// </summary>
		public HttpWebRequest Request { get { return HttpRequest; } }
	}
}
