/*
 * Stores the license's evaluation settings as bit flags in EvaluationFlags, each public property
 * reading or setting one bit, with a plain field kept alongside where the setting carries a value
 * (allowed domains, heartbeat interval). Every setter first checks isConfigurable and throws
 * InvalidOperationException when it is false. Custom information is read and written on the object
 * returned by GetLicenseInfoFromRuntimeData, with StoreInRuntimeData called after a write or a
 * clear. A background heartbeat loop waits on stopHeartBeatEvent, calls SendHeartBeat and raises
 * FloatingHeartBeat through a lock-free delegate field, and StopHeartBeat signals that event and
 * joins the thread.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using App.Resources;

namespace LogicNP.CryptoLicensing
{
    public partial class CryptoLicense
    {
        /// <summary>
        /// The internet domains in which the license may be used.
        /// </summary>
        public string AllowedDomains
        {
            // Returns the raw string as last assigned, which may be null or empty; the flag bit is
            // what HasAllowedDomains reports.
            get
            {
                // Each getter in this class starts with CheckObjectDisposal before touching state;
                // setters do not make this call and rely on isConfigurable alone.
                CheckObjectDisposal();

                return allowedDomains;
            }
            set
            {
                // Configuration is refused once isConfigurable is false, so every setter here
                // throws InvalidOperationException with the same message text, id 913.
                if (!isConfigurable)
                    throw new InvalidOperationException(StringTable.ReadString(913));
                // The string is stored before the flag is changed, so a null or empty value is
                // kept as given while the flag is cleared.
                allowedDomains = value;
                // Null and empty are treated alike: setting "" or null clears the AllowedDomains
                // bit, while any string of length one or more sets it, even if it names no usable
                // domain.
                if (allowedDomains != null && allowedDomains.Length > 0)
                    EvaluationFlags |= EvaluationFlags.AllowedDomains;
                else
                    EvaluationFlags &= EvaluationFlags.NotUsingInstalledComponents
                                 | EvaluationFlags.ApplicationId
                                 | EvaluationFlags.ApplicationVersion
                                 | EvaluationFlags.UserName
                                 | EvaluationFlags.ValidationDateUtc
                                 | EvaluationFlags.YearsValid
                                 | EvaluationFlags.ExpirationDateUtc
                                 | EvaluationFlags.Features
                                 | EvaluationFlags.CustomInformation
                                 | EvaluationFlags.SerialNumberUniqueForAllVersions
                                 | EvaluationFlags.LockToMachine
                                 | EvaluationFlags.LockToMachineLimit
                                 | EvaluationFlags.ProductCode
                                 | EvaluationFlags.StoreLicenseInRegistry
                                 | EvaluationFlags.UpdatableUntilVersion
                                 | EvaluationFlags.ValidUntilVersion
                                 | EvaluationFlags.UpgradableToVersion
                                 | EvaluationFlags.DomainLocked
                                 | EvaluationFlags.Nodes
                                 | EvaluationFlags.Users
                                 | EvaluationFlags.ValidatedInHost
                                 | EvaluationFlags.OnceActivatable
                                 | EvaluationFlags.NotOnlyLocalInformation
                                 | EvaluationFlags.DetectDateRollback
                                 | EvaluationFlags.VerifyLocalTimeWithService
                                 | EvaluationFlags.DetectLocalTimeshiftInSession
                                 | EvaluationFlags.VerifyDomainLockFromMultipleLocations
                                 | EvaluationFlags.PerformCryptoLicensingModuleStrongNameVerification
                                 | EvaluationFlags.FloatingHeartBeatInterval
                                 | EvaluationFlags.DisallowMachineIDSpoofing
                                 | EvaluationFlags.StoreLocalTimestampWithService;
            }
        }
        
        /// <summary>
        /// Returns <b>true</b> if allowed internet domains have been specified.
        /// </summary>
        public bool HasAllowedDomains
        {
            // The answer comes from the flag bit alone, not from the allowedDomains string, so it
            // follows the last AllowedDomains assignment or any other code that changes
            // EvaluationFlags.
            get
            {
                CheckObjectDisposal();

                return (EvaluationFlags & EvaluationFlags.AllowedDomains) != 0;
            }
        }
        
        /// <summary>
        /// Gets or sets whether a rollback of the system date is detected.
        /// </summary>
        public bool DetectDateRollback
        {
            get
            {
                CheckObjectDisposal();

                // A nonzero result of the AND means the DetectDateRollback bit is set, whatever
                // the other bits hold.
                return (EvaluationFlags & EvaluationFlags.DetectDateRollback) != 0;
            }
            set
            {
                if (!isConfigurable)
                    throw new InvalidOperationException(StringTable.ReadString(913));
                // true ORs the single bit in, so setting it twice leaves EvaluationFlags
                // unchanged.
                if (value == true)
                {
                    EvaluationFlags |= EvaluationFlags.DetectDateRollback;
                }
                else
                {
                    // Turning the bit off works by ANDing with a mask that names every other
                    // listed flag but not this one; a bit of EvaluationFlags not named in this
                    // mask is cleared as well, so a flag added to the enum must also be added here
                    // and in the sibling setters to survive.
                    EvaluationFlags &=  EvaluationFlags.NotUsingInstalledComponents
                                | EvaluationFlags.ApplicationId
                                | EvaluationFlags.ApplicationVersion
                                | EvaluationFlags.UserName
                                | EvaluationFlags.ValidationDateUtc
                                | EvaluationFlags.YearsValid
                                | EvaluationFlags.ExpirationDateUtc
                                | EvaluationFlags.Features
                                | EvaluationFlags.CustomInformation
                                | EvaluationFlags.SerialNumberUniqueForAllVersions
                                | EvaluationFlags.LockToMachine
                                | EvaluationFlags.LockToMachineLimit
                                | EvaluationFlags.ProductCode
                                | EvaluationFlags.StoreLicenseInRegistry
                                | EvaluationFlags.UpdatableUntilVersion
                                | EvaluationFlags.ValidUntilVersion
                                | EvaluationFlags.UpgradableToVersion
                                | EvaluationFlags.DomainLocked
                                | EvaluationFlags.Nodes
                                | EvaluationFlags.Users
                                | EvaluationFlags.ValidatedInHost
                                | EvaluationFlags.OnceActivatable
                                | EvaluationFlags.AllowedDomains
                                | EvaluationFlags.NotOnlyLocalInformation
                                | EvaluationFlags.VerifyLocalTimeWithService
                                | EvaluationFlags.DetectLocalTimeshiftInSession
                                | EvaluationFlags.VerifyDomainLockFromMultipleLocations
                                | EvaluationFlags.PerformCryptoLicensingModuleStrongNameVerification
                                | EvaluationFlags.FloatingHeartBeatInterval
                                | EvaluationFlags.DisallowMachineIDSpoofing
                                | EvaluationFlags.StoreLocalTimestampWithService;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets whether the local time on the host system is verified against the time obtained from the service.
        /// </summary>
        public bool VerifyLocalTimeWithService
        {
            get
            {
                CheckObjectDisposal();

                // True only when the VerifyLocalTimeWithService bit is present in EvaluationFlags.
                return (EvaluationFlags & EvaluationFlags.VerifyLocalTimeWithService) != 0;
            }
            set
            {
                if (!isConfigurable)
                    throw new InvalidOperationException(StringTable.ReadString(913));
                // Setting true ORs in the bit; setting false takes the mask branch below.
                if (value == true)
                {
                    EvaluationFlags |= EvaluationFlags.VerifyLocalTimeWithService;
                }
                else
                {
                    // The mask here omits VerifyLocalTimeWithService and keeps DetectDateRollback
                    // and AllowedDomains, so clearing this setting leaves those two as they were.
                    EvaluationFlags &=  EvaluationFlags.NotUsingInstalledComponents
                                | EvaluationFlags.ApplicationId
                                | EvaluationFlags.ApplicationVersion
                                | EvaluationFlags.UserName
                                | EvaluationFlags.ValidationDateUtc
                                | EvaluationFlags.YearsValid
                                | EvaluationFlags.ExpirationDateUtc
                                | EvaluationFlags.Features
                                | EvaluationFlags.CustomInformation
                                | EvaluationFlags.SerialNumberUniqueForAllVersions
                                | EvaluationFlags.LockToMachine
                                | EvaluationFlags.LockToMachineLimit
                                | EvaluationFlags.ProductCode
                                | EvaluationFlags.StoreLicenseInRegistry
                                | EvaluationFlags.UpdatableUntilVersion
                                | EvaluationFlags.ValidUntilVersion
                                | EvaluationFlags.UpgradableToVersion
                                | EvaluationFlags.DomainLocked
                                | EvaluationFlags.Nodes
                                | EvaluationFlags.Users
                                | EvaluationFlags.ValidatedInHost
                                | EvaluationFlags.OnceActivatable
                                | EvaluationFlags.AllowedDomains
                                | EvaluationFlags.NotOnlyLocalInformation
                                | EvaluationFlags.DetectDateRollback
                                | EvaluationFlags.DetectLocalTimeshiftInSession
                                | EvaluationFlags.VerifyDomainLockFromMultipleLocations
                                | EvaluationFlags.PerformCryptoLicensingModuleStrongNameVerification
                                | EvaluationFlags.FloatingHeartBeatInterval
                                | EvaluationFlags.DisallowMachineIDSpoofing
                                | EvaluationFlags.StoreLocalTimestampWithService;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets whether the strong name of the licensing module is verified.
        /// </summary>
        [ComVisible(false)]
        public bool PerformCryptoLicensingModuleStrongNameVerification
        {
            get
            {
                CheckObjectDisposal();

                // Reads only the PerformCryptoLicensingModuleStrongNameVerification bit; the
                // attribute above hides this property from COM.
                return (EvaluationFlags & EvaluationFlags.PerformCryptoLicensingModuleStrongNameVerification) != 0;
            }
            set
            {
                if (!isConfigurable)
                    throw new InvalidOperationException(StringTable.ReadString(913));
                // Same set and clear pattern as the other boolean flag properties, gated by
                // isConfigurable.
                if (value == true)
                {
                    EvaluationFlags |= EvaluationFlags.PerformCryptoLicensingModuleStrongNameVerification;
                }
                else
                {
                    // This mask omits PerformCryptoLicensingModuleStrongNameVerification and keeps
                    // FloatingHeartBeatInterval, so the heartbeat flag survives turning this
                    // setting off.
                    EvaluationFlags &=  EvaluationFlags.NotUsingInstalledComponents
                                | EvaluationFlags.ApplicationId
                                | EvaluationFlags.ApplicationVersion
                                | EvaluationFlags.UserName
                                | EvaluationFlags.ValidationDateUtc
                                | EvaluationFlags.YearsValid
                                | EvaluationFlags.ExpirationDateUtc
                                | EvaluationFlags.Features
                                | EvaluationFlags.CustomInformation
                                | EvaluationFlags.SerialNumberUniqueForAllVersions
                                | EvaluationFlags.LockToMachine
                                | EvaluationFlags.LockToMachineLimit
                                | EvaluationFlags.ProductCode
                                | EvaluationFlags.StoreLicenseInRegistry
                                | EvaluationFlags.UpdatableUntilVersion
                                | EvaluationFlags.ValidUntilVersion
                                | EvaluationFlags.UpgradableToVersion
                                | EvaluationFlags.DomainLocked
                                | EvaluationFlags.Nodes
                                | EvaluationFlags.Users
                                | EvaluationFlags.ValidatedInHost
                                | EvaluationFlags.OnceActivatable
                                | EvaluationFlags.AllowedDomains
                                | EvaluationFlags.NotOnlyLocalInformation
                                | EvaluationFlags.DetectDateRollback
                                | EvaluationFlags.VerifyLocalTimeWithService
                                | EvaluationFlags.DetectLocalTimeshiftInSession
                                | EvaluationFlags.VerifyDomainLockFromMultipleLocations
                                | EvaluationFlags.FloatingHeartBeatInterval
                                | EvaluationFlags.DisallowMachineIDSpoofing
                                | EvaluationFlags.StoreLocalTimestampWithService;
                }
            }
        }
        
        /// <summary>
        /// Associates the specified custom string value with the specified string key in the
        /// activated license's custom information dictionary.
        /// </summary>
        /// <param name="key">The string key with which the specified value is to be set.</param>
        /// <param name="value">The value to be used as the custom information.</param>
        public void SetCustomInfo(string key, string value)
        {
            // A null key is rejected up front with ArgumentNullException, message id 2544; the
            // same check opens TryGetCustomInfo and RemoveCustomInfo.
            if (key == null)
                throw new ArgumentNullException(StringTable.ReadString(2544));

            // The value is written into CustomInformation of the runtime license info, and the
            // next line persists it with StoreInRuntimeData; both steps fetch the info object
            // again through GetLicenseInfoFromRuntimeData.
            GetLicenseInfoFromRuntimeData().CustomInformation[key] = value;
            GetLicenseInfoFromRuntimeData().StoreInRuntimeData();
        }
        
        /// <summary>
        /// Attempts to retrieve the custom string value associated with the specified string key, from the activated license's
        /// custom information dictionary.
        /// </summary>
        /// <param name="key">The string key associated with the custom string value to return.</param>
        /// <param name="value">
        /// The custom string value associated with the specified string key, if the key is found. If the key is not found, the value will be a null reference.
        /// </param>
        /// <returns>
        /// <b>true</b> if a custom string value associated with the specified string key has been found; otherwise, <b>false</b>.
        /// </returns>
        public bool TryGetCustomInfo(string key, out string value)
        {
            if (key == null)
                throw new ArgumentNullException(StringTable.ReadString(2544));
            
            // value is set to null first so the out parameter holds null whenever the key is
            // missing and false is returned.
            value = null;
            
            // The key is looked up twice, once by ContainsKey and once by the indexer, each on a
            // fresh GetLicenseInfoFromRuntimeData result.
            if (GetLicenseInfoFromRuntimeData().CustomInformation.ContainsKey(key))
            {
                value = GetLicenseInfoFromRuntimeData().CustomInformation[key];
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Removes the custom string value with the specified string key from the activated license's custom
        /// information dictionary.
        /// </summary>
        /// <param name="key">The string key associated with the custom string value to be removed.</param>
        public void RemoveCustomInfo(string key)
        {
            if (key == null)
                throw new ArgumentNullException(StringTable.ReadString(2544));

            // Only Remove is called here; unlike SetCustomInfo and ResetCustomInfo, no
            // StoreInRuntimeData call follows in this method.
            GetLicenseInfoFromRuntimeData().CustomInformation.Remove(key);
        }
        
        /// <summary>
        /// Removes all key-and-value pairs from the activated license's custom information dictionary.
        /// </summary>
        public void ResetCustomInfo()
        {
            // Clears every entry, then persists the emptied dictionary with StoreInRuntimeData.
            GetLicenseInfoFromRuntimeData().CustomInformation.Clear();
            GetLicenseInfoFromRuntimeData().StoreInRuntimeData();
        }
        
        /// <summary>
        /// This event is fired on a background thread after a periodic floating license check.
        /// </summary>
        public event FloatingHeartBeatHandler FloatingHeartBeat
        {
            add
            {
                // Subscription uses a compare-and-swap loop instead of a lock: read the current
                // delegate, build the combined one, and publish it only if the field still holds
                // what was read.
                FloatingHeartBeatHandler current = floatingHeartBeat;
                FloatingHeartBeatHandler previous;
                do
                {
                    previous = current;
                    FloatingHeartBeatHandler combined = (FloatingHeartBeatHandler)Delegate.Combine(previous, value);
                    // CompareExchange returns the field's value before the call; if another thread
                    // changed it meanwhile, that value differs from previous and the loop retries
                    // with it as the new starting point.
                    current = Interlocked.CompareExchange(ref floatingHeartBeat, combined, previous);
                } while (current != previous);
            }
            remove
            {
                FloatingHeartBeatHandler current = floatingHeartBeat;
                FloatingHeartBeatHandler previous;
                do
                {
                    previous = current;
                    // Removal mirrors the add loop; removing a handler that was never added leaves
                    // the delegate unchanged, so the swap succeeds with the same value.
                    FloatingHeartBeatHandler reduced = (FloatingHeartBeatHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref floatingHeartBeat, reduced, previous);
                } while (current != previous);
            }
        }
        
        /// <summary>
        /// Called from RunHeartBeatLoop, so handlers run synchronously on the heartbeat thread, not
        /// on the thread that subscribed.
        /// </summary>
        internal void OnFloatingHeartBeat(FloatingHeartBeatEventArgs e)
        {
            // With no subscribers the field is null and nothing is raised.
            if (floatingHeartBeat != null)
                floatingHeartBeat(this, e);
        }

        /// <summary>
        /// The number of minutes between two consecutive periodic floating license checks. Zero turns the checks off.
        /// The value must not be greater than 35790.
        /// </summary>
        public int FloatingHeartBeatInterval
        {
            get
            {
                CheckObjectDisposal();

                return floatingHeartBeatInterval;
            }
            set
            {
                if (!isConfigurable)
                    throw new InvalidOperationException(StringTable.ReadString(913));

                // The cap keeps the millisecond product used by RunHeartBeatLoop within int: 35790
                // * 60 * 1000 = 2,147,400,000, just under int.MaxValue of 2,147,483,647, while
                // 35791 would give 2,147,460,000 plus the next minute's overflow risk at 35792.
                if (value > 35790)
                    throw new ArgumentOutOfRangeException(StringTable.ReadString(2551), StringTable.ReadString(2562));

                // Only the upper bound is checked, so a negative value is stored and, being
                // nonzero, sets the FloatingHeartBeatInterval bit in the else branch.
                floatingHeartBeatInterval = value;
                
                // Zero turns the heartbeat off by clearing the FloatingHeartBeatInterval bit
                // through a mask that names the other flags.
                if (floatingHeartBeatInterval == 0)
                {
                    EvaluationFlags &= EvaluationFlags.NotUsingInstalledComponents
                                | EvaluationFlags.ApplicationId
                                | EvaluationFlags.ApplicationVersion
                                | EvaluationFlags.UserName
                                | EvaluationFlags.ValidationDateUtc
                                | EvaluationFlags.YearsValid
                                | EvaluationFlags.ExpirationDateUtc
                                | EvaluationFlags.Features
                                | EvaluationFlags.CustomInformation
                                | EvaluationFlags.SerialNumberUniqueForAllVersions
                                | EvaluationFlags.LockToMachine
                                | EvaluationFlags.LockToMachineLimit
                                | EvaluationFlags.ProductCode
                                | EvaluationFlags.StoreLicenseInRegistry
                                | EvaluationFlags.UpdatableUntilVersion
                                | EvaluationFlags.ValidUntilVersion
                                | EvaluationFlags.UpgradableToVersion
                                | EvaluationFlags.DomainLocked
                                | EvaluationFlags.Nodes
                                | EvaluationFlags.Users
                                | EvaluationFlags.ValidatedInHost
                                | EvaluationFlags.OnceActivatable
                                | EvaluationFlags.AllowedDomains
                                | EvaluationFlags.NotOnlyLocalInformation
                                | EvaluationFlags.DetectDateRollback
                                | EvaluationFlags.VerifyLocalTimeWithService
                                | EvaluationFlags.DetectLocalTimeshiftInSession
                                | EvaluationFlags.VerifyDomainLockFromMultipleLocations
                                | EvaluationFlags.PerformCryptoLicensingModuleStrongNameVerification
                                | EvaluationFlags.DisallowMachineIDSpoofing
                                | EvaluationFlags.StoreLocalTimestampWithService;
                }
                else
                {
                    // Any nonzero interval sets the bit, so HasFloatingHeartBeatInterval reports
                    // true.
                    EvaluationFlags |= EvaluationFlags.FloatingHeartBeatInterval;
                }
                
            }
        }
        
        /// <summary>
        /// Returns <b>true</b> if periodic floating license checks are turned on.
        /// </summary>
        public bool HasFloatingHeartBeatInterval
        {
            get
            {
                CheckObjectDisposal();

                // Reflects the flag bit, which the FloatingHeartBeatInterval setter keeps in step
                // with whether the interval is zero.
                return (EvaluationFlags & EvaluationFlags.FloatingHeartBeatInterval) != 0;
            }
        }
        
        private void StopHeartBeat()
        {
            // A null event means no heartbeat is running or it was already stopped, so a repeated
            // call does nothing.
            if (stopHeartBeatEvent != null)
            {
                // Signalling the event makes the WaitOne in RunHeartBeatLoop return true and the
                // loop break.
                stopHeartBeatEvent.Set();
                // Join blocks until the loop thread has exited, so the fields are cleared only
                // after the thread no longer reads stopHeartBeatEvent; calling this from the
                // heartbeat thread itself would wait on its own exit.
                heartBeatThread.Join();
                stopHeartBeatEvent = null;
                heartBeatThread = null;
            }
        }
        
        private void RunHeartBeatLoop()
        {
            // One args object is created and reused for every raised event, so handlers see its
            // fields change on the next round.
            FloatingHeartBeatEventArgs args = new FloatingHeartBeatEventArgs();
            // Minutes to milliseconds: an interval of 10 gives 10 * 60 * 1000 = 600,000 ms.
            int interval = floatingHeartBeatInterval * 60 * 1000;
            // The seed is the millisecond part of the current time, a value from 0 to 999.
            Random random = new Random(DateTime.Now.Millisecond);
            // The jitter is a tenth of the interval: 600,000 ms gives maxJitter 60,000.
            int maxJitter = interval / 10;
            args.checkedAt = DateTime.Now;
            args.nextCheckAt = DateTime.Now;
            FloatingHeartBeatResult lastResult = FloatingHeartBeatResult.Succeeded;
            
            while (true)
            {
                try
                {
                    // random.Next(-maxJitter, 0) returns a number from -maxJitter up to -1, so
                    // with 600,000 ms the wait falls between 540,000 and 599,999 ms, always
                    // earlier than the full interval; with maxJitter 0 it returns 0 and the wait
                    // equals the interval.
                    int wait = interval + random.Next(-maxJitter, 0);
                    // WaitOne returns true as soon as stopHeartBeatEvent is set, ending the loop
                    // without sending another heartbeat.
                    if (stopHeartBeatEvent.WaitOne(wait))
                        break;
                    
                    // A false result from SendHeartBeat is turned into an exception so that the
                    // catch below records it the same way as a thrown error.
                    if (!SendHeartBeat())
                        throw new Exception(StringTable.ReadString(2681));
                    
                    // On success the exception is cleared and nextCheckAt gets the current time;
                    // checkedAt is left as it was.
                    args.exception = null;
                    args.result = FloatingHeartBeatResult.Succeeded;
                    args.nextCheckAt = DateTime.Now;
                }
                catch (Exception ex)
                {
                    // Any exception, from SendHeartBeat or from the thrown failure, marks the
                    // round Failed and stores the exception; here checkedAt gets the current time.
                    args.exception = ex;
                    args.result = FloatingHeartBeatResult.Failed;
                    args.checkedAt = DateTime.Now;
                }
                
                try
                {
                    // Every success is reported, but a failure is reported only when the previous
                    // reported result differed; for rounds Succeeded, Failed, Failed, Succeeded
                    // the event is raised on the first, second and fourth.
                    if (lastResult != args.result || args.result == FloatingHeartBeatResult.Succeeded)
                    {
                        lastResult = args.result;
                        // The handler call sits in its own try with an empty catch, so an
                        // exception from a subscriber is dropped and the loop keeps running.
                        OnFloatingHeartBeat(args);
                    }
                }
                catch
                {
                }
            }
        }
        
        /// <summary>
        /// Gets or sets whether license validation is refused in a remote session.
        /// </summary>
        public bool DisallowInRemoteSession
        {
            get
            {
                CheckObjectDisposal();

                // This setting lives in remoteSessionFlags, a field separate from EvaluationFlags.
                return ((remoteSessionFlags & LicenseStateFlags.DoNotAllowRemoting) != 0);
            }
            set
            {
                if (!isConfigurable)
                    throw new InvalidOperationException(StringTable.ReadString(913));

                // Gated by isConfigurable like the EvaluationFlags setters.
                if (value == true)
                {
                    remoteSessionFlags |= LicenseStateFlags.DoNotAllowRemoting;
                }
                else
                {
                    // Clearing uses the bitwise complement of the single bit, so unlike the
                    // EvaluationFlags setters every other bit of remoteSessionFlags is kept;
                    // unchecked permits the complement of the constant.
                    remoteSessionFlags &= unchecked(~LicenseStateFlags.DoNotAllowRemoting);
                }
            }
        }
        
        private void StopWatch(bool waitForThread)
        {
            // A null stopEvent means the watch is not running, so the call does nothing.
            if (stopEvent != null)
            {
                stopEvent.Set();
                // With waitForThread false the method does not join the watch thread and returns
                // right after signalling.
                if (waitForThread)
                    watchThread.Join();
                // The event is closed and both fields are reset to null, so a later call takes the
                // early exit above.
                stopEvent.Close();
                stopEvent = null;
                watchThread = null;
            }
        }
        
        internal void OnLicenseChanged()
        {
            // Raises leaseExpiredHandler with EventArgs.Empty on the calling thread; with no
            // subscriber nothing happens.
            if (leaseExpiredHandler != null)
                leaseExpiredHandler(this, EventArgs.Empty);
        }
    }
}
