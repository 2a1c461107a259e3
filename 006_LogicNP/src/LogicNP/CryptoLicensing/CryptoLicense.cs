/*
 * Exposes a license's runtime, activation, usage-day, unique-usage-day and execution limits, each
 * with a configured maximum, a current counter, a remaining count and a flag test. Getters call
 * VerifyTampered before reading state. Each Max setter needs IsConfigurable and stores the limit.
 * It then sets a per-limit bit in Flags when the value is positive, or masks that bit out when the
 * value is zero, negative or Int16.MaxValue. Current counters come from Util only while the
 * Accounted flag is set, and Remaining values are the maximum minus the current count, clamped at
 * zero.
 */
using System;
using Licensing;

namespace LogicNP.CryptoLicensing
{
	public partial class CryptoLicense
	{
		/// <summary>
		/// Minutes of elapsed runtime, reported only for run-time-limited licenses that have an
		/// activation record.
		/// </summary>
		public short CurrentRuntime
		{
			get
			{
				VerifyTampered();

				// Once the status records that the runtime was exceeded, the maximum itself is
				// reported, so RemainingRuntime becomes zero.
				if ((this.Status2 & LicenseStatus.RunTimeExceeded) != 0) return this.MaxRuntime;
				if (this.activation2 == null) return 0;

				// Elapsed time is measured from activation2.actual_time to the local clock, and
				// the short cast drops the fraction, so 90.7 minutes yields 90.
				if ((this.Flags & LicenseFlags.RunTimeLimited) != 0)
					return (short)(DateTime.Now - this.activation2.actual_time).TotalMinutes;

				return 0;
			}
		}

		public short RemainingRuntime
		{
			get
			{
				// The difference is computed before clamping, so a maximum of 60 with 75 minutes
				// used gives -15, reported as 0.
				short remaining = (short)(this.MaxRuntime - this.CurrentRuntime);
				if (remaining < 0) remaining = 0;
				return remaining;
			}
		}

		public short MaxCumulativeRuntime
		{
			get
			{
				bool tampered = VerifyTampered();
				return CumulativeRuntimeLimit;
			}
			set
			{
				// Limits can only be changed on a license marked configurable; otherwise an
				// InvalidOperationException is thrown with a message read from the string table.
				if (!IsConfigurable) throw new InvalidOperationException(StringTable.ReadString(913));
				CumulativeRuntimeLimit = value;
				// Zero, negative or Int16.MaxValue values mean no cumulative limit. Flags is ANDed
				// with a mask that lists many flags but omits RunTimeCumulativeLimited, so that
				// bit is cleared; any positive value sets the bit instead.
				if (CumulativeRuntimeLimit <= 0 || CumulativeRuntimeLimit >= Int16.MaxValue)
					this.Flags &= LicenseFlags.ExpireDate | LicenseFlags.ExpireDays | LicenseFlags.ValidDays |
						LicenseFlags.MachineCode | LicenseFlags.HasFloating | LicenseFlags.SerialNumber | LicenseFlags.UserName |
						LicenseFlags.CompanyName | LicenseFlags.Activation | LicenseFlags.UsageDays | LicenseFlags.Usage |
						LicenseFlags.Execution | LicenseFlags.EmailAddress | LicenseFlags.UserData | LicenseFlags.RunTimeLimited |
						LicenseFlags.IsFloating | LicenseFlags.FloatingTimeOut | LicenseFlags.NetMajor | LicenseFlags.NetMinor |
						LicenseFlags.FeatureBits | LicenseFlags.ProductVersion | LicenseFlags.ItemCode | LicenseFlags.MaxBuildDate |
						LicenseFlags.CheckLocalTime | LicenseFlags.DefinedFields | LicenseFlags.HasParentLicense | LicenseFlags.LicenseServer |
						LicenseFlags.Profile | LicenseFlags.SBuild | LicenseFlags.SignatureVersion;
				else if (CumulativeRuntimeLimit > 0)
					this.Flags |= LicenseFlags.RunTimeCumulativeLimited;
			}
		}

		/// <summary>
		/// Reads and writes the accumulated runtime held in Util, and both directions apply only
		/// when the Accounted flag is present.
		/// </summary>
		public short CurrentCumulativeRuntime
		{
			get
			{
				bool tampered = VerifyTampered();
				if ((this.Flags & LicenseFlags.Accounted) != 0)
					return (short)this.Util.CumulativeTotalRunTime;
				// Without the Accounted flag the counter reads as zero, and writes through the
				// setter are ignored.
				return 0;
			}
			set
			{
				bool tampered = VerifyTampered();
				if ((this.Flags & LicenseFlags.Accounted) != 0)
					this.Util.CumulativeTotalRunTime = value;
			}
		}

		public short RemainingCumulativeRuntime
		{
			get
			{
				// With a maximum of 100 and a current count of 30 this gives 70; if the current
				// count passes the maximum, the result clamps to 0.
				short remaining = (short)(this.MaxCumulativeRuntime - this.CurrentCumulativeRuntime);
				if (remaining < 0) remaining = 0;
				return remaining;
			}
		}

		/// <summary>
		/// Tests only the flag bit, which the MaxCumulativeRuntime setter keeps in step with the
		/// stored limit.
		/// </summary>
		public bool HasMaxCumulativeRuntime
		{
            get
            {
				bool tampered = VerifyTampered();
				return ((this.Flags & LicenseFlags.RunTimeCumulativeLimited) != 0);
			}
		}

		public short MaxActivations
		{
            get
            {
				bool tampered = VerifyTampered();
				return ActivationLimit;
			}
			set
			{
				if (!IsConfigurable) throw new InvalidOperationException(StringTable.ReadString(913));
				ActivationLimit = value;
				// Same rule as the cumulative runtime limit: the mask here omits Activation, so a
				// non-positive or Int16.MaxValue limit clears that bit, and a positive limit sets
				// it.
				if (ActivationLimit <= 0 || ActivationLimit == Int16.MaxValue)
					this.Flags &= LicenseFlags.ExpireDate | LicenseFlags.ExpireDays | LicenseFlags.ValidDays |
						LicenseFlags.MachineCode | LicenseFlags.HasFloating | LicenseFlags.SerialNumber | LicenseFlags.UserName |
						LicenseFlags.CompanyName | LicenseFlags.UsageDays | LicenseFlags.Usage |
						LicenseFlags.Execution | LicenseFlags.EmailAddress | LicenseFlags.UserData | LicenseFlags.RunTimeLimited |
						LicenseFlags.RunTimeCumulativeLimited |
						LicenseFlags.IsFloating | LicenseFlags.FloatingTimeOut | LicenseFlags.NetMajor | LicenseFlags.NetMinor |
						LicenseFlags.FeatureBits | LicenseFlags.ProductVersion | LicenseFlags.ItemCode | LicenseFlags.MaxBuildDate |
						LicenseFlags.CheckLocalTime | LicenseFlags.DefinedFields | LicenseFlags.HasParentLicense | LicenseFlags.LicenseServer |
						LicenseFlags.Profile | LicenseFlags.SBuild | LicenseFlags.SignatureVersion;
				else if (ActivationLimit > 0)
					this.Flags |= LicenseFlags.Activation;
			}
		}

		public bool HasMaxActivations
		{
			get
			{
				bool tampered = VerifyTampered();
				return ((this.Flags & LicenseFlags.Activation) != 0);
			}
		}

		/// <summary>
		/// Backed by UsageDayLimit and paired with the UsageDays flag bit, which is distinct from
		/// the Usage bit used for unique usage days.
		/// </summary>
		public short MaxUsageDays
		{
			get
			{
				bool tampered = VerifyTampered();
				return UsageDayLimit;
			}
			set
			{
				if (!IsConfigurable) throw new InvalidOperationException(StringTable.ReadString(913));
				this.UsageDayLimit = value;
				// The mask omits UsageDays, so a non-positive or Int16.MaxValue limit clears that
				// bit.
				if (UsageDayLimit <= 0 || UsageDayLimit == Int16.MaxValue)
					this.Flags &= LicenseFlags.ExpireDate | LicenseFlags.ExpireDays | LicenseFlags.ValidDays |
						LicenseFlags.MachineCode | LicenseFlags.HasFloating | LicenseFlags.SerialNumber | LicenseFlags.UserName |
						LicenseFlags.CompanyName | LicenseFlags.Activation | LicenseFlags.Usage |
						LicenseFlags.Execution | LicenseFlags.EmailAddress | LicenseFlags.UserData | LicenseFlags.RunTimeLimited |
						LicenseFlags.RunTimeCumulativeLimited |
						LicenseFlags.IsFloating | LicenseFlags.FloatingTimeOut | LicenseFlags.NetMajor | LicenseFlags.NetMinor |
						LicenseFlags.FeatureBits | LicenseFlags.ProductVersion | LicenseFlags.ItemCode | LicenseFlags.MaxBuildDate |
						LicenseFlags.CheckLocalTime | LicenseFlags.DefinedFields | LicenseFlags.HasParentLicense | LicenseFlags.LicenseServer |
						LicenseFlags.Profile | LicenseFlags.SBuild | LicenseFlags.SignatureVersion;
				else if (UsageDayLimit > 0)
					this.Flags |= LicenseFlags.UsageDays;
			}
		}
        /// <summary>
        /// Mirrors Util.UsageDays, and only while the license carries the Accounted flag.
        /// </summary>
        public short CurrentUsageDays
		{
			get
			{
				bool tampered = VerifyTampered();
				if ((this.Flags & LicenseFlags.Accounted) != 0)
					return (short)this.Util.UsageDays;
				return 0;
			}
			set
			{
				bool tampered = VerifyTampered();
				if ((this.Flags & LicenseFlags.Accounted) != 0)
					this.Util.UsageDays = value;
			}
		}

		public short RemainingUsageDays
		{
			get
			{
				short remaining = (short)(this.MaxUsageDays - this.CurrentUsageDays);
				if (remaining < 0) remaining = 0;
				return remaining;
			}
		}

		public bool HasMaxUsageDays
		{
            get
            {
				bool tampered = VerifyTampered();
				return ((this.Flags & LicenseFlags.UsageDays) != 0);
			}
		}

		/// <summary>
		/// Backed by UniqueUsageDayLimit and signalled by the Usage flag bit, not the UsageDays
		/// bit.
		/// </summary>
		public short MaxUniqueUsageDays
		{
            get
            {
				bool tampered = VerifyTampered();
				return UniqueUsageDayLimit;
			}
			set
			{
				if (!IsConfigurable) throw new InvalidOperationException(StringTable.ReadString(913));
				this.UniqueUsageDayLimit = value;
				// The mask omits Usage, so that bit is cleared for a non-positive or
				// Int16.MaxValue limit.
				if (UniqueUsageDayLimit <= 0 || UniqueUsageDayLimit == Int16.MaxValue)
					this.Flags &= LicenseFlags.ExpireDate | LicenseFlags.ExpireDays | LicenseFlags.ValidDays |
						LicenseFlags.MachineCode | LicenseFlags.HasFloating | LicenseFlags.SerialNumber | LicenseFlags.UserName |
						LicenseFlags.CompanyName | LicenseFlags.Activation | LicenseFlags.UsageDays |
						LicenseFlags.Execution | LicenseFlags.EmailAddress | LicenseFlags.UserData | LicenseFlags.RunTimeLimited |
						LicenseFlags.RunTimeCumulativeLimited |
						LicenseFlags.IsFloating | LicenseFlags.FloatingTimeOut | LicenseFlags.NetMajor | LicenseFlags.NetMinor |
						LicenseFlags.FeatureBits | LicenseFlags.ProductVersion | LicenseFlags.ItemCode | LicenseFlags.MaxBuildDate |
						LicenseFlags.CheckLocalTime | LicenseFlags.DefinedFields | LicenseFlags.HasParentLicense | LicenseFlags.LicenseServer |
						LicenseFlags.Profile | LicenseFlags.SBuild | LicenseFlags.SignatureVersion;
				else if (UniqueUsageDayLimit > 0)
					this.Flags |= LicenseFlags.Usage;
			}
		}
		/// <summary>
		/// Mirrors Util.UniqueDaysOfUsage, and only while the license carries the Accounted flag.
		/// </summary>
		public short CurrentUniqueUsageDays
		{
			get
			{
				bool tampered = VerifyTampered();
				if ((this.Flags & LicenseFlags.Accounted) != 0)
					return (short)this.Util.UniqueDaysOfUsage;
				return 0;
			}
			set
			{
				bool tampered = VerifyTampered();
				if ((this.Flags & LicenseFlags.Accounted) != 0)
					this.Util.UniqueDaysOfUsage = value;
			}
		}

		public short RemainingUniqueUsageDays
		{
			get
			{
				short remaining = (short)(this.MaxUniqueUsageDays - this.CurrentUniqueUsageDays);
				if (remaining < 0) remaining = 0;
				return remaining;
			}
		}

		public bool HasMaxUniqueUsageDays
		{
            get
            {
				bool tampered = VerifyTampered();
				return ((this.Flags & LicenseFlags.Usage) != 0);
			}
		}

		/// <summary>
		/// Backed by ExecutionLimit and signalled by the Execution flag bit.
		/// </summary>
		public short MaxExecutions
		{
            get
            {
				bool tampered = VerifyTampered();
				return ExecutionLimit;
			}
			set
			{
				if (!IsConfigurable) throw new InvalidOperationException(StringTable.ReadString(913));
				this.ExecutionLimit = value;
				// The mask omits Execution, so that bit is cleared when the limit is non-positive
				// or Int16.MaxValue.
				if (ExecutionLimit <= 0 || ExecutionLimit == Int16.MaxValue)
					this.Flags &= LicenseFlags.ExpireDate | LicenseFlags.ExpireDays | LicenseFlags.ValidDays |
						LicenseFlags.MachineCode | LicenseFlags.HasFloating | LicenseFlags.SerialNumber | LicenseFlags.UserName |
						LicenseFlags.CompanyName | LicenseFlags.Activation | LicenseFlags.UsageDays | LicenseFlags.Usage |
						LicenseFlags.EmailAddress | LicenseFlags.UserData | LicenseFlags.RunTimeLimited |
						LicenseFlags.RunTimeCumulativeLimited |
						LicenseFlags.IsFloating | LicenseFlags.FloatingTimeOut | LicenseFlags.NetMajor | LicenseFlags.NetMinor |
						LicenseFlags.FeatureBits | LicenseFlags.ProductVersion | LicenseFlags.ItemCode | LicenseFlags.MaxBuildDate |
						LicenseFlags.CheckLocalTime | LicenseFlags.DefinedFields | LicenseFlags.HasParentLicense | LicenseFlags.LicenseServer |
						LicenseFlags.Profile | LicenseFlags.SBuild | LicenseFlags.SignatureVersion;
				else if (ExecutionLimit > 0)
					this.Flags |= LicenseFlags.Execution;
			}
		}
		/// <summary>
		/// Mirrors Util.Executions, and only while the license carries the Accounted flag.
		/// </summary>
		public short CurrentExecutions
		{
			get
			{
				bool tampered = VerifyTampered();
				if ((this.Flags & LicenseFlags.Accounted) != 0)
					return (short)this.Util.Executions;
				return 0;
			}
			set
			{
				bool tampered = VerifyTampered();
				if ((this.Flags & LicenseFlags.Accounted) != 0)
					this.Util.Executions = value;
			}
		}

		public short RemainingExecutions
		{
			get
			{
				// For example, MaxExecutions 10 and CurrentExecutions 12 give -2, which is clamped
				// to 0.
				short remaining = (short)(this.MaxExecutions - this.CurrentExecutions);
				if (remaining < 0) remaining = 0;
				return remaining;
			}
		}

		/// <summary>
		/// Reports whether a positive execution limit was last assigned, by testing the Execution
		/// bit.
		/// </summary>
		public bool HasMaxExecutions
		{
            get
            {
				bool tampered = VerifyTampered();
				return ((this.Flags & LicenseFlags.Execution) != 0);
			}
		}
    }
}
