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
	}
}
