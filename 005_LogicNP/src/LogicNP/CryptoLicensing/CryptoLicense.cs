/*
 * Exposes the license's limits (activations, usage days, unique usage days, executions, cumulative
 * runtime) and its design-time switch as properties over shared state: a limit field plus a bit in
 * the features flags for each limit. Most getters call ValidateOnce before reading. Limit setters
 * require IsInitialized, store the value, then set the limit's flag or, for Int16.MaxValue, clear
 * it, which is what the Has* properties read back. Current counters go through the object from
 * GetUsageInfo only when HasUsageInfo is set. Remaining* values subtract current from maximum and
 * clamp at zero.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using App.Support;

namespace LogicNP.CryptoLicensing
{
	public partial class CryptoLicense
	{
		public short RemainingCumulativeRuntime
		{
			get
			{
				// The short operands are subtracted as int and cast back to short. For example, a
				// maximum of 10 with 12 used gives -2, which the next step clamps to 0.
				short result = (short)(MaxCumulativeRuntime - CurrentCumulativeRuntime);
				if (result < 0)
					result = 0;
				return result;
			}
		}

		public bool HasMaxCumulativeRuntime
		{
			get
			{
				this.ValidateOnce();

				// FlagN marks that a cumulative runtime limit is in force.
				return (0 != (features & LicenseFlags.FlagN));
			}
		}

		public short MaxActivations
		{
			get
			{
				this.ValidateOnce();
				// The activation limit is stored in RuntimeUnitsLimit.
				return RuntimeUnitsLimit;
			}
			set
			{
				// Limits can be changed only after initialization; otherwise
				// InvalidOperationException is thrown with a message from the string table.
				if (!IsInitialized)
					throw new InvalidOperationException(StringTable.GetString(1560));
				RuntimeUnitsLimit = value;
				// Int16.MaxValue acts as "no limit". The AND mask below lists the other flags but
				// leaves out FlagH, so FlagH is cleared and HasMaxActivations turns false. Any
				// other value sets FlagH; for example, 5 sets it and 32767 clears it.
				if (RuntimeUnitsLimit == Int16.MaxValue)
					features &= LicenseFlags.FlagA | LicenseFlags.FlagB | LicenseFlags.ValidAtRunTime
						| LicenseFlags.FlagC | LicenseFlags.FlagD | LicenseFlags.FlagE
						| LicenseFlags.FlagF | LicenseFlags.FlagG | LicenseFlags.FlagI
						| LicenseFlags.FlagJ | LicenseFlags.FlagK | LicenseFlags.ActivationsAreFloating
						| LicenseFlags.FlagL | LicenseFlags.FlagM | LicenseFlags.FlagN
						| LicenseFlags.FlagO | LicenseFlags.NotifyServiceOnValidation | LicenseFlags.EnableTamperChecking
						| LicenseFlags.FlagP | LicenseFlags.FlagQ | LicenseFlags.EnableAntiDebuggerProtection
						| LicenseFlags.FlagR | LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS
						| LicenseFlags.FlagT | LicenseFlags.FlagU | LicenseFlags.FlagV
						| LicenseFlags.FlagW | LicenseFlags.FlagX | LicenseFlags.FlagY
						| LicenseFlags.FlagZ;
				else
					features |= LicenseFlags.FlagH;
			}
		}

		public bool HasMaxActivations
		{
			get
			{
				this.ValidateOnce();
				// True only after a MaxActivations set with a value other than Int16.MaxValue, or
				// when FlagH already came with the license.
				return (0 != (features & LicenseFlags.FlagH));
			}
		}

		public short MaxUsageDays
		{
			get
			{
				this.ValidateOnce();
				// The usage-days limit is stored in TrialDaysLimit.
				return TrialDaysLimit;
			}
			set
			{
				if (!IsInitialized)
					throw new InvalidOperationException(StringTable.GetString(1560));
				TrialDaysLimit = value;
				// The same "no limit" rule applies here; this mask leaves out FlagI, which
				// HasMaxUsageDays reads.
				if (TrialDaysLimit == Int16.MaxValue)
					features &= LicenseFlags.FlagA | LicenseFlags.FlagB | LicenseFlags.ValidAtRunTime
						| LicenseFlags.FlagC | LicenseFlags.FlagD | LicenseFlags.FlagE
						| LicenseFlags.FlagF | LicenseFlags.FlagG | LicenseFlags.FlagH
						| LicenseFlags.FlagJ | LicenseFlags.FlagK | LicenseFlags.ActivationsAreFloating
						| LicenseFlags.FlagL | LicenseFlags.FlagM | LicenseFlags.FlagN
						| LicenseFlags.FlagO | LicenseFlags.NotifyServiceOnValidation | LicenseFlags.EnableTamperChecking
						| LicenseFlags.FlagP | LicenseFlags.FlagQ | LicenseFlags.EnableAntiDebuggerProtection
						| LicenseFlags.FlagR | LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS
						| LicenseFlags.FlagT | LicenseFlags.FlagU | LicenseFlags.FlagV
						| LicenseFlags.FlagW | LicenseFlags.FlagX | LicenseFlags.FlagY
						| LicenseFlags.FlagZ;
				else
					features |= LicenseFlags.FlagI;
			}
		}

		public short CurrentUsageDays
		{
			get
			{
				this.ValidateOnce();

				// Usage counters live in the object returned by GetUsageInfo, which is consulted
				// only when HasUsageInfo is set. Without that flag the count reads as 0.
				if (0 != (features & LicenseFlags.HasUsageInfo))
					return (short)this.GetUsageInfo().GetUsageDays();
				return 0;
			}
			set
			{
				this.ValidateOnce();

				// Without HasUsageInfo the assignment is dropped silently, so a later read still
				// returns 0.
				if (0 != (features & LicenseFlags.HasUsageInfo))
					this.GetUsageInfo().SetUsageDays(value);
			}
		}

		public short RemainingUsageDays
		{
			get
			{
				// MaxUsageDays validates before this subtraction. For example, 30 allowed with 7
				// used gives 23, while 40 used gives -10, clamped to 0.
				short result = (short)(MaxUsageDays - this.CurrentUsageDays);
				if (result < 0)
					result = 0;
				return result;
			}
		}

		public bool HasMaxUsageDays
		{
			get
			{
				this.ValidateOnce();
				return (0 != (features & LicenseFlags.FlagI));
			}
		}

		public short MaxUniqueUsageDays
		{
			get
			{
				this.ValidateOnce();
				// The unique-usage-days limit is stored in GracePeriodLimit.
				return GracePeriodLimit;
			}
			set
			{
				if (!IsInitialized)
					throw new InvalidOperationException(StringTable.GetString(1560));
				GracePeriodLimit = value;
				// Int16.MaxValue clears FlagJ, since this mask omits it; any other value sets
				// FlagJ.
				if (GracePeriodLimit == Int16.MaxValue)
					features &= LicenseFlags.FlagA | LicenseFlags.FlagB | LicenseFlags.ValidAtRunTime
						| LicenseFlags.FlagC | LicenseFlags.FlagD | LicenseFlags.FlagE
						| LicenseFlags.FlagF | LicenseFlags.FlagG | LicenseFlags.FlagH
						| LicenseFlags.FlagI | LicenseFlags.FlagK | LicenseFlags.ActivationsAreFloating
						| LicenseFlags.FlagL | LicenseFlags.FlagM | LicenseFlags.FlagN
						| LicenseFlags.FlagO | LicenseFlags.NotifyServiceOnValidation | LicenseFlags.EnableTamperChecking
						| LicenseFlags.FlagP | LicenseFlags.FlagQ | LicenseFlags.EnableAntiDebuggerProtection
						| LicenseFlags.FlagR | LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS
						| LicenseFlags.FlagT | LicenseFlags.FlagU | LicenseFlags.FlagV
						| LicenseFlags.FlagW | LicenseFlags.FlagX | LicenseFlags.FlagY
						| LicenseFlags.FlagZ;
				else
					features |= LicenseFlags.FlagJ;
			}
		}

		public short CurrentUniqueUsageDays
		{
			get
			{
				this.ValidateOnce();

				// This reads the unique-days count, kept apart from the plain usage-days count in
				// the same usage-info object.
				if (0 != (features & LicenseFlags.HasUsageInfo))
					return (short)this.GetUsageInfo().GetUniqueUsageDays();
				return 0;
			}
			set
			{
				this.ValidateOnce();

				if (0 != (features & LicenseFlags.HasUsageInfo))
					this.GetUsageInfo().SetUniqueUsageDays(value);
			}
		}

		public short RemainingUniqueUsageDays
		{
			get
			{
				// The unique count is subtracted from its own limit and clamped at zero, like the
				// other Remaining properties.
				short result = (short)(MaxUniqueUsageDays - this.CurrentUniqueUsageDays);
				if (result < 0)
					result = 0;
				return result;
			}
		}

		public bool HasMaxUniqueUsageDays
		{
			get
			{
				this.ValidateOnce();
				return (0 != (features & LicenseFlags.FlagJ));
			}
		}

		public short MaxExecutions
		{
			get
			{
				this.ValidateOnce();
				// The execution limit is stored in ReleaseLimit.
				return ReleaseLimit;
			}
			set
			{
				if (!IsInitialized)
					throw new InvalidOperationException(StringTable.GetString(1560));
				ReleaseLimit = value;
				// Int16.MaxValue clears FlagK, since this mask omits it; any other value sets
				// FlagK for HasMaxExecutions.
				if (ReleaseLimit == Int16.MaxValue)
					features &= LicenseFlags.FlagA | LicenseFlags.FlagB | LicenseFlags.ValidAtRunTime
						| LicenseFlags.FlagC | LicenseFlags.FlagD | LicenseFlags.FlagE
						| LicenseFlags.FlagF | LicenseFlags.FlagG | LicenseFlags.FlagH
						| LicenseFlags.FlagI | LicenseFlags.FlagJ | LicenseFlags.ActivationsAreFloating
						| LicenseFlags.FlagL | LicenseFlags.FlagM | LicenseFlags.FlagN
						| LicenseFlags.FlagO | LicenseFlags.NotifyServiceOnValidation | LicenseFlags.EnableTamperChecking
						| LicenseFlags.FlagP | LicenseFlags.FlagQ | LicenseFlags.EnableAntiDebuggerProtection
						| LicenseFlags.FlagR | LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS
						| LicenseFlags.FlagT | LicenseFlags.FlagU | LicenseFlags.FlagV
						| LicenseFlags.FlagW | LicenseFlags.FlagX | LicenseFlags.FlagY
						| LicenseFlags.FlagZ;
				else
					features |= LicenseFlags.FlagK;
			}
		}

		public short CurrentExecutions
		{
			get
			{
				this.ValidateOnce();

				if (0 != (features & LicenseFlags.HasUsageInfo))
					return (short)this.GetUsageInfo().GetExecutions();
				return 0;
			}
			set
			{
				this.ValidateOnce();

				// As with the other counters, the write is ignored when HasUsageInfo is absent.
				if (0 != (features & LicenseFlags.HasUsageInfo))
					this.GetUsageInfo().SetExecutions(value);
			}
		}

		public short RemainingExecutions
		{
			get
			{
				// For example, a limit of 3 with 1 execution counted gives 2; at 3 or more it
				// yields 0.
				short result = (short)(MaxExecutions - this.CurrentExecutions);
				if (result < 0)
					result = 0;
				return result;
			}
		}

		public bool HasMaxExecutions
		{
			get
			{
				this.ValidateOnce();
				return (0 != (features & LicenseFlags.FlagK));
			}
		}

		public bool ValidAtDesignTime
		{
			get
			{
				this.ValidateOnce();
				// FlagB carries the design-time validity bit.
				return (0 != (features & LicenseFlags.FlagB));
			}
			set
			{
				if (!IsInitialized)
					throw new InvalidOperationException(StringTable.GetString(1560));
				// True sets FlagB. False ANDs with a mask that lists the other flags but not
				// FlagB, which clears it. No limit field is involved here.
				if (value)
					features |= LicenseFlags.FlagB;
				else
					features &= LicenseFlags.FlagA | LicenseFlags.ValidAtRunTime
						| LicenseFlags.FlagC | LicenseFlags.FlagD | LicenseFlags.FlagE
						| LicenseFlags.FlagF | LicenseFlags.FlagG | LicenseFlags.FlagH
						| LicenseFlags.FlagI | LicenseFlags.FlagJ | LicenseFlags.FlagK
						| LicenseFlags.ActivationsAreFloating
						| LicenseFlags.FlagL | LicenseFlags.FlagM | LicenseFlags.FlagN
						| LicenseFlags.FlagO | LicenseFlags.NotifyServiceOnValidation | LicenseFlags.EnableTamperChecking
						| LicenseFlags.FlagP | LicenseFlags.FlagQ | LicenseFlags.EnableAntiDebuggerProtection
						| LicenseFlags.FlagR | LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS
						| LicenseFlags.FlagT | LicenseFlags.FlagU | LicenseFlags.FlagV
						| LicenseFlags.FlagW | LicenseFlags.FlagX | LicenseFlags.FlagY
						| LicenseFlags.FlagZ;
			}
		}
	}
}
