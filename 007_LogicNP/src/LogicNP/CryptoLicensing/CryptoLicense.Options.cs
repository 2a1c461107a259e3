/*
 * Exposes a license's execution limit, its execution count and its on/off options as properties
 * over one shared Features bit set, with the limit stored in MaxRevisionNumber and the count in
 * UsageInfo. Every getter except RemainingExecutions calls CheckSignature first, and
 * RemainingExecutions reaches that check through the two getters it reads. The limit setter and
 * the option setters throw InvalidOperationException unless IsConfigured is true, so they only
 * work once that state is set; the count setter checks the signature instead. A flag is cleared by
 * ANDing Features with a mask that names every other flag, so each mask must leave out exactly the
 * flag its property controls.
 */
namespace LogicNP.CryptoLicensing
{
    using System;
    using ConfigStore;

    public partial class CryptoLicense
    {
        /// <summary>
        /// Execution limit, kept in MaxRevisionNumber; whether the limit applies is recorded
        /// separately in the HasMaxExecutions flag, which the setter keeps in step with the value.
        /// </summary>
        public short MaxExecutions
        {
            get
            {
                // The signature is checked on each read, so the stored limit is never returned
                // without that check running first.
                CheckSignature();
                return this.MaxRevisionNumber;
            }
            set
            {
                // Changing the limit is refused unless the license is configured; the getter has
                // no such guard.
                if (!this.IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                // The value is stored before the flag is decided, so a "no limit" value such as 0
                // or 32767 is still kept and returned by the getter.
                this.MaxRevisionNumber = value;
                // Zero, negatives and 32767 (short.MaxValue) mean no limit: 0 or -1 clears
                // HasMaxExecutions, while 50 sets it. The mask below names every flag except
                // HasMaxExecutions, so the AND keeps the named bits and drops that one.
                if (this.MaxRevisionNumber <= 0 || this.MaxRevisionNumber == 32767)
                    this.Features &= 
                        LicenseFlags.Flag0 |
                        LicenseFlags.ValidAtDesignTime |
                        LicenseFlags.ValidAtRunTime |
                        LicenseFlags.Flag3 |
                        LicenseFlags.Flag4 |
                        LicenseFlags.Flag5 |
                        LicenseFlags.Flag6 |
                        LicenseFlags.Flag7 |
                        LicenseFlags.Flag8 |
                        LicenseFlags.Flag9 |
                        LicenseFlags.Flag10 |
                        LicenseFlags.ActivationsAreFloating |
                        LicenseFlags.Flag13 |
                        LicenseFlags.Flag14 |
                        LicenseFlags.Flag15 |
                        LicenseFlags.Flag16 |
                        LicenseFlags.NotifyServiceOnValidation |
                        LicenseFlags.EnableTamperChecking |
                        LicenseFlags.Flag19 |
                        LicenseFlags.Flag20 |
                        LicenseFlags.Flag21 |
                        LicenseFlags.Flag22 |
                        LicenseFlags.Flag23 |
                        LicenseFlags.Flag24 |
                        LicenseFlags.Flag25 |
                        LicenseFlags.Flag26 |
                        LicenseFlags.Flag27 |
                        LicenseFlags.Flag28 |
                        LicenseFlags.Flag29 |
                        LicenseFlags.Flag30 |
                        LicenseFlags.Flag31;
                else
                    this.Features |= LicenseFlags.HasMaxExecutions;
            }
        }

        /// <summary>
        /// Number of executions counted so far, read from and written to UsageInfo only while the
        /// ExecutionTracking flag is set.
        /// </summary>
        public short CurrentExecutions
        {
            get
            {
                CheckSignature();
                // Without execution tracking the count reads as 0 whatever UsageInfo holds, and
                // the stored value is narrowed to short on return.
                if ((this.Features & LicenseFlags.ExecutionTracking) != 0)
                    return (short)this.UsageInfo.Executions;
                else
                    return 0;
            }
            set
            {
                CheckSignature();
                // When tracking is off the assignment is silently dropped; nothing is thrown and
                // UsageInfo is left unchanged.
                if ((this.Features & LicenseFlags.ExecutionTracking) != 0)
                    this.UsageInfo.Executions = value;
            }
        }

        /// <summary>
        /// Executions left before the limit, clamped so it never goes below zero.
        /// </summary>
        public short RemainingExecutions
        {
            get
            {
                // Both operands come from getters that call CheckSignature, so the check runs
                // twice per read. HasMaxExecutions is not consulted here, so callers need to check
                // it to tell "no limit" from "none left": with a limit of 0 the result is 0 for
                // any non-negative count.
                short remainingExecutions = (short)(this.MaxExecutions - this.CurrentExecutions);
                // Clamp for overuse: limit 10 with count 12 gives -2, returned as 0; limit 10 with
                // count 3 returns 7.
                if (remainingExecutions < 0)
                    return 0;
                return remainingExecutions;
            }
        }

        /// <summary>
        /// True when the last MaxExecutions assignment was a positive value other than 32767; the
        /// flag is only changed by that setter in this code.
        /// </summary>
        public bool HasMaxExecutions
        {
            get
            {
                CheckSignature();
                return (this.Features & LicenseFlags.HasMaxExecutions) != 0;
            }
        }

        /// <summary>
        /// Whether the license is valid at design time, held as the ValidAtDesignTime bit of
        /// Features.
        /// </summary>
        public bool ValidAtDesignTime
        {
            get
            {
                CheckSignature();
                return (this.Features & LicenseFlags.ValidAtDesignTime) != 0;
            }
            set
            {
                // Same configuration guard as the other option setters, using the same resource
                // message.
                if (!this.IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                // Setting ORs the bit in; clearing ANDs with a mask that names every flag except
                // ValidAtDesignTime, so the other named options keep their values.
                if (value)
                    this.Features |= LicenseFlags.ValidAtDesignTime;
                else
                    this.Features &= 
                        LicenseFlags.Flag0 |
                        LicenseFlags.ValidAtRunTime |
                        LicenseFlags.Flag3 |
                        LicenseFlags.Flag4 |
                        LicenseFlags.Flag5 |
                        LicenseFlags.Flag6 |
                        LicenseFlags.Flag7 |
                        LicenseFlags.Flag8 |
                        LicenseFlags.Flag9 |
                        LicenseFlags.Flag10 |
                        LicenseFlags.HasMaxExecutions |
                        LicenseFlags.ActivationsAreFloating |
                        LicenseFlags.Flag13 |
                        LicenseFlags.Flag14 |
                        LicenseFlags.Flag15 |
                        LicenseFlags.Flag16 |
                        LicenseFlags.NotifyServiceOnValidation |
                        LicenseFlags.EnableTamperChecking |
                        LicenseFlags.Flag19 |
                        LicenseFlags.Flag20 |
                        LicenseFlags.Flag21 |
                        LicenseFlags.Flag22 |
                        LicenseFlags.Flag23 |
                        LicenseFlags.Flag24 |
                        LicenseFlags.Flag25 |
                        LicenseFlags.Flag26 |
                        LicenseFlags.Flag27 |
                        LicenseFlags.Flag28 |
                        LicenseFlags.Flag29 |
                        LicenseFlags.Flag30 |
                        LicenseFlags.Flag31;
            }
        }

        /// <summary>
        /// Whether the license is valid at run time, held as the ValidAtRunTime bit of Features and
        /// independent of ValidAtDesignTime.
        /// </summary>
        public bool ValidAtRunTime
        {
            get
            {
                CheckSignature();
                return (this.Features & LicenseFlags.ValidAtRunTime) != 0;
            }
            set
            {
                if (!this.IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                // The clearing mask leaves out only ValidAtRunTime and keeps ValidAtDesignTime, so
                // turning run-time validity off does not touch design-time validity.
                if (value)
                    this.Features |= LicenseFlags.ValidAtRunTime;
                else
                    this.Features &= 
                        LicenseFlags.Flag0 |
                        LicenseFlags.ValidAtDesignTime |
                        LicenseFlags.Flag3 |
                        LicenseFlags.Flag4 |
                        LicenseFlags.Flag5 |
                        LicenseFlags.Flag6 |
                        LicenseFlags.Flag7 |
                        LicenseFlags.Flag8 |
                        LicenseFlags.Flag9 |
                        LicenseFlags.Flag10 |
                        LicenseFlags.HasMaxExecutions |
                        LicenseFlags.ActivationsAreFloating |
                        LicenseFlags.Flag13 |
                        LicenseFlags.Flag14 |
                        LicenseFlags.Flag15 |
                        LicenseFlags.Flag16 |
                        LicenseFlags.NotifyServiceOnValidation |
                        LicenseFlags.EnableTamperChecking |
                        LicenseFlags.Flag19 |
                        LicenseFlags.Flag20 |
                        LicenseFlags.Flag21 |
                        LicenseFlags.Flag22 |
                        LicenseFlags.Flag23 |
                        LicenseFlags.Flag24 |
                        LicenseFlags.Flag25 |
                        LicenseFlags.Flag26 |
                        LicenseFlags.Flag27 |
                        LicenseFlags.Flag28 |
                        LicenseFlags.Flag29 |
                        LicenseFlags.Flag30 |
                        LicenseFlags.Flag31;
            }
        }

        /// <summary>
        /// Whether activations are floating, held as the ActivationsAreFloating bit of Features.
        /// </summary>
        public bool ActivationsAreFloating
        {
            get
            {
                CheckSignature();
                return (this.Features & LicenseFlags.ActivationsAreFloating) != 0;
            }
            set
            {
                if (!this.IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                // Setting ORs the bit in; clearing uses a mask that names every flag except
                // ActivationsAreFloating, so HasMaxExecutions and the validity bits are kept.
                if (value)
                    this.Features |= LicenseFlags.ActivationsAreFloating;
                else
                    this.Features &= 
                        LicenseFlags.Flag0 |
                        LicenseFlags.ValidAtDesignTime |
                        LicenseFlags.ValidAtRunTime |
                        LicenseFlags.Flag3 |
                        LicenseFlags.Flag4 |
                        LicenseFlags.Flag5 |
                        LicenseFlags.Flag6 |
                        LicenseFlags.Flag7 |
                        LicenseFlags.Flag8 |
                        LicenseFlags.Flag9 |
                        LicenseFlags.Flag10 |
                        LicenseFlags.HasMaxExecutions |
                        LicenseFlags.Flag13 |
                        LicenseFlags.Flag14 |
                        LicenseFlags.Flag15 |
                        LicenseFlags.Flag16 |
                        LicenseFlags.NotifyServiceOnValidation |
                        LicenseFlags.EnableTamperChecking |
                        LicenseFlags.Flag19 |
                        LicenseFlags.Flag20 |
                        LicenseFlags.Flag21 |
                        LicenseFlags.Flag22 |
                        LicenseFlags.Flag23 |
                        LicenseFlags.Flag24 |
                        LicenseFlags.Flag25 |
                        LicenseFlags.Flag26 |
                        LicenseFlags.Flag27 |
                        LicenseFlags.Flag28 |
                        LicenseFlags.Flag29 |
                        LicenseFlags.Flag30 |
                        LicenseFlags.Flag31;
            }
        }

        /// <summary>
        /// Whether the license asks for a service notification on validation, held as the
        /// NotifyServiceOnValidation bit of Features.
        /// </summary>
        public bool NotifyServiceOnValidation
        {
            get
            {
                CheckSignature();
                return (this.Features & LicenseFlags.NotifyServiceOnValidation) != 0;
            }
            set
            {
                if (!this.IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                // The clearing mask leaves out only NotifyServiceOnValidation and keeps
                // EnableTamperChecking, so the two adjacent options change independently.
                if (value)
                    this.Features |= LicenseFlags.NotifyServiceOnValidation;
                else
                    this.Features &= 
                        LicenseFlags.Flag0 |
                        LicenseFlags.ValidAtDesignTime |
                        LicenseFlags.ValidAtRunTime |
                        LicenseFlags.Flag3 |
                        LicenseFlags.Flag4 |
                        LicenseFlags.Flag5 |
                        LicenseFlags.Flag6 |
                        LicenseFlags.Flag7 |
                        LicenseFlags.Flag8 |
                        LicenseFlags.Flag9 |
                        LicenseFlags.Flag10 |
                        LicenseFlags.HasMaxExecutions |
                        LicenseFlags.ActivationsAreFloating |
                        LicenseFlags.Flag13 |
                        LicenseFlags.Flag14 |
                        LicenseFlags.Flag15 |
                        LicenseFlags.Flag16 |
                        LicenseFlags.EnableTamperChecking |
                        LicenseFlags.Flag19 |
                        LicenseFlags.Flag20 |
                        LicenseFlags.Flag21 |
                        LicenseFlags.Flag22 |
                        LicenseFlags.Flag23 |
                        LicenseFlags.Flag24 |
                        LicenseFlags.Flag25 |
                        LicenseFlags.Flag26 |
                        LicenseFlags.Flag27 |
                        LicenseFlags.Flag28 |
                        LicenseFlags.Flag29 |
                        LicenseFlags.Flag30 |
                        LicenseFlags.Flag31;
            }
        }

        /// <summary>
        /// Whether tamper checking is enabled, held as the EnableTamperChecking bit of Features.
        /// </summary>
        public bool EnableTamperChecking
        {
            get
            {
                CheckSignature();
                return (this.Features & LicenseFlags.EnableTamperChecking) != 0;
            }
            set
            {
                if (!this.IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                // Setting ORs the bit in; clearing uses a mask that names every flag except
                // EnableTamperChecking, so NotifyServiceOnValidation and all other named bits
                // survive.
                if (value)
                    this.Features |= LicenseFlags.EnableTamperChecking;
                else
                    this.Features &= 
                        LicenseFlags.Flag0 |
                        LicenseFlags.ValidAtDesignTime |
                        LicenseFlags.ValidAtRunTime |
                        LicenseFlags.Flag3 |
                        LicenseFlags.Flag4 |
                        LicenseFlags.Flag5 |
                        LicenseFlags.Flag6 |
                        LicenseFlags.Flag7 |
                        LicenseFlags.Flag8 |
                        LicenseFlags.Flag9 |
                        LicenseFlags.Flag10 |
                        LicenseFlags.HasMaxExecutions |
                        LicenseFlags.ActivationsAreFloating |
                        LicenseFlags.Flag13 |
                        LicenseFlags.Flag14 |
                        LicenseFlags.Flag15 |
                        LicenseFlags.Flag16 |
                        LicenseFlags.NotifyServiceOnValidation |
                        LicenseFlags.Flag19 |
                        LicenseFlags.Flag20 |
                        LicenseFlags.Flag21 |
                        LicenseFlags.Flag22 |
                        LicenseFlags.Flag23 |
                        LicenseFlags.Flag24 |
                        LicenseFlags.Flag25 |
                        LicenseFlags.Flag26 |
                        LicenseFlags.Flag27 |
                        LicenseFlags.Flag28 |
                        LicenseFlags.Flag29 |
                        LicenseFlags.Flag30 |
                        LicenseFlags.Flag31;
            }
        }
    }
}
