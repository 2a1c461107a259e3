/*
 * Adds lease, floating heartbeat, remote-session and license-server machine code handling to
 * CryptoLicense, along with the event argument types for its events. Property getters call
 * CheckSignature before reading. Setters require IsConfigured and keep a flag in Features or
 * ProfileOptions matched to the stored value. Two background loops share signal fields with their
 * stop methods. The heartbeat loop waits a jittered interval, checks the remote license and raises
 * FloatingHeartBeat, while the lease monitor wakes at most once a minute until lastHeartBeat
 * passes, then resets status and raises LeaseExpired; setting a loop's signal makes its wait
 * return true and ends it.
 */
using System;
using System.Text;
using ConfigStore;

namespace LogicNP.CryptoLicensing
{
    public partial class CryptoLicense
    {
        #region Lease Support

        /// <summary>
        /// Removes the custom info value with the given key and saves the change.
        /// </summary>
        /// <param name="key"></param>
        public void RemoveCustomInfo(string key)
        {
            // Null is rejected before the collection is touched, and Save persists the removal in
            // the same call.
            if (key == null)
                throw new ArgumentNullException("key");

            CustomInfo.CustomInfo.Remove(key);
            CustomInfo.Save();
        }

        /// <summary>
        /// Removes all custom info values and saves the change.
        /// </summary>
        public void ResetCustomInfo()
        {
            // Save follows Clear so the emptied collection is persisted in the same call.
            CustomInfo.CustomInfo.Clear();
            CustomInfo.Save();
        }
        #endregion


        /// <summary>
        /// The FloatingHeartBeat event is fired whenever the floating heart beat is checked.
        /// </summary>
        public event FloatingHeartBeatHandler FloatingHeartBeat
        {
            // Lock-free subscribe: the code combines the handler with the current delegate, then
            // CompareExchange stores the result only if no other thread changed the field
            // meanwhile. Otherwise it retries with the value that thread left.
            add
            {
                FloatingHeartBeatHandler ehTmp = floatingHeartBeat;
                FloatingHeartBeatHandler ehComparand;
                do
                {
                    ehComparand = ehTmp;
                    FloatingHeartBeatHandler ehValue = (FloatingHeartBeatHandler)Delegate.Combine(ehComparand, value);
                    ehTmp = System.Threading.Interlocked.CompareExchange<FloatingHeartBeatHandler>(ref floatingHeartBeat, ehValue, ehComparand);
                } while (ehTmp != ehComparand);
            }
            // Same retry loop using Delegate.Remove; removing a handler that was never added
            // leaves the invocation list as it was.
            remove
            {
                FloatingHeartBeatHandler ehTmp = floatingHeartBeat;
                FloatingHeartBeatHandler ehComparand;
                do
                {
                    ehComparand = ehTmp;
                    FloatingHeartBeatHandler ehValue = (FloatingHeartBeatHandler)Delegate.Remove(ehComparand, value);
                    ehTmp = System.Threading.Interlocked.CompareExchange<FloatingHeartBeatHandler>(ref floatingHeartBeat, ehValue, ehComparand);
                } while (ehTmp != ehComparand);
            }
        }

        /// <summary>
        /// Called from RunFloatingHeartBeat, so subscribers run on the heartbeat thread rather than
        /// on the caller of the license API. With no subscribers nothing happens.
        /// </summary>
        internal void OnFloatingHeartBeat(FloatingHeartBeatEventArgs e)
        {
            if (floatingHeartBeat != null)
            {
                floatingHeartBeat(this, e);
            }
        }

        /// <summary>
        /// Gets or sets the interval between floating heart beats, in minutes.  The maximum is 35,790; zero clears the interval.
        /// </summary>
        public int FloatingHeartBeatInterval
        {
            get
            {
                bool b = CheckSignature();
                return HeartBeatMinutes;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));

                // 35,790 is the largest minute count whose milliseconds fit in an int. For
                // example, 35,790 × 60,000 = 2,147,400,000, which is below Int32.MaxValue of
                // 2,147,483,647, and RunFloatingHeartBeat relies on this when it multiplies.
                if (value > 35790)
                    throw new ArgumentOutOfRangeException("FloatingHeartBeatInterval", EmbeddedResourceReader.ReadString(6259));

                HeartBeatMinutes = value;
                // The Features flag mirrors the value: 0 clears it so HasFloatingHeartBeatInterval
                // reports false, and any other accepted value sets it.
                if (HeartBeatMinutes == 0)
                    Features &= ~LicenseFlags.FloatingHeartBeatInterval;
                else
                    Features |= LicenseFlags.FloatingHeartBeatInterval;
            }
        }

        /// <summary>
        /// Gets whether or not a floating heart beat interval is configured.
        /// </summary>
        public bool HasFloatingHeartBeatInterval
        {
            get
            {
                bool b = CheckSignature();
                return ((Features & LicenseFlags.FloatingHeartBeatInterval) != 0);
            }
        }

        void StopFloatingHeartBeat()
        {
            // Null means no heartbeat loop is running, so repeated calls do nothing.
            if (floatingHeartBeatStop != null)
            {
                // The signal must be set before Join. The loop only exits when its WaitOne sees
                // the signal, so joining first would block indefinitely.
                floatingHeartBeatStop.Set();
                floatingHeartBeatThread.Join();
                floatingHeartBeatStop = null;
                floatingHeartBeatThread = null;
            }
        }

        /// <summary>
        /// Body of the heartbeat thread. It loops until floatingHeartBeatStop is set and raises
        /// FloatingHeartBeat only when the result changes or a check fails.
        /// </summary>
        void RunFloatingHeartBeat()
        {
            // One args instance is reused for every iteration, so handlers see its fields updated
            // in place.
            FloatingHeartBeatEventArgs e = new FloatingHeartBeatEventArgs();

            // For example, 5 minutes gives 300,000 ms, which makes milliseconds10Percent 30,000.
            int milliseconds = HeartBeatMinutes * 1000 * 60;
            Random random = new Random(DateTime.Now.Millisecond);
            int milliseconds10Percent = milliseconds / 10;

            e.StartedAt = DateTime.Now;
            e.CompletedAt = DateTime.Now;
            // Seeded from heartBeatResult, so the first event fires only if the first outcome
            // differs from that stored result or is a failure.
            FloatingHeartBeatResult previousHeartBeatEventResult = heartBeatResult;
            while (true)
            {
                try
                {
                    // Random.Next excludes its upper bound, so with 5 minutes the wait falls
                    // between 270,000 and 299,999 ms, making each check up to 10 percent early.
                    int waitAmount = milliseconds + random.Next(-milliseconds10Percent, 0);
                    if (floatingHeartBeatStop.WaitOne(waitAmount))
                        break;

                    // A false result becomes an exception so that success and failure share the
                    // reporting code below.
                    if (!CheckRemoteLicense())
                        throw new Exception(EmbeddedResourceReader.ReadString(6378));

                    e.FailureValue = null;
                    e.ResultValue = FloatingHeartBeatResult.Succeeded;
                    e.CompletedAt = DateTime.Now;
                }
                catch (Exception exception)
                {
                    // Any exception is recorded here, including the one thrown above. StartedAt
                    // marks when the failure happened, while CompletedAt keeps the time of the
                    // last success.
                    e.FailureValue = exception;
                    e.ResultValue = FloatingHeartBeatResult.Failed;
                    e.StartedAt = DateTime.Now;
                }

                // Exceptions from handlers are swallowed so a throwing subscriber cannot end the
                // loop.
                try
                {
                    // A run of successes is reported once, when the result changes, while every
                    // failure is reported.
                    if (previousHeartBeatEventResult != e.ResultValue || e.ResultValue == FloatingHeartBeatResult.Failed)
                    {
                        previousHeartBeatEventResult = e.ResultValue;
                        OnFloatingHeartBeat(e);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to allow the license file to be used in a remote session
        /// </summary>
        public bool DisallowInRemoteSession
        {
            get
            {
                bool b = CheckSignature();
                return ((ProfileOptions & EnvironmentFlags.RemoteSessionNotAllowed) != 0);
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                // Only the RemoteSessionNotAllowed bit changes; other ProfileOptions bits are
                // kept.
                if (value)
                    ProfileOptions |= EnvironmentFlags.RemoteSessionNotAllowed;
                else
                    ProfileOptions &= ~EnvironmentFlags.RemoteSessionNotAllowed;
            }
        }

        /// <summary>
        /// checkPriorExpirationFirst chooses whether to wait for the monitor thread.
        /// RunLeaseMonitor passes false because a thread joining itself would never return.
        /// </summary>
        void StopLeaseMonitor(bool checkPriorExpirationFirst)
        {
            if (disposeSignal != null)
            {
                disposeSignal.Set();
                if (checkPriorExpirationFirst)
                    disposeThread.Join();
                // The handle is closed and both fields are nulled, so later calls see null and do
                // nothing.
                disposeSignal.Close();
                disposeSignal = null;
                disposeThread = null;
            }
        }

        /// <summary>
        /// Raised on the lease monitor thread after the monitor has stopped itself and reset
        /// status.
        /// </summary>
        internal void OnLeaseExpired()
        {
            if (leaseExpiredHandler != null)
            {
                leaseExpiredHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Renews the lease on a floating license and returns the resulting status.
        /// </summary>
        public LicenseStatus RenewLease()
        {
            // The flag is true only while ResetStatus runs and is cleared in finally, even if
            // ResetStatus throws.
            isHeartBeatRunning = true;
            try
            {
                ResetStatus();
                return Status;
            }
            finally
            {
                isHeartBeatRunning = false;
            }
        }

        /// <summary>
        /// Surrenders the lease on a floating license.  Returns false if surrendering failed.
        /// </summary>
        public bool SurrenderLease()
        {
            // Dispose runs with isSurrenderingLease true. If Dispose throws, the exception is
            // stored under NotValidated in ErrorsByStatus and the method returns false instead of
            // rethrowing.
            isSurrenderingLease = true;
            try
            {
                Dispose();
                return true;
            }
            catch (Exception exception)
            {
                ErrorsByStatus[LicenseStatus.NotValidated] = exception;
            }
            finally
            {
                isSurrenderingLease = false;
            }
            return false;
        }

        /// <summary>
        /// The LeaseExpired event is fired when the lease on a floating license expires.
        /// </summary>
        public event EventHandler LeaseExpired
        {
            // Same compare-and-swap retry as FloatingHeartBeat, applied to leaseExpiredHandler.
            add
            {
                EventHandler ehTmp = leaseExpiredHandler;
                EventHandler ehComparand;
                do
                {
                    ehComparand = ehTmp;
                    EventHandler ehValue = (EventHandler)Delegate.Combine(ehComparand, value);
                    ehTmp = System.Threading.Interlocked.CompareExchange<EventHandler>(ref leaseExpiredHandler, ehValue, ehComparand);
                } while (ehTmp != ehComparand);
            }
            remove
            {
                EventHandler ehTmp = leaseExpiredHandler;
                EventHandler ehComparand;
                do
                {
                    ehComparand = ehTmp;
                    EventHandler ehValue = (EventHandler)Delegate.Remove(ehComparand, value);
                    ehTmp = System.Threading.Interlocked.CompareExchange<EventHandler>(ref leaseExpiredHandler, ehValue, ehComparand);
                } while (ehTmp != ehComparand);
            }
        }

        /// <summary>
        /// Body of the lease monitor thread. It checks for expiry, then sleeps for one minute or
        /// until lastHeartBeat, whichever is sooner.
        /// </summary>
        void RunLeaseMonitor()
        {
            while (true)
            {
                // Exceptions are swallowed and the loop retries, so only expiry or the dispose
                // signal ends it.
                try
                {
                    int milliseconds = 1000 * 60;
                    if (IsLeaseExpired())
                    {
                        // Passing false skips Join, since this code runs on the thread being
                        // stopped. The break follows at once, so the now-null disposeSignal is
                        // never used here.
                        StopLeaseMonitor(false);
                        ResetStatus();
                        OnLeaseExpired();
                        break;
                    }
                    else
                    {
                        // Example: with the lease ending in 20 seconds, the wait drops from 60,000
                        // to 20,000 ms, so expiry is noticed right after it happens.
                        TimeSpan tsWaitTime = lastHeartBeat - DateTime.Now;
                        if (tsWaitTime.TotalMilliseconds < milliseconds)
                            milliseconds = (int)tsWaitTime.TotalMilliseconds;
                    }

                    // A signal from StopLeaseMonitor ends the loop, while a timeout loops back to
                    // check expiry again.
                    if (disposeSignal.WaitOne(milliseconds))
                        break;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Gets the date and time the lease on a floating license expires.
        /// </summary>
        public DateTime LeaseExpires
        {
            get
            {
                bool b = CheckSignature();
                return lastHeartBeat;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                lastHeartBeat = value;
                // DateTime.MaxValue stands for no expiration and clears the LeaseExpires flag; any
                // earlier date sets it.
                if (lastHeartBeat < DateTime.MaxValue)
                    ProfileOptions |= EnvironmentFlags.LeaseExpires;
                else
                    ProfileOptions &= ~EnvironmentFlags.LeaseExpires;
            }
        }

        /// <summary>
        /// Gets whether or not a lease expiration is configured.
        /// </summary>
        public bool HasLeaseExpires
        {
            get
            {
                bool b = CheckSignature();
                return ((ProfileOptions & EnvironmentFlags.LeaseExpires) != 0);
            }
        }


        internal bool IsRenewLease
        {
            get
            {
                bool b = CheckSignature();
                return ((ProfileOptions & EnvironmentFlags.RenewLease) != 0);
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                if (value)
                    ProfileOptions |= EnvironmentFlags.RenewLease;
                else
                    ProfileOptions &= ~EnvironmentFlags.RenewLease;
            }
        }

        internal bool IsLeaseExpired()
        {
            // Uses local DateTime.Now, the same clock the monitor uses to compute its wait.
            return (LeaseExpires < DateTime.Now);
        }

        public byte[] LicenseServerMachineCode
        {
            get
            {
                bool b = CheckSignature();
                return Hash;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                // Null and an empty array both clear the stored code and the
                // HasLicenseServerMachineCode flag.
                if (value == null || value.Length == 0)
                {
                    Hash = null;
                    ProfileOptions &= ~EnvironmentFlags.HasLicenseServerMachineCode;
                }
                else
                {
                    Hash = value;
                    ProfileOptions |= EnvironmentFlags.HasLicenseServerMachineCode;
                }
            }
        }

        public string LicenseServerMachineCodeAsString
        {
            get
            {
                bool b = CheckSignature();
                // Returns Hash as Base64 only when the flag is set, and String.Empty otherwise.
                if (HasLicenseServerMachineCode)
                    return Convert.ToBase64String(Hash);

                return String.Empty;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                // Unlike the byte[] setter, null or empty text leaves the current code untouched.
                // Text that is not valid Base64 makes Convert.FromBase64String throw
                // FormatException before anything is stored.
                if (value == null || value.Length == 0)
                    return;
                byte[] bytes = Convert.FromBase64String(value);
                LicenseServerMachineCode = bytes;
            }
        }

        public bool HasLicenseServerMachineCode
        {
            get
            {
                bool b = CheckSignature();
                return ((ProfileOptions & EnvironmentFlags.HasLicenseServerMachineCode) != 0);
            }
        }

        /// <summary>
        /// Virtual, so a subclass can replace the check. It compares Hash with GetLocalMachineCode
        /// byte by byte, and any exception, including one from a null Hash, gives false.
        /// </summary>
        public virtual bool IsLicenseServerMachineCodeValid()
        {
            try
            {
                byte[] localMachineCode = GetLocalMachineCode();

                // Differing lengths end the check early; for example, a 16-byte stored code never
                // matches a 20-byte local one.
                if (Hash.Length != localMachineCode.Length)
                    return false;

                for (int i = 0; i < Hash.Length; i++)
                {
                    if (localMachineCode[i] != Hash[i])
                        return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public string GetAllStatusExceptionsAsString()
        {
            StringBuilder sb = new StringBuilder();
            // Walks the 27 single-bit values 0x01, 0x02 and so on up to 0x04000000, doubling each
            // time.
            for (int iBit = 0x01; iBit <= 0x04000000; iBit = iBit * 2)
            {
                // Example: a Status with bits 0x01 and 0x04 yields two lines joined by CRLF. Each
                // line is the name, a colon, then the stored exception's message, or n/a when
                // there is none. A Status of 0 yields an empty string.
                if ((iBit & (int)Status) != 0)
                {
                    if (sb.Length > 0)
                        sb.Append("\r\n");
                    sb.Append(((LicenseStatus)iBit).ToString());
                    sb.Append(": ");
                    Exception ex = GetStatusException((LicenseStatus)iBit);
                    if (ex != null && !String.IsNullOrEmpty(ex.Message))
                        sb.Append(ex.Message);
                    else
                        sb.Append("n/a");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Field-only holder types with no behaviour of their own.
        /// </summary>
        private class CodeDetailHolder
        {
            internal string Code;
            internal string Detail;
        }

        private class ActivationData2
        {
            internal string Name;
            internal string[] Keys;
            internal string[] Values;
        }

        private class MessageHolder
        {
            internal string Text;
        }

        private class LookupState
        {
            internal string Text;
            internal string Detail;
        }

        private class ValueHolder
        {
            internal string Detail;
        }

        private class ResultHolder
        {
            internal string Detail;
        }
    }


    /// <summary>
    /// Carries the local and license machine codes. The constructor sets only these, so IsValid and
    /// Handled stay false until a handler sets them.
    /// </summary>
    public class IsMachineCodeValidEventArgs : EventArgs
    {
        internal bool ValidFlag;
        internal byte[] LocalCodeData;
        internal byte[] LicenseCodeData;
        internal bool HandledFlag;

        internal IsMachineCodeValidEventArgs(byte[] localMachineCode, byte[] licenseMachineCode)
        {
            this.LocalCodeData = localMachineCode;
            this.LicenseCodeData = licenseMachineCode;
        }

        public bool IsValid
        {
            get { return ValidFlag; }
            set { ValidFlag = value; }
        }
        public byte[] LocalMachineCode
        {
            get { return LocalCodeData; }
        }

        public byte[] LicenseMachineCode
        {
            get { return LicenseCodeData; }
        }

        public bool Handled
        {
            get { return HandledFlag; }
            set { HandledFlag = value; }
        }
    }

    /// <summary>
    /// Data is writable so a handler can replace the payload, and Handled starts false.
    /// </summary>
    public class LoadSaveEvaluationInfoEventArgs : EventArgs
    {
        internal byte[] PayloadData;
        internal bool HandledFlag;

        internal LoadSaveEvaluationInfoEventArgs(byte[] data)
        {
            this.PayloadData = data;
        }

        public byte[] Data
        {
            get { return PayloadData; }
            set { PayloadData = value; }
        }

        public bool Handled
        {
            get { return HandledFlag; }
            set { HandledFlag = value; }
        }
    }

    /// <summary>
    /// Same shape as LoadSaveEvaluationInfoEventArgs: a replaceable Data payload plus a Handled
    /// flag that starts false.
    /// </summary>
    public class LoadSaveCustomInfoEventArgs : EventArgs
    {
        internal byte[] PayloadData;
        internal bool HandledFlag;

        internal LoadSaveCustomInfoEventArgs(byte[] data)
        {
            this.PayloadData = data;
        }

        public byte[] Data
        {
            get { return PayloadData; }
            set { PayloadData = value; }
        }

        public bool Handled
        {
            get { return HandledFlag; }
            set { HandledFlag = value; }
        }
    }

    /// <summary>
    /// The public constructor leaves MachineCode null and Handled false until a handler sets them.
    /// </summary>
    public class GetLocalMachineCodeEventArgs : EventArgs
    {
        internal byte[] MachineCodeData;
        internal bool HandledFlag;

        public GetLocalMachineCodeEventArgs()
        {
        }

        public byte[] MachineCode
        {
            get { return MachineCodeData; }
            set { MachineCodeData = value; }
        }

        public bool Handled
        {
            get { return HandledFlag; }
            set { HandledFlag = value; }
        }
    }

    /// <summary>
    /// Only a getter is public, so a handler can configure the supplied request but cannot swap it
    /// for another.
    /// </summary>
    public class InitWebRequestEventArgs : EventArgs
    {
        internal System.Net.HttpWebRequest HttpRequest;

        internal InitWebRequestEventArgs(System.Net.HttpWebRequest request)
        {
            this.HttpRequest = request;
        }

        /// <summary>
        /// Gets the HttpWebRequest object.
        /// </summary>
        public System.Net.HttpWebRequest Request
        {
            get { return HttpRequest; }
        }
    }

    /// <summary>
    /// StartedAt and CompletedAt are internal with no public accessor. Subscribers see only Result
    /// and Exception, which RunFloatingHeartBeat updates on one shared instance.
    /// </summary>
    public class FloatingHeartBeatEventArgs : EventArgs
    {
        internal Exception FailureValue;
        internal FloatingHeartBeatResult ResultValue;
        internal DateTime StartedAt;
        internal DateTime CompletedAt;

        internal FloatingHeartBeatEventArgs()
        {
        }

        public FloatingHeartBeatResult Result
        {
            get { return ResultValue; }
        }

        public Exception Exception
        {
            get { return FailureValue; }
        }
    }
}

namespace ConfigStore
{
    /// <summary>
    /// Carries only a message, and its constructor is internal, so instances are created only
    /// within this assembly.
    /// </summary>
    internal class CryptoException : Exception
    {
        internal CryptoException(string message)
            : base(message)
        {
        }
    }
}
