namespace App
{
	/// <summary>
	/// The program's strings, read by number from its string table (App.Resources.StringTable).
	/// </summary>
	internal static class StringLookup
	{
		internal static string GetString(int id)
		{
			return App.Resources.StringTable.ReadString(id);
		}

		internal static string Get(int id)
		{
			return GetString(id);
		}

		internal static string c85fd26ec36119778b6f222d4c991387a(int id)
		{
			return GetString(id);
		}
	}
}
