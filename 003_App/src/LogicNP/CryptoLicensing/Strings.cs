namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// The program's strings, read by number from its string table (App.Resources.StringTable).
	/// </summary>
	internal static class Strings
	{
		internal static string Get(int id)
		{
			return App.Resources.StringTable.ReadString(id);
		}
	}
}
