/*
 * Holds one named usage entry with a start and end time, an entry ID and an optional table of
 * custom data. The custom data table is created only when CustomData is first read, so
 * HasCustomData stays false until entries are added through that dictionary.
 */
using System;
using System.Collections;

namespace LogicNP.CryptoLicensing
{

public class UsageReportFeature
{
	internal string entryID;
	internal DateTime startTime;
	internal DateTime endTime;
	internal string name;
	internal Hashtable customData;

	internal UsageReportFeature(string name, DateTime startTime, DateTime endTime)
	{
		this.name = name;
		this.startTime = startTime;
		this.endTime = endTime;
	}

	public string EntryID
	{
		get
		{
			return this.entryID;
		}
	}

	public DateTime StartTime
	{
		get
		{
			return this.startTime;
		}
	}

	public DateTime EndTime
	{
		get
		{
			return this.endTime;
		}
	}

	public string Name
	{
		get
		{
			return this.name;
		}
	}

	/// <summary>
	/// Optional custom data
	/// </summary>
	public IDictionary CustomData
	{
		get
		{
			if ( this.customData == null )
			{
				this.customData = new Hashtable();
			}
			return this.customData;
		}
	}

	internal bool HasCustomData
	{
		get
		{
			// Reads the field rather than CustomData, because the property would create an empty
			// table as a side effect.
			return (this.customData != null && this.customData.Count > 0);
		}
	}
}
}
