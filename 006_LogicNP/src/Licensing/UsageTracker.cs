using System;
using System.Text;

namespace Licensing {
internal class UsageTracker
{
	// Instance fields.
	internal LogicNP.CryptoLicensing.CryptoLicense license;

	// Class fields.
	private static System.DateTime defaultDate = new System.DateTime(1900, 1, 1);

	// Fields.
	private System.DateTime firstUseDate = System.DateTime.Now;
	private System.DateTime lastUseDate = defaultDate;
	private int usageDays = 0;
	private int executions = 0;
	private int cumulativeUsage = 0;
	private bool loaded = false;
	internal bool dayJustChanged = false;
	internal bool useJustCounted = false;

	internal int tamperState = -1; // 0=NotTampered -1=Undetermined 1=IsTampered

	public UsageTracker(LogicNP.CryptoLicensing.CryptoLicense _cryptoLicense) {
		license = _cryptoLicense;
	}

	private void EnsureLoaded() {
	    if (loaded == false) {
			LoadState();
			loaded = true;
	    }
	}

	internal System.DateTime FirstUseDate {
	    get {
			EnsureLoaded();
			return firstUseDate;
	    }
	} // FirstUseDate

	internal System.DateTime LastUseDate {
	    get {
			EnsureLoaded();
			return lastUseDate;
	    }
	} // LastUseDate

	internal int UsageDays {
	    get {
			EnsureLoaded();
			return usageDays;
	    }
	    set {
			EnsureLoaded();
			usageDays = value;
			bool f = PersistState();
	    }
	} // UsageDays

	internal int Executions {
	    get {
			EnsureLoaded();
			return executions;
	    }
	    set {
			EnsureLoaded();
			executions = value;
			bool f = PersistState();
	    }
	} // Executions

	internal int DaysSinceFirstUse {
	    get {
			EnsureLoaded();
			System.TimeSpan span = (System.DateTime.Now.Date - FirstUseDate.Date);
			int days = 0;
			if (span.Days < 0 || span.Days > short.MaxValue) days = short.MaxValue; else days = span.Days + 1;
			return days;
	    }
	    set {
			EnsureLoaded();
			firstUseDate = System.DateTime.Now.AddDays(-value);
			PersistState();
	    }
	} // DaysSinceFirstUse

	internal int CumulativeUsage {
	    get {
			EnsureLoaded();
			return cumulativeUsage;
	    }
	    set {
			EnsureLoaded();
			cumulativeUsage = value;
			bool f = PersistState();
	    }
	} // CumulativeUsage

	public void Reset() {
		firstUseDate = System.DateTime.Now;
		lastUseDate = defaultDate;
		usageDays = 0;
		executions = 0;
		cumulativeUsage = 0;
		bool c = PersistState();
	}

	internal virtual bool PersistState() {
		byte[] data = ToBytes();
		if (data != null) license.SaveEvaluationInfo(data);
		
		return false;
	}

	private void MarkExpired() {
		executions = short.MaxValue;
		usageDays = short.MaxValue;
		cumulativeUsage = short.MaxValue;
		firstUseDate = defaultDate;
	}

	internal virtual void LoadState() {
		loaded = true;
		byte[] data = null;
		try {
			data = license.LoadEvaluationInfo();
		} catch {
			MarkExpired();
			throw;
		}
		
		if (data != null) FromBytes(data);
		else PersistState();

		if (IsTampered) MarkExpired();
	}

	internal void RevertTick() {
	    if (dayJustChanged == true) {
			dayJustChanged = false;
			usageDays--;
			lastUseDate = firstUseDate.AddDays(-1);
	    }

	    if (useJustCounted == true) {
			useJustCounted = false;
			executions--;
	    }
	
		PersistState();
	} // RevertTick

	internal void RecordUse() {
		if (!IsTampered) {
			System.DateTime now = System.DateTime.Now;
		    if (executions < short.MaxValue) {
				executions++;
				useJustCounted = true;
		    }

		    if (now.Date != lastUseDate.Date) {
		        if (usageDays < short.MaxValue) {
					dayJustChanged = true;
					usageDays++;
		        }

				lastUseDate = now;
		    }

			bool c = PersistState();
		}
	} // RecordUse

	internal bool IsTampered {
	    get {
			if (tamperState == -1) tamperState = CheckTampering() ? 1 : 0;
			return tamperState == 1;
	    }
	} // IsTampered

	internal bool CheckTampering() {
		EnsureLoaded();
		if (license.EnableTamperChecking == false) return false;
		System.DateTime now = System.DateTime.Now;
		if (firstUseDate > now || lastUseDate > now) return true;
		return false;
	}

	private byte[] ToBytes() {
		byte[] data = new byte[4 * 7];

		int i = 0;
		byte[] value;
		value = BitConverter.GetBytes(firstUseDate.ToFileTime());
		value.CopyTo(data, i);
		i += 8;

		value = BitConverter.GetBytes(lastUseDate.ToFileTime());
		value.CopyTo(data, i);
		i += 8;

		value = BitConverter.GetBytes(usageDays);
		value.CopyTo(data, i);
		i += 4;

		value = BitConverter.GetBytes(executions);
		value.CopyTo(data, i);
		i += 4;

		value = BitConverter.GetBytes(cumulativeUsage);
		value.CopyTo(data, i);
		i += 4;

		return data;
	}

	private void FromBytes(byte[] data) {
		int i = 0;

		long ticks;
		ticks = BitConverter.ToInt64(data, i);
		firstUseDate = DateTime.FromFileTime(ticks);
		i += 8;

		ticks = BitConverter.ToInt64(data, i);
		lastUseDate = DateTime.FromFileTime(ticks);
		i += 8;

		usageDays = BitConverter.ToInt32(data, i);
		i += 4;

		executions = BitConverter.ToInt32(data, i);
		i += 4;

		cumulativeUsage = BitConverter.ToInt32(data, i);
		i += 4;
	}
}
}
