using System.Drawing;

namespace App
{
	/// <summary>
	/// The program's menu and button images. The images are not in the project: each is a blank
	/// 16x16 placeholder.
	/// </summary>
	internal static class IconResources
	{
		private static Bitmap Blank()
		{
			return new Bitmap(16, 16);
		}

		internal static Bitmap CopyHS { get { return Blank(); } }
		internal static Bitmap DeleteHS { get { return Blank(); } }
		internal static Bitmap Expand_large { get { return Blank(); } }
		internal static Bitmap HomeHS { get { return Blank(); } }
		internal static Bitmap NewDocumentHS { get { return Blank(); } }
		internal static Bitmap PropertiesHS { get { return Blank(); } }
		internal static Bitmap RenameFolderHS { get { return Blank(); } }
		internal static Bitmap add { get { return Blank(); } }
		internal static Bitmap cart { get { return Blank(); } }
		internal static Bitmap film { get { return Blank(); } }
		internal static Bitmap help { get { return Blank(); } }
		internal static Bitmap information { get { return Blank(); } }
		internal static Bitmap key { get { return Blank(); } }
		internal static Bitmap openHS { get { return Blank(); } }
		internal static Bitmap page_white_code_red { get { return Blank(); } }
		internal static Bitmap refresh_reset { get { return Blank(); } }
		internal static Bitmap saveHS { get { return Blank(); } }
		internal static Bitmap server { get { return Blank(); } }
		internal static Bitmap tick { get { return Blank(); } }
		internal static Bitmap validate_deactivation_code { get { return Blank(); } }
		internal static Bitmap validate_key { get { return Blank(); } }
		internal static Bitmap view_license_settings { get { return Blank(); } }
	}
}
