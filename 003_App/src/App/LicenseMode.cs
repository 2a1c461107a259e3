namespace App
{
	internal enum LicenseMode
	{
		Standard,
	}
}
