/*
 * Validates a license: it checks the signature first, then runs a chain of checks, each switched
 * on by a flag, that OR LicenseStatus bits into StatusValue instead of stopping, so one result can
 * carry several failures. GetLocalMachineCode supplies the machine identity, either from a
 * registered handler or built from the machine name, an optional process id and an optional hash.
 * Some checks start work that outlives the call: lease and floating heart-beat threads, plus
 * timers whose callbacks OnRunTimeTimerElapsed and OnCumulativeTimerElapsed add bits to
 * StatusValue later. Exceptions from single checks are stored in Errors under the bit they set,
 * while an exception that escapes the chain replaces the whole status with GenericFailure.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Licensing;

namespace LogicNP.CryptoLicensing
{
    public partial class CryptoLicense
    {
        /// <summary>
        /// Returns the handler's bytes whenever the handler sets providedLocalMachineCode, even if
        /// those bytes are null; otherwise builds the code from the machine name.
        /// </summary>
        public virtual byte[] GetLocalMachineCode()
        {
            // Raising the handler without setting providedLocalMachineCode falls through to the
            // computed code, so a handler can inspect without overriding.
            if (this.getLocalMachineCodeHandler != null)
            {
                GetLocalMachineCodeEventArgs e = new GetLocalMachineCodeEventArgs();
                getLocalMachineCodeHandler(this, e);

                if (e.providedLocalMachineCode == true)
                {
                    return e.localMachineCode;
                }
            }

            // If reading the machine name throws, mid stays empty, so the code holds only the
            // process id digits or, without them, zero bytes.
            string mid = string.Empty;

            try
            {
                mid = Environment.MachineName;
            }
            catch
            {
            }

            // The two parts are joined with no separator: machine name PC1 with process id 42 and
            // includeProcessIdInMachineCode set gives the UTF-8 bytes of "PC142".
            byte[] localMachineCode = Encoding.UTF8.GetBytes(mid + (this.includeProcessIdInMachineCode ? this.processId.ToString() : ""));

            // With useHashedMachineCode set, the raw bytes are replaced by the output of
            // LicenseCrypto.ComputeHash, so the result no longer contains the readable name.
            if (this.useHashedMachineCode)
            {
                localMachineCode = LicenseCrypto.ComputeHash(localMachineCode, 32771u);
            }

            return localMachineCode;
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string GetLocalMachineCodeAsString()
        {
            string machineKey = string.Empty;
            byte[] localMachineCode = this.GetLocalMachineCode();

            if (LicenseUtilities.IsNullOrEmpty(localMachineCode) == true)
            {
                return machineKey;
            }

            machineKey = Convert.ToBase64String(localMachineCode);
            return machineKey;
        }

        /// <summary>
        /// Returns true here; a derived type can override it to return false and stop
        /// ValidateLicense from starting the floating heart-beat thread.
        /// </summary>
        internal virtual bool IsFloatingActivationAllowed()
        {
            return true;
        }

        /// <summary>
        /// Returns true here; a derived type can override it to return false and skip both places
        /// where ValidateLicense starts a lease heart-beat thread.
        /// </summary>
        internal virtual bool IsLeaseActivationAllowed()
        {
            return true;
        }

        /// <summary>
        /// Only an invalid signature returns early. Every later check runs even after earlier
        /// failures and ORs in its own bit, so callers must test individual bits rather than
        /// compare the result to one value.
        /// </summary>
        internal LicenseStatus ValidateLicense()
        {
            try
            {
                // Resetting to Valid first drops bits left from an earlier call; bits set later by
                // the timer callbacks still arrive after this method returns.
                this.StatusValue = LicenseStatus.Valid;

                // 1. Check if signature is valid
                if (this.IsSignatureValid() == false)
                {
                    // Returning here skips activation, evaluation recording and
                    // ExecutionData.RecordRun, so the result is Valid plus SignatureInvalid only.
                    this.StatusValue |= LicenseStatus.SignatureInvalid;
                    return this.StatusValue;
                }

                // 2. Check trial
                if ((this.ExtendedFeatureFlags & ExtendedLicenseFlags.GeneratedByTrial) != 0)
                {
                    // Throwing, instead of setting a bit, sends control to the outer catch, which
                    // overwrites StatusValue with GenericFailure; a code generated at noon on day
                    // 0 fails from just after noon on day 30.
                    if (DateTime.Now > this.GeneratedTime.AddDays(30d))
                    {
                        throw new Exception("License codes generated with the trial version of CryptoLicensing fail validation after 30 days.");
                    }
                }

                // 3. Check activation
                bool bl = true;
                // bl stays true, and ActivateOnline runs, unless a current lease allows the online
                // call to be skipped.
                if ((this.LicenseFeatureFlags & LicenseFlags.ActivationNeeded) != 0)
                {
                    // When keepActivated is false and a lease is present but CheckLeaseExpires
                    // returns false, a heart-beat thread keeps that lease alive and ActivateOnline
                    // is not called.
                    if (this.keepActivated == false && this.IsLeaseActivationAllowed() == true)
                    {
                        // Check if need to send lease heart-beat
                        if (this.HasLeaseExpires == true)
                        {
                            if (this.CheckLeaseExpires() == false)
                            {
                                // The stop event is created before the thread starts so it exists
                                // when LeaseHeartBeatLoop runs; IsBackground keeps the thread from
                                // holding the process open at exit.
                                this.stopManualResetEvent = new ManualResetEvent(false);
                                this.heartBeatThread = new Thread(this.LeaseHeartBeatLoop);
                                this.heartBeatThread.IsBackground = true;
                                this.heartBeatThread.Start();
                                bl = false;
                            }
                        }
                    }

                    if (bl)
                    {
                        // Validate activation code
                        this.ActivateOnline();

                        // ActivateOnline reports failure through the ActivationFailed bit, not an
                        // exception, so the lease heart-beat here starts only after a successful
                        // activation.
                        if ((this.StatusValue & LicenseStatus.ActivationFailed) == 0)
                        {
                            if (this.IsLeaseActivationAllowed() == true)
                            {
                                if (this.HasLeaseExpires == true && this.CheckLeaseExpires() == false)
                                {
                                    this.stopManualResetEvent = new ManualResetEvent(false);
                                    this.heartBeatThread = new Thread(this.LeaseHeartBeatLoop);
                                    this.heartBeatThread.IsBackground = true;
                                    this.heartBeatThread.Start();
                                }
                            }
                        }

                        // Send floating lease heart-beat
                        if (this.heartBeatThread == null)
                        {
                            // Starts only when no lease heart-beat thread exists, and it starts
                            // even after a failed activation; the initial floatingHeartBeatStatus
                            // records which case applied: ActivationLimitReached if
                            // ActivationFailed is set, otherwise AlreadyActive.
                            if (this.IsFloatingActivationAllowed() == true && this.ActivationsAreFloating && this.floatingHeartBeatInterval > 0)
                            {
                                this.floatingStopManualResetEvent = new ManualResetEvent(false);
                                this.heartBeatThread2 = new Thread(this.FloatingLeaseHeartBeatLoop);
                                this.heartBeatThread2.IsBackground = true;
                                this.floatingHeartBeatStatus = ((this.StatusValue & LicenseStatus.ActivationFailed) != 0) ? FloatingHeartBeatResult.ActivationLimitReached : FloatingHeartBeatResult.AlreadyActive;
                                this.heartBeatThread2.Start();
                            }
                        }
                    }
                }

                // 4. Check deactivation
                if (this.CheckDeactivated() == true)
                {
                    // Deactivation only adds a bit; the checks below still run.
                    this.StatusValue |= LicenseStatus.Deactivated;
                }

                // 5. Notify that the license was validated
                if ((this.LicenseFeatureFlags & LicenseFlags.ServiceNotification) != 0)
                {
                    // Runs whenever the flag is set, whatever failures have been recorded so far.
                    this.NotifyServiceValidated();
                }

                // 6. Check machine code
                if ((this.LicenseFeatureFlags & LicenseFlags.MachineCodeNeeded) != 0 && this.IsMachineCodeValid() == false)
                {
                    // IsMachineCodeValid is consulted only when the license asks for a machine
                    // code.
                    this.StatusValue |= LicenseStatus.MachineCodeInvalid;
                }

                // 7. Check expiration
                if ((this.LicenseFeatureFlags & LicenseFlags.ExpirationNeeded) != 0)
                {
                    // The comparison uses local time, so any moment after ExpiresAt sets Expired.
                    if (DateTime.Now > this.ExpiresAt)
                    {
                        this.StatusValue |= LicenseStatus.Expired;
                    }
                }

                // 8. Check usage mode
                if ((this.LicenseFeatureFlags & LicenseFlags.VerifyUsageMode) != 0)
                {
                    // Each usage mode needs its own Allow flag, so a license with VerifyUsageMode
                    // but neither Allow flag fails at both design time and run time.
                    if (LicenseManager.UsageMode == LicenseUsageMode.Designtime && (this.LicenseFeatureFlags & LicenseFlags.AllowDesignTime) == 0)
                    {
                        this.StatusValue |= LicenseStatus.UsageModeInvalid;
                    }

                    if (LicenseManager.UsageMode == LicenseUsageMode.Runtime && (this.LicenseFeatureFlags & LicenseFlags.AllowRunTime) == 0)
                    {
                        this.StatusValue |= LicenseStatus.UsageModeInvalid;
                    }
                }

                // Only RecordRun failures are caught here, so an evaluation load or save problem
                // sets its own bit instead of collapsing everything into GenericFailure.
                try
                {
                    // 9. Start collecting evaluation data
                    if ((this.LicenseFeatureFlags & LicenseFlags.EvaluationNeeded) != 0)
                    {
                        // RecordRun is called before the usage-day, unique-day and execution
                        // checks below read EvaluationData.
                        this.EvaluationData.RecordRun();
                    }
                }
                catch (Exception e)
                {
                    this.Errors[LicenseStatus.EvaluationDataLoadSaveFailed] = e;
                    this.StatusValue |= LicenseStatus.EvaluationDataLoadSaveFailed;
                }

                // 10. Checks if the evaluation data has been tampered with
                if ((this.LicenseFeatureFlags & LicenseFlags.EvaluationTamperCheck) != 0)
                {
                    if (this.EvaluationData.WasTampered)
                    {
                        this.StatusValue |= LicenseStatus.EvaluationlTampered;
                    }
                }

                // 11. Check usage days
                if ((this.LicenseFeatureFlags & LicenseFlags.UsageDaysCheck) != 0)
                {
                    // The test is strictly greater than: with allowedUsageDays 30, a count of 30
                    // passes and 31 fails.
                    if (this.EvaluationData.UsageDays > this.allowedUsageDays)
                    {
                        this.StatusValue |= LicenseStatus.UsageDaysExceeded;
                    }
                }

                // 12. Check unique usage days
                if ((this.LicenseFeatureFlags & LicenseFlags.UniqueUsageDaysCheck) != 0)
                {
                    // Same strict comparison as usage days, applied to the count of distinct days.
                    if (this.EvaluationData.UniqueUsageDays > this.allowedUniqueUsageDays)
                    {
                        this.StatusValue |= LicenseStatus.UniqueUsageDaysExceeded;
                    }
                }

                // 13. Check executions
                if ((this.LicenseFeatureFlags & LicenseFlags.RunsCheck) != 0)
                {
                    // Strictly greater again: allowedExecutions 10 accepts a tenth execution and
                    // rejects the eleventh.
                    if (this.EvaluationData.Executions > this.allowedExecutions)
                    {
                        this.StatusValue |= LicenseStatus.ExecutionsExceeded;
                    }
                }

                // 14. Check number of instances across processes
                if ((this.LicenseFeatureFlags & LicenseFlags.InstanceCheck) != 0)
                {
                    try
                    {
                        // The name is "Global\\" followed by the license code, so every process
                        // that validates the same code opens an object with the same name.
                        this.licenseFile = new LicenseFile(this.instanceLockOwned, this.instanceLockOwned, "Global\\" + this.LicenseCodeValue);

                        // A zero timeout tests without blocking; false means the object is already
                        // held elsewhere, so the handle is closed and InstancesExceeded is set.
                        if (this.licenseFile.WaitOne(0, true) == false)
                        {
                            this.CloseLicenseFile(false);
                            this.StatusValue |= LicenseStatus.InstancesExceeded;
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure while creating or waiting counts as too many instances,
                        // after whatever was opened has been closed.
                        this.CloseLicenseFile(false);
                        this.Errors[LicenseStatus.InstancesExceeded] = e;
                        this.StatusValue |= LicenseStatus.InstancesExceeded;
                    }
                }

                // 15. Start run-time checks for executions that run around a while, such as programs with UI.
                if ((this.LicenseFeatureFlags & LicenseFlags.RunTimeCheck) != 0)
                {
                    try
                    {
                        // Minutes become milliseconds in long arithmetic before the uint cast: 90
                        // minutes gives 5,400,000 ms; OnRunTimeTimerElapsed sets RunTimeExceeded
                        // when the lease elapses.
                        this.runTimeTimer = new FloatingHeartbeatLease((uint)((long)this.allowedOneRunTimeoutMins * 1000 * 60), 0, new EventHandler(this.OnRunTimeTimerElapsed));
                    }
                    catch (Exception e)
                    {
                        this.StopRunTimeTimer();
                        this.Errors[LicenseStatus.RunTimeExceeded] = e;
                        this.StatusValue |= LicenseStatus.RunTimeExceeded;
                    }
                }

                // 16. Collect runtime if specified
                if ((this.LicenseFeatureFlags & LicenseFlags.CumulativeRunTimeCheck) != 0)
                {
                    try
                    {
                        // Remaining minutes are the allowance minus the recorded total: 600
                        // allowed with 600 recorded leaves 0, so no timer starts and the bit is
                        // set at once.
                        if (this.allowedCumulativeRunTimeMins - this.EvaluationData.CumulativeRunTime <= 0)
                        {
                            this.StatusValue |= LicenseStatus.CumulativeRunTimeExceeded;
                        }
                        else
                        {
                            int initialInterval = this.cumulativeRunTimeIntervalMins;
                            // The first and the repeat arguments are both
                            // cumulativeRunTimeIntervalMins in milliseconds, 300,000 for a
                            // 5-minute interval, and each OnCumulativeTimerElapsed tick adds that
                            // same interval to the stored total.
                            this.floatingHeartbeatLease = new FloatingHeartbeatLease((uint)(initialInterval * 1000 * 60), (uint)(this.cumulativeRunTimeIntervalMins * 1000 * 60),
                                new EventHandler(this.OnCumulativeTimerElapsed));
                        }
                    }
                    catch (Exception e)
                    {
                        this.ReleaseFloatingHeartbeatLease();
                        this.Errors[LicenseStatus.CumulativeRunTimeExceeded] = e;
                        this.StatusValue |= LicenseStatus.CumulativeRunTimeExceeded;
                    }
                }

                // 17. Check if host assembly has been replaced or tampered with
                if ((this.LicenseFeatureFlags & LicenseFlags.HostAssemblyCheck) != 0)
                {
                    // IsHostAssemblyValid may first detect the host assembly from the call stack;
                    // any error it hits is recorded under HostAssemblyDifferent.
                    if (!this.IsHostAssemblyValid())
                    {
                        this.StatusValue |= LicenseStatus.HostAssemblyDifferent;
                    }
                }

                // 18. Check host assembly strong-name
                if ((this.LicenseFeatureFlags & LicenseFlags.HostAssemblyStrongNameCheck) != 0)
                {
                    // Requires the host assembly to carry a public key and pass strong-name
                    // verification.
                    if (!this.IsStrongNameValid())
                    {
                        this.StatusValue |= LicenseStatus.StrongNameVerificationFailed;
                    }
                }

                // 19. Check internal assembly check
                if ((this.LicenseFeatureFlags & LicenseFlags.InternalAssemblyCheck) != 0)
                {
                    // Checks this library's own name, public key token and signature.
                    if (!this.IsModuleIntact())
                    {
                        this.StatusValue |= LicenseStatus.CryptoLicensingModuleTampered;
                    }
                }

                // 20. Check if debugger is attached
                if ((this.LicenseFeatureFlags & LicenseFlags.CheckDebugger) != 0)
                {
                    try
                    {
                        // An exception while checking counts as a detected debugger, and the
                        // exception is kept in Errors.
                        if (DebuggerCheck.IsDebuggerAttached())
                        {
                            this.StatusValue |= LicenseStatus.DebuggerDetected;
                        }
                    }
                    catch (Exception e)
                    {
                        this.Errors[LicenseStatus.DebuggerDetected] = e;
                        this.StatusValue |= LicenseStatus.DebuggerDetected;
                    }
                }

                // 21. Check domain

                if ((this.LicenseFeatureFlags & LicenseFlags.DomainCheck) != 0)
                {
                    // IsDomainValid returns false outside a web request, so this flag makes
                    // non-web hosts fail.
                    if (!this.IsDomainValid())
                    {
                        this.StatusValue |= LicenseStatus.DomainInvalid;
                    }
                }

                // 22. Check time rollback
                if ((this.LicenseFeatureFlags & LicenseFlags.TimeRollbackCheck) != 0)
                {
                    // Rollback is flagged only when the clock is more than four hours behind
                    // GeneratedTime: for a code generated at 12:00, 08:30 passes and 07:59 fails;
                    // ToFileTime puts both sides in UTC.
                    if (this.GeneratedTime.AddHours(-4d).ToFileTime() > DateTime.Now.ToFileTime())
                    {
                        this.StatusValue |= LicenseStatus.DateRollbackDetected;
                    }
                }

                // 23. Check local time
                if ((this.LicenseFeatureFlags & LicenseFlags.LocalTimeCheck) != 0)
                {
                    // IsLocalTimeValid decides whether the current local time is acceptable; a
                    // false result only adds LocalTimeInvalid.
                    if (!this.IsLocalTimeValid())
                    {
                        this.StatusValue |= LicenseStatus.LocalTimeInvalid;
                    }
                }

                // 24. Check remote desktop

                if ((this.ExtendedFeatureFlags & ExtendedLicenseFlags.RemoteSessionCheck) != 0)
                {
                    // This flag sits in the extended flags, unlike most checks above, and
                    // IsRemoteSession treats any failure as a remote session.
                    if (this.IsRemoteSession())
                    {
                        this.StatusValue |= LicenseStatus.RemoteSessionDetected;
                    }
                }

                // Reached only when the signature was valid and no step threw into the outer
                // catch.
                this.ExecutionData.RecordRun();
            }
            catch (Exception e)
            {
                // The status is assigned, not ORed, so bits gathered before the exception are
                // discarded.
                this.Errors[LicenseStatus.GenericFailure] = e;
                this.StatusValue = LicenseStatus.GenericFailure;
            }

            return this.StatusValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsRemoteSession()
        {
            try
            {
                return this.CheckRemoteSessionMetric();
            }
            catch
            {
            }

            return true;
        }

        private bool CheckRemoteSessionMetric()
        {
            try
            {
                // A set low bit in the returned metric means remote; if the native call throws,
                // the exception is stored and true is returned.
                return (NativeMethods.GetSystemMetrics(4096) & 1) != 0;
            }
            catch (Exception e)
            {
                this.Errors[LicenseStatus.RemoteSessionDetected] = e;
                return true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDomainValid()
        {
            try
            {
                return this.IsRequestUrlAllowed();
            }
            catch
            {
            }

            return false;
        }

        private bool IsRequestUrlAllowed()
        {
            try
            {
                // System.Web is reached through reflection, so no compile-time reference is
                // needed; outside a request HttpContext.Current is null, the next line throws, and
                // the catch returns false with the error stored.
                var httpContext = Assembly.LoadWithPartialName("System.Web").GetType("System.Web.HttpContext").GetProperty("Current", BindingFlags.Public | BindingFlags.Static).GetValue(null, null);
                var request = httpContext.GetType().GetProperty("Request", BindingFlags.Public | BindingFlags.Instance).GetValue(httpContext, null);
                var url = request.GetType().GetProperty("Url", BindingFlags.Public | BindingFlags.Instance).GetValue(request, null).ToString();

                // SiteDomains holds entries separated by '#'; each entry gets a trailing '*'
                // before WildcardToRegex converts it, and Regex.IsMatch succeeds on a match
                // anywhere in the URL unless the pattern is anchored.
                string[] allowedSiteDomains = this.SiteDomains.Split(new char[] { '#' });

                foreach (string allowedSiteDomain in allowedSiteDomains)
                {
                    Regex regex = new Regex(LicenseUtilities.WildcardToRegex(allowedSiteDomain + "*"));

                    if (regex.IsMatch(url))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                this.Errors[LicenseStatus.DomainInvalid] = e;
                return false;
            }

            return false;
        }

        /// <summary>
        /// Upper-cases the assembly's full name and tests whether it ends with one of the listed
        /// tokens; for a signed assembly the full name ends with its public key token, which makes
        /// the test case-insensitive.
        /// </summary>
        private bool IsKnownAssemblyToken(string assemblyFullName)
        {
            assemblyFullName = assemblyFullName.ToUpper();

            string[] knownTokens = new string[]
            {
                "4A3C0A4C668B48B4", "31BF3856AD364E35", "6D5C3888EF60E27D", "71E9BCE111E9429C", "89845DCD8080CC91",
                "B03F5F7F11D50A3A", "B77A5C561934E089", "1C9E259686F921E0", "7CEC85D7BEA7798E", "969DB8053D3322AC"
            };

            foreach (string knownToken in knownTokens)
            {
                if (assemblyFullName.EndsWith(knownToken))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs only while hostAssembly is null. It walks the stack from the innermost frame and
        /// takes the first assembly whose name does not end in a listed token, skipping frames with
        /// no method or declaring type; an exception leaves hostAssembly null.
        /// </summary>
        private void DetectHostAssembly()
        {
            try
            {
                if (this.hostAssembly == null)
                {
                    StackTrace stackTrace = new StackTrace(false);

                    for (int i = 0; i < stackTrace.FrameCount; i++)
                    {
                        MethodBase method = stackTrace.GetFrame(i).GetMethod();
                        if (method == null)
                        {
                            continue;
                        }

                        Type declaringType = method.DeclaringType;
                        if (declaringType == null)
                        {
                            continue;
                        }

                        Assembly assembly = declaringType.Assembly;
                        if (!this.IsKnownAssemblyToken(assembly.GetName().FullName))
                        {
                            this.hostAssembly = assembly;
                            return;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns false when no host assembly is found or it does not match hostAssemblyName, and
        /// keeps the reason in Errors.
        /// </summary>
        internal virtual bool IsHostAssemblyValid()
        {
            try
            {
                this.DetectHostAssembly();

                if (this.hostAssembly == null)
                {
                    throw new Exception("Host assembly not specified. Use the CryptoLicense.HostAssembly property to specify this.");
                }

                AssemblyName hostName = this.hostAssembly.GetName();
                return this.MatchAssemblyName(hostName);
            }
            catch (Exception e)
            {
                this.Errors[LicenseStatus.HostAssemblyDifferent] = e;
            }

            return false;
        }

        /// <summary>
        /// Compares only the parts chosen in hostAssemblyMatchFlags against hostAssemblyName and
        /// returns true when no flag is set; Name plus MajorVersion accepts version 2.5 against an
        /// expected 2.0 of the same name.
        /// </summary>
        internal bool MatchAssemblyName(AssemblyName assemblyName)
        {
            if ((this.hostAssemblyMatchFlags & AssemblyMatchFlags.Name) != 0)
            {
                if (assemblyName.Name != this.hostAssemblyName.Name)
                {
                    return false;
                }
            }

            if ((this.hostAssemblyMatchFlags & AssemblyMatchFlags.MajorVersion) != 0)
            {
                if (assemblyName.Version.Major != this.hostAssemblyName.Version.Major)
                {
                    return false;
                }
            }

            if ((this.hostAssemblyMatchFlags & AssemblyMatchFlags.MinorVersion) != 0)
            {
                if (assemblyName.Version.Minor != this.hostAssemblyName.Version.Minor)
                {
                    return false;
                }
            }

            if ((this.hostAssemblyMatchFlags & AssemblyMatchFlags.BuildNumber) != 0)
            {
                if (assemblyName.Version.Build != this.hostAssemblyName.Version.Build)
                {
                    return false;
                }
            }

            if ((this.hostAssemblyMatchFlags & AssemblyMatchFlags.Revision) != 0)
            {
                if (assemblyName.Version.Revision != this.hostAssemblyName.Version.Revision)
                {
                    return false;
                }
            }

            if ((this.hostAssemblyMatchFlags & AssemblyMatchFlags.PublicKeyToken) != 0)
            {
                // Compares the first 8 bytes of the two tokens.
                if (!LicenseUtilities.ArraysMatchAt(assemblyName.GetPublicKeyToken(), 0, this.hostAssemblyName.GetPublicKeyToken(), 0, 8))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Shares DetectHostAssembly with IsHostAssemblyValid, so whichever runs first fixes
        /// hostAssembly for both.
        /// </summary>
        internal virtual bool IsStrongNameValid()
        {
            try
            {
                this.DetectHostAssembly();

                if (this.hostAssembly == null)
                {
                    throw new Exception("Host assembly not specified. Use the CryptoLicense.HostAssembly property to specify the host assembly.");
                }

                // A missing or empty public key means the assembly is unsigned; throwing records
                // that reason under StrongNameVerificationFailed and returns false.
                if (LicenseUtilities.IsNullOrEmpty(this.hostAssembly.GetName().GetPublicKey()))
                {
                    throw new Exception("Assembly is not strong-named.");
                }

                return VerifyStrongNameSignature(this.hostAssembly.Location);
            }
            catch (Exception e)
            {
                this.Errors[LicenseStatus.StrongNameVerificationFailed] = e;
            }

            return false;
        }

        /// <summary>
        /// Mono is recognised by whether the Mono.Runtime type can be found.
        /// </summary>
        private static bool IsRunningOnMono()
        {
            return Type.GetType("Mono.Runtime") != null;
        }

        internal static bool VerifyStrongNameSignature(string assemblyLoc)
        {
            //
            // Check the code signature of a given assembly to make sure it has not been tampered
            // with
            //

            try
            {
                // An empty location, as reported by assemblies loaded from memory, is accepted
                // without any check.
                if (assemblyLoc == null || assemblyLoc.Length == 0)
                {
                    return true;
                }

                // On runtime major version 4 or later, and not on Mono, StrongNameVerifier
                // decides; every other case uses the native call below.
                if (Environment.Version.Major >= 4)
                {
                    if (!CryptoLicense.IsRunningOnMono())
                    {
                        return StrongNameVerifier.Verify(assemblyLoc);
                    }
                }

                bool strongSigned = false;
                // The native call must succeed and also set strongSigned; either one false means
                // failure.
                bool digitallySigned = NativeMethods.StrongNameSignatureVerificationEx(assemblyLoc, true, ref strongSigned);

                return digitallySigned && strongSigned;
            }
            catch (DllNotFoundException)
            {
            }

            // Reached only when the native library cannot be loaded, which counts as a valid
            // signature.
            return true;
        }

        /// <summary>
        /// Returns false on a missing or different public key token, a failed signature or any
        /// exception, and stores that exception in Errors.
        /// </summary>
        internal virtual bool IsModuleIntact()
        {
            try
            {
                Assembly executingAssembly = typeof(CryptoLicense).Assembly;

                AssemblyName executingAssemblyName = executingAssembly.GetName();

                // Under any other assembly name the check returns true without looking at the
                // token or the signature.
                if (executingAssemblyName.Name != "LogicNP.CryptoLicensing")
                {
                    return true;
                }

                // Check public key token
                byte[] publicKeyToken = executingAssemblyName.GetPublicKeyToken();
                if (LicenseUtilities.IsNullOrEmpty(publicKeyToken))
                {
                    return false;
                }

                // The token must equal expectedPublicKeyToken over its whole length.
                if (!LicenseUtilities.ArraysMatchAt(publicKeyToken, 0, this.expectedPublicKeyToken, 0, this.expectedPublicKeyToken.Length))
                {
                    return false;
                }

                return VerifyStrongNameSignature(executingAssembly.Location);
            }
            catch (Exception e)
            {
                Errors[LicenseStatus.CryptoLicensingModuleTampered] = e;
            }

            return false;
        }

        internal void OnRunTimeTimerElapsed(object sender, EventArgs e)
        {
            this.StopRunTimeTimer();
            this.StatusValue |= LicenseStatus.RunTimeExceeded;

            if (RunTimeExceeded != null)
            {
                RunTimeExceeded(this, EventArgs.Empty);
            }
        }

        internal void OnCumulativeTimerElapsed(object sender, EventArgs e)
        {
            TrialTracker ed = this.EvaluationData;

            ed.CumulativeRunTime = ed.CumulativeRunTime + this.cumulativeRunTimeIntervalMins;

            if (this.EvaluationData.CumulativeRunTime >= this.allowedCumulativeRunTimeMins)
            {
                this.ReleaseFloatingHeartbeatLease();
                this.StatusValue |= LicenseStatus.CumulativeRunTimeExceeded;

                if (CumulativeRunTimeExceededHandler != null)
                {
                    CumulativeRunTimeExceededHandler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Raised when the run-time limit has exceeded.
        /// </summary>
        public event EventHandler RunTimeExceeded;

        /// <summary>
        /// Does nothing when no timer exists; if Stop throws, the exception is swallowed and
        /// runTimeTimer keeps its value.
        /// </summary>
        private void StopRunTimeTimer()
        {
            try
            {
                if (this.runTimeTimer != null)
                {
                    this.runTimeTimer.Stop();
                    this.runTimeTimer = null;
                }
            }
            catch
            {
            }
        }
    }
}
