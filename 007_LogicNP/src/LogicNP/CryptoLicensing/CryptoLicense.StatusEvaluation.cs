/*
 * Works out a license's status by running a series of checks. Each failed check ORs a status bit
 * into LicenseStatus, and the exception behind a failure is kept in ErrorsByStatus. The
 * machine-code check compares the local machine code against the license's own code, or against a
 * semicolon-separated list read from user data. The local code comes from an OnGetLocalMachineCode
 * handler or is built from the machine name. OnIsMachineCodeValid handlers may rule on each entry.
 * Status evaluation can start lease-monitor or floating-heartbeat threads and run-time timers
 * before it returns. The host checks walk the call stack to pick an assembly and compare its
 * identity against stored values.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Browser;
using System.Text;
using System.Text.RegularExpressions;
using ConfigStore;

namespace LogicNP.CryptoLicensing
{
	//******************************************************************************
	//
	//	CRYPTO LICENSE
	//
	//******************************************************************************

    public partial class CryptoLicense
    {
        #region license properties

        /// <summary>
        /// Raw machine-code bytes, held in ExtraData. The getter calls CheckSignature first but
        /// ignores its result.
        /// </summary>
        public byte[] MachineCode
        {
            get
            {
                CheckSignature();
                return ExtraData;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));

                // Null or empty clears the code. Features is ANDed with the listed flags, so every
                // bit not listed is dropped, and MachineCode is not in the list.
                if ((value == null) || (value.Length == 0))
                {
                    ExtraData = null;
                    Features &= LicenseFlags.BeginDate | LicenseFlags.LeaseExpires | LicenseFlags.VersionMajor |
                        LicenseFlags.VersionMinor | LicenseFlags.VersionBuild | LicenseFlags.EndDate |
                        LicenseFlags.Edition | LicenseFlags.Activations | LicenseFlags.UsageDays |
                        LicenseFlags.UniqueUsageDays | LicenseFlags.Executions | LicenseFlags.MaxValidations |
                        LicenseFlags.UserData | LicenseFlags.TemplateId | LicenseFlags.CustomerId |
                        LicenseFlags.ActivationDate | LicenseFlags.ServiceNotification | LicenseFlags.TamperCheck |
                        LicenseFlags.DeactivationDate | LicenseFlags.FloatingTimeout | LicenseFlags.UserName |
                        LicenseFlags.Domain | LicenseFlags.Iso8601Begin | LicenseFlags.DateRollback |
                        LicenseFlags.LocalTime | LicenseFlags.Iso8601End | LicenseFlags.LimitInstances |
                        LicenseFlags.MaxUsers | LicenseFlags.RuntimeLimit | LicenseFlags.HeartBeat |
                        LicenseFlags.Reserved;
                }
                else
                {
                    ExtraData = value;
                    // Setting the MachineCode bit is what makes EvaluateLicenseStatus run
                    // IsMachineCodeValid later.
                    Features |= LicenseFlags.MachineCode;
                }
            }
        }

        public string MachineCodeAsString
        {
            get
            {
                CheckSignature();
                // Gives Base64 of ExtraData only while the MachineCode bit is set, and an empty
                // string otherwise.
                if (this.HasMachineCode)
                    return Convert.ToBase64String(ExtraData);
                else
                    return string.Empty;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));

                // Unlike the MachineCode setter, null or empty input leaves the current code
                // untouched. A malformed string throws from Convert.FromBase64String before
                // anything changes.
                if ((value == null) || (value.Length == 0))
                    return;
                byte[] machine_code = Convert.FromBase64String(value);
                this.MachineCode = machine_code;
            }
        }

        public bool HasMachineCode
        {
            get
            {
                CheckSignature();
                return ((Features & LicenseFlags.MachineCode) != 0);
            }
        }

        /// <summary>
        /// Adds without a lock. The combined delegate is rebuilt from a fresh read and
        /// CompareExchange is retried until no other thread changed the field in between, so
        /// concurrent subscriptions are not lost.
        /// </summary>
        public event IsMachineCodeValidEventHandler OnIsMachineCodeValid
        {
            add
            {
                IsMachineCodeValidEventHandler old, current;
                do
                {
                    old = machineCodeValidatedHandler;
                    current = (IsMachineCodeValidEventHandler) Delegate.Combine(old, value);
                }
                while (old != Interlocked.CompareExchange<IsMachineCodeValidEventHandler>(
                     ref machineCodeValidatedHandler, current, old));
            }

            // Same retry loop as add, using Delegate.Remove; removing a handler that was never
            // added leaves the field unchanged.
            remove
            {
                IsMachineCodeValidEventHandler old, current;
                do
                {
                    old = machineCodeValidatedHandler;
                    current = (IsMachineCodeValidEventHandler) Delegate.Remove(old, value);
                }
                while (old != Interlocked.CompareExchange<IsMachineCodeValidEventHandler>(
                    ref machineCodeValidatedHandler, current, old));
            }
        }

        /// <summary>
        /// Returns true exactly when ValidateMachineCodeEntries does not throw. A no-match
        /// exception or a Base64 parse error is stored under MachineCodeInvalid and gives false. A
        /// list found in the user data field takes precedence over the license's own
        /// MachineCodeAsString.
        /// </summary>
        public virtual bool IsMachineCodeValid()
        {
            try
            {
                string local_machine_code = GetLocalMachineCodeAsString();

                string valid_machine_codes = GetUserDataFieldValue(EmbeddedResourceReader.ReadString(2261), EmbeddedResourceReader.ReadString(2296));
                if (!Base64Codec.IsNullOrEmpty(valid_machine_codes))
                    ValidateMachineCodeEntries(valid_machine_codes, local_machine_code);
                else ValidateMachineCodeEntries(this.MachineCodeAsString, local_machine_code);
            }
            catch (Exception x)
            {
                ErrorsByStatus[LicenseStatus.MachineCodeInvalid] = x;
                return false;
            }
            return true;
        }

        internal void ValidateMachineCodeEntries(string valid_machine_codes, string machine_code)
        {
            // With nothing to compare against, the check passes.
            if (Base64Codec.IsNullOrEmpty(valid_machine_codes))
                return;

            // The local code is decoded once and passed to every handler call. An empty local code
            // decodes to an empty array.
            byte[] mc = Convert.FromBase64String(machine_code);

            // Entries are split on ';'. For example, "QUJD;REVG" gives two entries, and a local
            // code "REVG" matches the second one by plain string equality.
            string[] vmc = valid_machine_codes.Split(new char[] { ';' });

            foreach (string s in vmc)
            {
                // A handler that sets HandledFlag decides the entry. With ValidFlag set it accepts
                // at once; without it, it skips to the next entry and the string comparison is not
                // tried. Unhandled entries fall through to the exact-match test.
                if (machineCodeValidatedHandler != null)
                {
                    // Entries are Base64-decoded only when a handler is attached, so a malformed
                    // entry throws only in that case. The exception reaches IsMachineCodeValid.
                    byte[] vmc_bytes = Convert.FromBase64String(s);
                    IsMachineCodeValidEventArgs ea = new IsMachineCodeValidEventArgs(mc, vmc_bytes);
                    machineCodeValidatedHandler(this, ea);
                    if (ea.HandledFlag)
                    {
                        if (!ea.ValidFlag)
                            continue;

                        return;
                    }
                }
                if (s == machine_code)
                    return;
            }

            // Reached when no entry was accepted, including when all entries were rejected by
            // handlers.
            throw new Exception(EmbeddedResourceReader.ReadString(2299));
        }

        /// <summary>
        /// Backed by the autoValidate field; GetLocalMachineCode hashes the code bytes when it is
        /// true.
        /// </summary>
        public bool UseHashedMachineCode
        {
            get
            {
                return autoValidate;
            }
            set
            {
                this.autoValidate = value;
            }
        }

        /// <summary>
        /// Backed by the isInitialized field; when it is true, GetLocalMachineCode appends
        /// StartTick.ToString() to the machine name before encoding.
        /// </summary>
        public bool IncludeProcessIDInMachineCode
        {
            get
            {
                return isInitialized;
            }
            set
            {
                this.isInitialized = value;
            }
        }

        public event GetLocalMachineCodeEventHandler OnGetLocalMachineCode
        {
            add
            {
                GetLocalMachineCodeEventHandler old, current;
                do
                {
                    old = localMachineCodeHandler;
                    current = (GetLocalMachineCodeEventHandler) Delegate.Combine(old, value);
                }
                while (old != Interlocked.CompareExchange<GetLocalMachineCodeEventHandler>(
                     ref localMachineCodeHandler, current, old));
            }

            remove
            {
                GetLocalMachineCodeEventHandler old, current;
                do
                {
                    old = localMachineCodeHandler;
                    current = (GetLocalMachineCodeEventHandler) Delegate.Remove(old, value);
                }
                while (old != Interlocked.CompareExchange<GetLocalMachineCodeEventHandler>(
                    ref localMachineCodeHandler, current, old));
            }
        }

        /// <summary>
        /// A handler that sets HandledFlag supplies the bytes directly, bypassing the name, the
        /// suffix and hashing. Otherwise the code is the UTF-8 machine name, optionally followed by
        /// StartTick and optionally hashed. A change to any of these steps changes the code, so
        /// previously issued machine codes stop matching.
        /// </summary>
        public virtual byte[] GetLocalMachineCode()
        {
            if (localMachineCodeHandler != null)
            {
                GetLocalMachineCodeEventArgs ea = new GetLocalMachineCodeEventArgs();
                localMachineCodeHandler(this, ea);
                if (ea.HandledFlag)
                    return ea.MachineCodeData;
            }
            string mc_input = string.Empty;
            try
            {
                // A failure reading the machine name is swallowed, so the code is then built from
                // an empty string plus any suffix.
                mc_input = Environment.MachineName;
            }
            catch
            {
            }
            byte[] machine_code = Encoding.UTF8.GetBytes(mc_input + (this.isInitialized ? StartTick.ToString() : ""));
            if (this.autoValidate)
                machine_code = HashProvider.ComputeHash(machine_code, 0x8003u);
            return machine_code;
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string GetLocalMachineCodeAsString()
        {
            string machine_code = string.Empty;
            // Null or empty bytes yield an empty string, which is then what the entries are
            // compared against.
            byte[] s = GetLocalMachineCode();
            if (Base64Codec.IsNullOrEmpty(s))
                return machine_code;

            machine_code = Convert.ToBase64String(s);
            return machine_code;
        }

        /// <summary>
        /// Virtual hooks that allow floating activation and the lease thread by default; overrides
        /// returning false suppress those threads in EvaluateLicenseStatus.
        /// </summary>
        internal virtual bool CanRunFloatingActivation()
        {
            return true;
        }

        internal virtual bool CanStartLeaseThread()
        {
            return true;
        }

        /// <summary>
        /// Starts from Valid and ORs in one flag per failed check. Every check runs even after an
        /// earlier failure, except the signature check, which returns early. An unexpected
        /// exception replaces the whole status with GenericFailure. The result is stored in the
        /// LicenseStatus property and also returned.
        /// </summary>
        internal LicenseStatus EvaluateLicenseStatus()
        {
            try
            {
                LicenseStatus = LicenseStatus.Valid;

                if (!CheckSignature())
                {
                    LicenseStatus |= LicenseStatus.SignatureInvalid;
                    return LicenseStatus;
                }

                // An IssuedOn older than 30 days throws here, and the outer catch turns that into
                // GenericFailure.
                if ((ProfileOptions & EnvironmentFlags.VerifyLastValidationDate) != 0)
                {
                    if (DateTime.Now > IssuedOn.AddDays(30))
                        throw new Exception(EmbeddedResourceReader.ReadString(2382));
                }

                // A license with the ProductCode feature needs an onValidationComplete subscriber;
                // otherwise evaluation fails as GenericFailure.
                if (((Features & LicenseFlags.ProductCode) != 0) && onValidationComplete == null)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(2576));

                if ((Features & LicenseFlags.Activations) != 0)
                {
                    bool leaseThreadStarted = false;
                    // The lease monitor starts up front only if no heartbeat is running, the hook
                    // allows it and an unexpired lease exists. In that case ActivateLicense is
                    // skipped entirely.
                    if (!isHeartBeatRunning)
                    {
                        if (CanStartLeaseThread())
                        {
                            if (HasLeaseExpires && !IsLeaseExpired())
                            {
                                // initialize the checker thread
                                disposeSignal = new ManualResetEvent(false);
                                disposeThread = new Thread(RunLeaseMonitor);
                                disposeThread.IsBackground = true;
                                disposeThread.Start();
                                leaseThreadStarted = true;
                            }
                        }
                    }

                    if (!leaseThreadStarted)
                    {
                        // Otherwise activation runs first. The monitor is started afterwards only
                        // if activation did not OR in ActivationFailed.
                        ActivateLicense();

                        // activation failed, don't start the checker thread
                        if ((LicenseStatus & LicenseStatus.ActivationFailed) == 0)
                        {
                            if (CanStartLeaseThread() && HasLeaseExpires)
                            {
                                if (!IsLeaseExpired())
                                {
                                    // initialize the checker thread
                                    disposeSignal = new ManualResetEvent(false);
                                    disposeThread = new Thread(RunLeaseMonitor);
                                    disposeThread.IsBackground = true;
                                    disposeThread.Start();
                                }
                            }
                        }

                        // The floating heartbeat runs only when no lease monitor thread exists.
                        // Its initial heartBeatResult mirrors whether activation just failed.
                        if (disposeThread == null && CanRunFloatingActivation())
                        {
                            // floating licenses
                            if (this.ActivationsAreFloating && HeartBeatMinutes > 0)
                            {
                                floatingHeartBeatStop = new ManualResetEvent(false);
                                floatingHeartBeatThread = new Thread(RunFloatingHeartBeat);
                                floatingHeartBeatThread.IsBackground = true;
                                heartBeatResult = ((LicenseStatus & LicenseStatus.ActivationFailed) != 0) ?
                                    FloatingHeartBeatResult.Failed : FloatingHeartBeatResult.Success;
                                floatingHeartBeatThread.Start();
                            }
                        }
                    }
                }

                if (IsDeactivated())
                    LicenseStatus |= LicenseStatus.Deactivated;

                // Only licenses with the ServiceNotification bit trigger CheckServiceNotification;
                // nothing here changes the status for it.
                if ((Features & LicenseFlags.ServiceNotification) != 0)
                {
                    CheckServiceNotification();
                }

                // machine code qualifier
                if ((Features & LicenseFlags.MachineCode) != 0)
                {
                    if (!IsMachineCodeValid())
                        LicenseStatus |= LicenseStatus.MachineCodeInvalid;
                }

                // end date qualifier
                if ((Features & LicenseFlags.EndDate) != 0)
                {
                    if (DateTime.Now > ExpiresOn)
                        LicenseStatus |= LicenseStatus.Expired;
                }

                // evaluation usage data is stored in there
                try
                {
                    // A RecordUse failure is recorded but does not abort evaluation, and the usage
                    // checks below still read UsageInfo.
                    if ((Features & LicenseFlags.EvaluationData) != 0)
                        UsageInfo.RecordUse();
                }
                catch (Exception x)
                {
                    ErrorsByStatus[LicenseStatus.EvaluationDataLoadSaveFailed] = x;
                    LicenseStatus |= LicenseStatus.EvaluationDataLoadSaveFailed;
                }

                // tamper evaluation qualifier
                if ((Features & LicenseFlags.TamperCheck) != 0)
                {
                    if (UsageInfo.IsTampered)
                        LicenseStatus |= LicenseStatus.EvaluationlTampered;
                }

                // usage days qualifier
                if ((Features & LicenseFlags.UsageDays) != 0)
                {
                    // The comparison is strict: with MajorLimit 30, day 30 still passes and day 31
                    // sets UsageDaysExceeded.
                    if (UsageInfo.DaysSinceFirstUse > MajorLimit)
                        LicenseStatus |= LicenseStatus.UsageDaysExceeded;
                }

                // unique usage days qualifier
                if ((Features & LicenseFlags.UniqueUsageDays) != 0)
                {
                    // The unique-day count is compared with MaxBuildNumber and executions with
                    // MaxRevisionNumber, using the same strict greater-than.
                    if (UsageInfo.UsageDays > MaxBuildNumber)
                        LicenseStatus |= LicenseStatus.UniqueUsageDaysExceeded;
                }

                // executions qualifier
                if ((Features & LicenseFlags.Executions) != 0)
                {
                    if (UsageInfo.Executions > MaxRevisionNumber)
                        LicenseStatus |= LicenseStatus.ExecutionsExceeded;
                }

                // run time qualifier
                if ((Features & LicenseFlags.DeviceLimit) != 0)
                {
                    try
                    {
                        // Minutes are converted to milliseconds in long before the uint cast, so 5
                        // gives 300000. The timer calls OnRunTimeLimitReached. If it cannot be
                        // created, the counter is stopped and RunTimeExceeded is set.
                        verifyRequest = new RepeatingTimer((uint)((long)DeviceLimit * 1000 * 60), 0, new EventHandler(OnRunTimeLimitReached));
                    }
                    catch (Exception x)
                    {
                        StopRunTimeCounter();
                        ErrorsByStatus[LicenseStatus.RunTimeExceeded] = x;
                        LicenseStatus |= LicenseStatus.RunTimeExceeded;
                    }
                }

                // cumulative run time qualifier
                if ((Features & LicenseFlags.MaxUsers) != 0)
                {
                    try
                    {
                        // The remaining time is MaxUsers minus CumulativeRunTime. Zero or less
                        // flags the license immediately; otherwise a repeating timer fires
                        // OnCumulativeTimerTick every FormatVersion minutes.
                        if (MaxUsers - FileTimeMeasure.CumulativeRunTime <= 0)
                            LicenseStatus |= LicenseStatus.CumulativeRunTimeExceeded;
                        else
                            verifyResponse = new RepeatingTimer((uint)(FormatVersion * 1000 * 60), (uint)(FormatVersion * 1000 * 60), new EventHandler(OnCumulativeTimerTick));
                    }
                    catch (Exception x)
                    {
                        StopCumulativeCounter();
                        ErrorsByStatus[LicenseStatus.CumulativeRunTimeExceeded] = x;
                        LicenseStatus |= LicenseStatus.CumulativeRunTimeExceeded;
                    }
                }

                // domain qualifier
                if ((Features & LicenseFlags.Domain) != 0 && !IsDomainAllowed())
                {
                    LicenseStatus |= LicenseStatus.DomainInvalid;
                }

                // date rollback qualifier
                if ((Features & LicenseFlags.DateRollback) != 0)
                {
                    // Allows four hours of slack. Issued at 12:00, a clock reading 09:00 passes
                    // because 08:00 is not later than 09:00, while 07:00 is flagged.
                    if (IssuedOn.AddHours(-4).ToFileTime() > DateTime.Now.ToFileTime())
                        LicenseStatus |= LicenseStatus.DateRollbackDetected;
                }

                // local time and time zone qualifier
                if ((Features & LicenseFlags.LocalTime) != 0)
                {
                    if (!IsLocalTimeValid())
                        LicenseStatus |= LicenseStatus.LocalTimeInvalid;
                }

                // remote session qualifier
                if ((ProfileOptions & EnvironmentFlags.DetectRemoteSessions) != 0)
                {
                    if (IsRemoteSessionActive())
                        LicenseStatus |= LicenseStatus.RemoteSessionDetected;
                }

                // Skipped whenever an exception above reached the outer catch.
                ValidationHistory.Update();
            }
            catch (Exception x)
            {
                ErrorsByStatus[LicenseStatus.GenericFailure] = x;
                LicenseStatus = LicenseStatus.GenericFailure;
            }

            return LicenseStatus;
        }
        #endregion

        #region Remote Session Detection

        /// <summary>
        /// Any exception from the probe counts as an active remote session.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsRemoteSessionActive()
        {
            try
            {
                return ProbeRemoteSession();
            }
            catch
            {
                return true;
            }
        }

        private bool ProbeRemoteSession()
        {
            return false;
        }
        #endregion

        #region Browser Document Domain Checker

        /// <summary>
        /// Any exception from matching counts as the domain not being allowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDomainAllowed()
        {
            try
            {
                return MatchesAllowedDomain();
            }
            catch
            {
                return false;
            }
        }

        private bool MatchesAllowedDomain()
        {
            try
            {
                // The page URI comes from the browser's HtmlPage. Each '#'-separated entry of
                // AllowedDomainsText, plus a suffix from resources, goes through
                // Base64Codec.EscapeDomain and is used as a regex pattern. The first match returns
                // true, and a failure is stored under DomainInvalid.
                string browserUri = HtmlPage.Document.DocumentUri.AbsoluteUri;
                string[] products = AllowedDomainsText.Split(new char[] { '#' });
                foreach (string s in products)
                {
                    string pattern = Base64Codec.EscapeDomain(s + EmbeddedResourceReader.ReadString(290));
                    Regex regex = new Regex(pattern);
                    if (regex.IsMatch(browserUri))
                        return true;
                }
            }
            catch (Exception x)
            {
                ErrorsByStatus[LicenseStatus.DomainInvalid] = x;
                return false;
            }
            return false;
        }

        /// <summary>
        /// The name is uppercased before the suffix comparison, so an assembly is excluded when its
        /// uppercase full name ends with any listed string.
        /// </summary>
        private bool IsExcludedAssembly(string name)
        {
            name = name.ToUpper();
            string[] knownExceptions = new string[]
            {
                EmbeddedResourceReader.ReadString(2900),
                EmbeddedResourceReader.ReadString(2933),
                EmbeddedResourceReader.ReadString(2966),
                EmbeddedResourceReader.ReadString(2999),
                EmbeddedResourceReader.ReadString(3032),
                EmbeddedResourceReader.ReadString(3065),
                EmbeddedResourceReader.ReadString(3098),
                EmbeddedResourceReader.ReadString(3131),
                EmbeddedResourceReader.ReadString(3164),
                EmbeddedResourceReader.ReadString(3197),
            };
            foreach (string ex in knownExceptions)
            {
                if (name.EndsWith(ex))
                    return true;
            }
            return false;
        }
        #endregion

        #region host checker
        /// <summary>
        /// Runs only while LicenseAssembly is null, so the first assembly found is kept for later
        /// calls. Frames are walked from the innermost outward. The first frame whose declaring
        /// type's assembly is not excluded wins. Errors are swallowed, which leaves the field null.
        /// </summary>
        private void FindHostAssembly()
        {
            try
            {
                if (LicenseAssembly == null)
                {
                    StackTrace st = new StackTrace(false);
                    int n = 0;
                    while (n < st.FrameCount)
                    {
                        StackFrame sf = st.GetFrame(n);
                        MethodBase mi = sf.GetMethod();
                        if (mi != null)
                        {
                            Type ti = mi.DeclaringType;
                            if (ti != null)
                            {
                                Assembly assembly = ti.Assembly;
                                if (!IsExcludedAssembly(assembly.GetName().FullName))
                                {
                                    LicenseAssembly = assembly;
                                    break;
                                }
                            }
                        }
                        n++;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A null LicenseAssembly after the search throws. That exception, like any from the name
        /// comparison, is stored under HostAssemblyDifferent, and the method returns false.
        /// </summary>
        internal virtual bool IsHostAssemblyValid()
        {
            try
            {
                FindHostAssembly();
                if (LicenseAssembly == null)
                    throw new Exception(EmbeddedResourceReader.ReadString(3230));

                AssemblyName an = LicenseAssembly.GetName();
                return MatchesAssemblyName(an);
            }
            catch (Exception e)
            {
                ErrorsByStatus[LicenseStatus.HostAssemblyDifferent] = e;
            }
            return false;
        }

        /// <summary>
        /// Each AssemblyFlags bit enables one comparison against the stored AssemblyName, and the
        /// first mismatch returns false. With no bits set, any assembly matches.
        /// </summary>
        internal bool MatchesAssemblyName(AssemblyName an)
        {
            if ((AssemblyFlags & AssemblyInfoFlags.CheckAssemblyName) != 0)
            {
                if (an.Name != AssemblyName.Name)
                    return false;
            }

            if ((AssemblyFlags & AssemblyInfoFlags.CheckAssemblyVersionMajor) != 0)
            {
                if (an.Version.Major != AssemblyName.Version.Major)
                    return false;
            }

            if ((AssemblyFlags & AssemblyInfoFlags.CheckAssemblyVersionMinor) != 0)
            {
                if (an.Version.Minor != AssemblyName.Version.Minor)
                    return false;
            }

            if ((AssemblyFlags & AssemblyInfoFlags.CheckAssemblyVersionBuild) != 0)
            {
                if (an.Version.Build != AssemblyName.Version.Build)
                    return false;
            }

            if ((AssemblyFlags & AssemblyInfoFlags.CheckAssemblyVersionRevision) != 0)
            {
                if (an.Version.Revision != AssemblyName.Version.Revision)
                    return false;
            }

            if ((AssemblyFlags & AssemblyInfoFlags.CheckPublicKeyToken) != 0)
            {
                // Only the first 8 bytes from offset 0 of each public key token are compared.
                if (!Base64Codec.BytesEqual(an.GetPublicKeyToken(), 0, AssemblyName.GetPublicKeyToken(), 0, 8))
                    return false;
            }

            return true;
        }
        #endregion
    }
}
