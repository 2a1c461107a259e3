/*
 * Exposes single bits of EvaluationFlags as boolean properties, keeps a custom byte array whose
 * presence is mirrored by a flag bit, screens a license for a key and licensee email before
 * verification, and stops the runtime helpers on disposal. Each getter calls EnsureLoaded before
 * reading state, so the first read of any property may trigger loading. Each setter is gated by
 * isConfigurable and throws InvalidOperationException when it is false, so these values can only
 * be changed while the object is configurable. Setting a flag ORs its bit in. Clearing one ANDs
 * EvaluationFlags with a hand-written mask that names the flags to keep.
 */
using System;
using App.Resources;

namespace LogicNP.CryptoLicensing
{
    public partial class CryptoLicense
    {
        /// <summary>
        /// Reports or changes the ValidAtRunTime bit of EvaluationFlags. Every other bit named in
        /// the mask below is left as it was.
        /// </summary>
        public bool ValidAtRunTime
        {
            get
            {
                // Loading comes first so the flag is read from loaded state rather than from
                // whatever EvaluationFlags held before loading.
                EnsureLoaded();

                // Any nonzero result of the AND means the bit is set. For example, flags of
                // ValidAtRunTime | Expiration give true here.
                return ((EvaluationFlags & EvaluationFlags.ValidAtRunTime) != 0);
            }
            set
            {
                // Changes are refused unless the object is in its configurable state. The
                // exception message comes from the string table.
                if (!isConfigurable)
                    throw new InvalidOperationException(StringTable.ReadString(913));

                // Clearing ANDs with a mask that lists every kept flag and leaves out
                // ValidAtRunTime. From ValidAtRunTime | Expiration, the AND keeps only Expiration.
                // Any bit not named in the mask is also cleared, so a new flag added to the enum
                // must be added to this mask and to every similar mask in this class, or clearing
                // this property will wipe it.
                if (value)
                    EvaluationFlags = EvaluationFlags | EvaluationFlags.ValidAtRunTime;
                else
                    EvaluationFlags = EvaluationFlags & (EvaluationFlags.Simultaneous
                        | EvaluationFlags.PublicKeyCryptography
                        | EvaluationFlags.LowOverhead
                        | EvaluationFlags.TimedEvaluation
                        | EvaluationFlags.ExpirationWithTimeTampering
                        | EvaluationFlags.TimedEvaluationWithTimeTampering
                        | EvaluationFlags.TrialInterval
                        | EvaluationFlags.TrialIntervalSecure
                        | EvaluationFlags.Expiration
                        | EvaluationFlags.DaysUntilExpiration
                        | EvaluationFlags.DaysUntilExpirationSecure
                        | EvaluationFlags.ActivationsAreFloating
                        | EvaluationFlags.MaximumNumberOfFloatingLicenses
                        | EvaluationFlags.MaterializationOfFloating
                        | EvaluationFlags.MaterializationOfFloatingWithoutDeactivation
                        | EvaluationFlags.FloatingLicensesWithoutDeactivation
                        | EvaluationFlags.NotifyServiceOnValidation
                        | EvaluationFlags.EnableTamperChecking
                        | EvaluationFlags.AutoCleanUp
                        | EvaluationFlags.LicenseMachineReplacement
                        | EvaluationFlags.EnableAntiDebuggerProtection
                        | EvaluationFlags.LocalActivation
                        | EvaluationFlags.HasCustomData
                        | EvaluationFlags.LimitedFeatureSet
                        | EvaluationFlags.NoCache
                        | EvaluationFlags.NoCacheInIsolatedStorage
                        | EvaluationFlags.PermanentCacheFile
                        | EvaluationFlags.UseSafeDataPassing
                        | EvaluationFlags.LocaleFree
                        | EvaluationFlags.GlobalTime
                        | EvaluationFlags.Reserved);
            }
        }

        /// <summary>
        /// Reports or changes the ActivationsAreFloating bit, with the same load-on-read and
        /// configurable-only rules as ValidAtRunTime.
        /// </summary>
        public bool ActivationsAreFloating
        {
            get
            {
                EnsureLoaded();

                return ((EvaluationFlags & EvaluationFlags.ActivationsAreFloating) != 0);
            }
            set
            {
                if (!isConfigurable)
                    throw new InvalidOperationException(StringTable.ReadString(913));

                // The mask here names ValidAtRunTime but omits ActivationsAreFloating, so clearing
                // removes only this bit among the named flags.
                if (value)
                    EvaluationFlags = EvaluationFlags | EvaluationFlags.ActivationsAreFloating;
                else
                    EvaluationFlags = EvaluationFlags & (EvaluationFlags.Simultaneous
                        | EvaluationFlags.PublicKeyCryptography
                        | EvaluationFlags.ValidAtRunTime
                        | EvaluationFlags.LowOverhead
                        | EvaluationFlags.TimedEvaluation
                        | EvaluationFlags.ExpirationWithTimeTampering
                        | EvaluationFlags.TimedEvaluationWithTimeTampering
                        | EvaluationFlags.TrialInterval
                        | EvaluationFlags.TrialIntervalSecure
                        | EvaluationFlags.Expiration
                        | EvaluationFlags.DaysUntilExpiration
                        | EvaluationFlags.DaysUntilExpirationSecure
                        | EvaluationFlags.MaximumNumberOfFloatingLicenses
                        | EvaluationFlags.MaterializationOfFloating
                        | EvaluationFlags.MaterializationOfFloatingWithoutDeactivation
                        | EvaluationFlags.FloatingLicensesWithoutDeactivation
                        | EvaluationFlags.NotifyServiceOnValidation
                        | EvaluationFlags.EnableTamperChecking
                        | EvaluationFlags.AutoCleanUp
                        | EvaluationFlags.LicenseMachineReplacement
                        | EvaluationFlags.EnableAntiDebuggerProtection
                        | EvaluationFlags.LocalActivation
                        | EvaluationFlags.HasCustomData
                        | EvaluationFlags.LimitedFeatureSet
                        | EvaluationFlags.NoCache
                        | EvaluationFlags.NoCacheInIsolatedStorage
                        | EvaluationFlags.PermanentCacheFile
                        | EvaluationFlags.UseSafeDataPassing
                        | EvaluationFlags.LocaleFree
                        | EvaluationFlags.GlobalTime
                        | EvaluationFlags.Reserved);
            }
        }

        /// <summary>
        /// Reports or changes the NotifyServiceOnValidation bit under the same load and
        /// configurable rules as the properties above.
        /// </summary>
        public bool NotifyServiceOnValidation
        {
            get
            {
                EnsureLoaded();

                return ((EvaluationFlags & EvaluationFlags.NotifyServiceOnValidation) != 0);
            }
            set
            {
                if (!isConfigurable)
                    throw new InvalidOperationException(StringTable.ReadString(913));

                // NotifyServiceOnValidation is the one named flag missing from this mask, so the
                // AND drops it and keeps the other listed flags that are set.
                if (value)
                    EvaluationFlags = EvaluationFlags | EvaluationFlags.NotifyServiceOnValidation;
                else
                    EvaluationFlags = EvaluationFlags & (EvaluationFlags.Simultaneous
                        | EvaluationFlags.PublicKeyCryptography
                        | EvaluationFlags.ValidAtRunTime
                        | EvaluationFlags.LowOverhead
                        | EvaluationFlags.TimedEvaluation
                        | EvaluationFlags.ExpirationWithTimeTampering
                        | EvaluationFlags.TimedEvaluationWithTimeTampering
                        | EvaluationFlags.TrialInterval
                        | EvaluationFlags.TrialIntervalSecure
                        | EvaluationFlags.Expiration
                        | EvaluationFlags.DaysUntilExpiration
                        | EvaluationFlags.DaysUntilExpirationSecure
                        | EvaluationFlags.ActivationsAreFloating
                        | EvaluationFlags.MaximumNumberOfFloatingLicenses
                        | EvaluationFlags.MaterializationOfFloating
                        | EvaluationFlags.MaterializationOfFloatingWithoutDeactivation
                        | EvaluationFlags.FloatingLicensesWithoutDeactivation
                        | EvaluationFlags.EnableTamperChecking
                        | EvaluationFlags.AutoCleanUp
                        | EvaluationFlags.LicenseMachineReplacement
                        | EvaluationFlags.EnableAntiDebuggerProtection
                        | EvaluationFlags.LocalActivation
                        | EvaluationFlags.HasCustomData
                        | EvaluationFlags.LimitedFeatureSet
                        | EvaluationFlags.NoCache
                        | EvaluationFlags.NoCacheInIsolatedStorage
                        | EvaluationFlags.PermanentCacheFile
                        | EvaluationFlags.UseSafeDataPassing
                        | EvaluationFlags.LocaleFree
                        | EvaluationFlags.GlobalTime
                        | EvaluationFlags.Reserved);
            }
        }

        /// <summary>
        /// Reports or changes the EnableTamperChecking bit. Like the other flag properties, reading
        /// loads first and writing requires isConfigurable.
        /// </summary>
        public bool EnableTamperChecking
        {
            get
            {
                EnsureLoaded();

                return ((EvaluationFlags & EvaluationFlags.EnableTamperChecking) != 0);
            }
            set
            {
                if (!isConfigurable)
                    throw new InvalidOperationException(StringTable.ReadString(913));

                // This mask omits EnableTamperChecking and still lists NotifyServiceOnValidation
                // and AutoCleanUp, so clearing leaves those neighbours intact.
                if (value)
                    EvaluationFlags = EvaluationFlags | EvaluationFlags.EnableTamperChecking;
                else
                    EvaluationFlags = EvaluationFlags & (EvaluationFlags.Simultaneous
                        | EvaluationFlags.PublicKeyCryptography
                        | EvaluationFlags.ValidAtRunTime
                        | EvaluationFlags.LowOverhead
                        | EvaluationFlags.TimedEvaluation
                        | EvaluationFlags.ExpirationWithTimeTampering
                        | EvaluationFlags.TimedEvaluationWithTimeTampering
                        | EvaluationFlags.TrialInterval
                        | EvaluationFlags.TrialIntervalSecure
                        | EvaluationFlags.Expiration
                        | EvaluationFlags.DaysUntilExpiration
                        | EvaluationFlags.DaysUntilExpirationSecure
                        | EvaluationFlags.ActivationsAreFloating
                        | EvaluationFlags.MaximumNumberOfFloatingLicenses
                        | EvaluationFlags.MaterializationOfFloating
                        | EvaluationFlags.MaterializationOfFloatingWithoutDeactivation
                        | EvaluationFlags.FloatingLicensesWithoutDeactivation
                        | EvaluationFlags.NotifyServiceOnValidation
                        | EvaluationFlags.AutoCleanUp
                        | EvaluationFlags.LicenseMachineReplacement
                        | EvaluationFlags.EnableAntiDebuggerProtection
                        | EvaluationFlags.LocalActivation
                        | EvaluationFlags.HasCustomData
                        | EvaluationFlags.LimitedFeatureSet
                        | EvaluationFlags.NoCache
                        | EvaluationFlags.NoCacheInIsolatedStorage
                        | EvaluationFlags.PermanentCacheFile
                        | EvaluationFlags.UseSafeDataPassing
                        | EvaluationFlags.LocaleFree
                        | EvaluationFlags.GlobalTime
                        | EvaluationFlags.Reserved);
            }
        }

        /// <summary>
        /// Reports or changes the EnableAntiDebuggerProtection bit under the same load and
        /// configurable rules.
        /// </summary>
        public bool EnableAntiDebuggerProtection
        {
            get
            {
                EnsureLoaded();

                return ((EvaluationFlags & EvaluationFlags.EnableAntiDebuggerProtection) != 0);
            }
            set
            {
                if (!isConfigurable)
                    throw new InvalidOperationException(StringTable.ReadString(913));

                // EnableAntiDebuggerProtection is absent from this mask while
                // LicenseMachineReplacement and LocalActivation stay in it, so only this bit among
                // the named flags is removed.
                if (value)
                    EvaluationFlags = EvaluationFlags | EvaluationFlags.EnableAntiDebuggerProtection;
                else
                    EvaluationFlags = EvaluationFlags & (EvaluationFlags.Simultaneous
                        | EvaluationFlags.PublicKeyCryptography
                        | EvaluationFlags.ValidAtRunTime
                        | EvaluationFlags.LowOverhead
                        | EvaluationFlags.TimedEvaluation
                        | EvaluationFlags.ExpirationWithTimeTampering
                        | EvaluationFlags.TimedEvaluationWithTimeTampering
                        | EvaluationFlags.TrialInterval
                        | EvaluationFlags.TrialIntervalSecure
                        | EvaluationFlags.Expiration
                        | EvaluationFlags.DaysUntilExpiration
                        | EvaluationFlags.DaysUntilExpirationSecure
                        | EvaluationFlags.ActivationsAreFloating
                        | EvaluationFlags.MaximumNumberOfFloatingLicenses
                        | EvaluationFlags.MaterializationOfFloating
                        | EvaluationFlags.MaterializationOfFloatingWithoutDeactivation
                        | EvaluationFlags.FloatingLicensesWithoutDeactivation
                        | EvaluationFlags.NotifyServiceOnValidation
                        | EvaluationFlags.EnableTamperChecking
                        | EvaluationFlags.AutoCleanUp
                        | EvaluationFlags.LicenseMachineReplacement
                        | EvaluationFlags.LocalActivation
                        | EvaluationFlags.HasCustomData
                        | EvaluationFlags.LimitedFeatureSet
                        | EvaluationFlags.NoCache
                        | EvaluationFlags.NoCacheInIsolatedStorage
                        | EvaluationFlags.PermanentCacheFile
                        | EvaluationFlags.UseSafeDataPassing
                        | EvaluationFlags.LocaleFree
                        | EvaluationFlags.GlobalTime
                        | EvaluationFlags.Reserved);
            }
        }

        /// <summary>
        /// Returns false without verifying when either the key or the licensee email is null or
        /// empty. Otherwise the result is whatever DataProtector.Verify returns for this license
        /// and its Entropy.
        /// </summary>
        internal bool VerifyLicense()
        {
            // The || short-circuits: an empty LicenseKey returns false before licenseeEmail is
            // checked, and neither case reaches DataProtector.
            if (EncodingHelper.IsNullOrEmpty(LicenseKey) ||
                EncodingHelper.IsNullOrEmpty(licenseeEmail))
                return false;

            // Passes the whole object plus Entropy, so the verification can read any of this
            // license's loaded state, not only the key.
            return DataProtector.Verify(this, Entropy);
        }

        /// <summary>
        /// Public disposal entry point following the standard pattern: the managed teardown runs
        /// through the virtual overload with disposing set to true.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because the teardown has already run through
            // Dispose(true).
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Teardown runs only on the disposing path and only when Status is not NotValidated. A
        /// license that was never validated skips every stop call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Every exception raised by the teardown steps is caught and discarded, so this method
            // does not throw. If one step throws, the steps after it in the sequence do not run.
            try
            {
                if (disposing)
                {
                    // NotValidated is taken to mean none of the runtime helpers below were
                    // started, so there is nothing to stop.
                    if (Status != LicenseStatus.NotValidated)
                    {
                        // Stop calls run in a fixed order: interval timer, runtime tampering,
                        // floating timer, heartbeat, then watch. Waiting for shutdown comes last,
                        // after all of them have been told to stop.
                        ReleaseIntervalTimer(true);
                        DisposeRuntimeTampering();
                        StopFloatingTimer();
                        StopHeartBeat();
                        StopWatch(true);
                        // Blocks until shutdown completes, so Dispose returns only after this wait
                        // has finished.
                        WaitForShutdown();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raw custom bytes carried with the license. The setter keeps the HasCustomData flag bit
        /// in step with the stored value.
        /// </summary>
        internal byte[] CustomData
        {
            get
            {
                EnsureLoaded();

                return customData;
            }
            set
            {
                if (!isConfigurable)
                    throw new InvalidOperationException(StringTable.ReadString(913));

                // Null is accepted. A non-null array longer than 255 bytes is rejected, and
                // because this check runs on the input before trimming, a 256-byte array is
                // refused even if trimming would shorten it.
                if (value != null && value.Length > 255)
                    throw new Exception(StringTable.ReadString(998));

                // The stored value is the output of TrimTrailingZeros, not the caller's array. The
                // flag decision below is based on this stored result.
                customData = EncodingHelper.TrimTrailingZeros(value);

                // A non-empty stored result sets HasCustomData. A null or empty result clears it
                // through a mask that names every other kept flag except HasCustomData.
                if (!EncodingHelper.IsNullOrEmpty(customData))
                    EvaluationFlags = EvaluationFlags | EvaluationFlags.HasCustomData;
                else
                    EvaluationFlags = EvaluationFlags & (EvaluationFlags.Simultaneous
                        | EvaluationFlags.PublicKeyCryptography
                        | EvaluationFlags.ValidAtRunTime
                        | EvaluationFlags.LowOverhead
                        | EvaluationFlags.TimedEvaluation
                        | EvaluationFlags.ExpirationWithTimeTampering
                        | EvaluationFlags.TimedEvaluationWithTimeTampering
                        | EvaluationFlags.TrialInterval
                        | EvaluationFlags.TrialIntervalSecure
                        | EvaluationFlags.Expiration
                        | EvaluationFlags.DaysUntilExpiration
                        | EvaluationFlags.DaysUntilExpirationSecure
                        | EvaluationFlags.ActivationsAreFloating
                        | EvaluationFlags.MaximumNumberOfFloatingLicenses
                        | EvaluationFlags.MaterializationOfFloating
                        | EvaluationFlags.MaterializationOfFloatingWithoutDeactivation
                        | EvaluationFlags.FloatingLicensesWithoutDeactivation
                        | EvaluationFlags.NotifyServiceOnValidation
                        | EvaluationFlags.EnableTamperChecking
                        | EvaluationFlags.AutoCleanUp
                        | EvaluationFlags.LicenseMachineReplacement
                        | EvaluationFlags.EnableAntiDebuggerProtection
                        | EvaluationFlags.LocalActivation
                        | EvaluationFlags.LimitedFeatureSet
                        | EvaluationFlags.NoCache
                        | EvaluationFlags.NoCacheInIsolatedStorage
                        | EvaluationFlags.PermanentCacheFile
                        | EvaluationFlags.UseSafeDataPassing
                        | EvaluationFlags.LocaleFree
                        | EvaluationFlags.GlobalTime
                        | EvaluationFlags.Reserved);
            }
        }

        /// <summary>
        /// Presence is judged from the customData field itself, not from the HasCustomData bit in
        /// EvaluationFlags.
        /// </summary>
        internal bool HasCustomData
        {
            get
            {
                EnsureLoaded();

                // Both null and a zero-length array count as no custom data.
                return (customData != null && customData.Length > 0);
            }
        }
    }
}
