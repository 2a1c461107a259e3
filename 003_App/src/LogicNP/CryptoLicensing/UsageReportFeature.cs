/*
 * Holds one named usage-report entry with start and end times, an entry ID assigned outside the
 * constructor, and an optional custom-data table.
 */
namespace LogicNP.CryptoLicensing
{
	public class UsageReportFeature
	{
		/// <summary>
		/// The constructor leaves this null.
		/// </summary>
		internal string EntryIdValue;
		internal System.DateTime StartTimeValue;
		internal System.DateTime EndTimeValue;
		internal string NameValue;
		internal System.Collections.Hashtable CustomDataTable;
		internal UsageReportFeature(string name, System.DateTime startTime, System.DateTime endTime)
		{
			NameValue = name;
			StartTimeValue = startTime;
			EndTimeValue = endTime;
		}
		public string EntryID
		{
			get { return EntryIdValue; }
		}
		public System.DateTime StartTime
		{
			get { return StartTimeValue; }
		}
		public System.DateTime EndTime
		{
			get { return EndTimeValue; }
		}
		public string Name
		{
			get { return NameValue; }
		}
		public System.Collections.IDictionary CustomData
		{
			// Builds the table on first read; until then it stays null, and HasCustomData stays
			// false until an entry is added.
			get { if (CustomDataTable == null) CustomDataTable = new System.Collections.Hashtable(); return CustomDataTable; }
		}
		internal bool HasCustomData
		{
			get { if (CustomDataTable != null) return CustomDataTable.Count > 0; else return false; }
		}
	}
}
