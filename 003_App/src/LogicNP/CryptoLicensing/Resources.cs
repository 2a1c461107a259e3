using System.Drawing;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// The icons of the plugin picker. The images are not in the project: each is a blank
	/// placeholder.
	/// </summary>
	internal static class Resources
	{
		internal static Icon _lock
		{
			get { return App.Helpers.CreateIconFromResource(new Bitmap(16, 16)); }
		}
	}
}
