/*
 * Extends CryptoLicense with two background loops and several license properties, and adds helper
 * types for the Windows CE platform. RunHeartBeat repeatedly waits a slightly randomized interval
 * on heartBeatStopEvent, calls SendHeartBeat, records the outcome in one reused
 * FloatingHeartBeatEventArgs and raises an event when the outcome changes. WatchLease wakes at
 * most once a minute until leaseExpiry passes; it then closes its own stop event, resets status
 * and raises LeaseExpired. The properties keep each stored value in step with a StatusFlags bit;
 * getters first call CheckLoaded, and setters throw unless IsInitialized. TimerQueueTimer wraps
 * the native timer-queue API declared in NativeMethods.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using App.Support;

namespace LogicNP.CryptoLicensing
{
    #region CryptoLicense class

    public partial class CryptoLicense
    {
        /// <summary>
        /// Runs until heartBeatStopEvent is signaled. One args instance is reused every round, so a
        /// handler that keeps it will see later rounds' values.
        /// </summary>
        private void RunHeartBeat()
        {
            var floatingHeartBeatEventArgs = new FloatingHeartBeatEventArgs();
            // Converts minutes to milliseconds. For example, HeartBeatMinutes = 5 gives 300000.
            var num = HeartBeatMinutes * 1000;
            num *= 60;
            // Seeding from the current millisecond allows only 1000 distinct seeds (0 to 999).
            var random = new Random(DateTime.Now.Millisecond);
            // The jitter range is a tenth of the interval, for example 30000 ms for a 5-minute
            // heartbeat.
            var num2 = num / 10;
            floatingHeartBeatEventArgs.StartedAt = DateTime.Now;
            floatingHeartBeatEventArgs.CompletedAt = DateTime.Now;
            var floatingHeartBeatResult = FloatingHeartBeatResult.Succeeded;
            for (;;)
            {
                int num4;
                try
                {
                    // random.Next(-num2, 0) returns a value from -num2 up to -1. With a 5-minute
                    // heartbeat, each wait lies between 270000 and 299999 ms, so a heartbeat is
                    // never later than the full interval.
                    num4 = num + random.Next(-num2, 0);
                    // A true result means the stop event was signaled during the wait, so the loop
                    // exits without sending.
                    if (heartBeatStopEvent.WaitOne(num4, false))
                    {
                        break;
                    }

                    // A false return becomes an exception, so the catch block below handles both
                    // failure paths the same way.
                    if (!SendHeartBeat())
                    {
                        throw new Exception(StringTable.GetString(4018));
                    }

                    floatingHeartBeatEventArgs.HeartBeatException = null;
                    floatingHeartBeatEventArgs.ResultValue = FloatingHeartBeatResult.Succeeded;
                    floatingHeartBeatEventArgs.CompletedAt = DateTime.Now;
                }
                catch (Exception exception)
                {
                    // On failure StartedAt is stamped, while CompletedAt keeps the time of the
                    // last success.
                    floatingHeartBeatEventArgs.HeartBeatException = exception;
                    floatingHeartBeatEventArgs.ResultValue = FloatingHeartBeatResult.Failed;
                    floatingHeartBeatEventArgs.StartedAt = DateTime.Now;
                }

                try
                {
                    // The event is raised only when the result differs from the last one raised,
                    // or when it is the enum's zero value. A run of the same nonzero result is
                    // therefore reported just once.
                    if (floatingHeartBeatResult != floatingHeartBeatEventArgs.ResultValue ||
                        floatingHeartBeatEventArgs.ResultValue == 0)
                    {
                        floatingHeartBeatResult = floatingHeartBeatEventArgs.ResultValue;
                        // Exceptions thrown by handlers are swallowed so that a faulty subscriber
                        // cannot end the heartbeat loop.
                        RaiseFloatingHeartBeat(floatingHeartBeatEventArgs);
                    }
                }
                catch
                {
                }
            }
        }

        public bool DisallowInRemoteSession
        {
            get
            {
                CheckLoaded();
                return (StatusFlags & LicenseStatusFlags.DisallowInRemoteSession) != 0;
            }
            set
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException(StringTable.GetString(1560));
                }

                if (value)
                {
                    StatusFlags |= LicenseStatusFlags.DisallowInRemoteSession;
                    return;
                }

                StatusFlags &= ~LicenseStatusFlags.DisallowInRemoteSession;
            }
        }

        /// <summary>
        /// Signals the lease watcher to stop, then closes the event and clears both references.
        /// Passing true blocks on heartBeatThread2.Join, so a caller running on that thread must
        /// pass false. A second call does nothing because leaseStopEvent is then null.
        /// </summary>
        private void StopLeaseWatcher(bool waitForThread)
        {
            if (leaseStopEvent != null)
            {
                var flag = leaseStopEvent.Set();
                if (waitForThread)
                {
                    heartBeatThread2.Join();
                }

                leaseStopEvent.Close();
                leaseStopEvent = null;
                heartBeatThread2 = null;
            }
        }

        internal void OnLeaseExpired()
        {
            if (leaseExpired != null)
            {
                leaseExpired(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The accessors are synchronized so that concurrent subscribe and unsubscribe calls do not
        /// lose handlers.
        /// </summary>
        public event EventHandler LeaseExpired
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add => leaseExpired += value;
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove => leaseExpired -= value;
        }

        /// <summary>
        /// Exceptions inside an iteration are swallowed and the loop simply tries again.
        /// </summary>
        private void WatchLease()
        {
            for (;;)
            {
                try
                {
                    var num = 1000;
                    num *= 60;
                    if (IsLeaseExpired())
                    {
                        // Passing false avoids a join from inside the loop. After this call
                        // leaseStopEvent is null, so the loop must break rather than wait on it
                        // again.
                        StopLeaseWatcher(false);
                        ResetStatus();
                        OnLeaseExpired();
                        break;
                    }

                    var timeSpan = leaseExpiry - DateTime.Now;
                    // Shortens the wait so the loop wakes right at expiry. For example, a lease
                    // ending in 15 seconds gives a wait of 15000 ms instead of 60000.
                    if (timeSpan.TotalMilliseconds < num)
                    {
                        num = (int)timeSpan.TotalMilliseconds;
                    }

                    if (leaseStopEvent.WaitOne(num, false))
                    {
                        break;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// DateTime.MaxValue means no lease. Setting it clears HasLeaseExpires, and any earlier
        /// value sets the flag.
        /// </summary>
        public DateTime LeaseExpires
        {
            get
            {
                var flag = CheckLoaded();
                return leaseExpiry;
            }
            set
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException(StringTable.GetString(1560));
                }

                leaseExpiry = value;
                if (leaseExpiry < DateTime.MaxValue)
                {
                    StatusFlags |= LicenseStatusFlags.HasLeaseExpires;
                    return;
                }

                StatusFlags &= ~LicenseStatusFlags.HasLeaseExpires;
            }
        }

        public bool HasLeaseExpires
        {
            get
            {
                var flag = CheckLoaded();
                return (StatusFlags & LicenseStatusFlags.HasLeaseExpires) != 0;
            }
        }

        internal bool IsLeaseExpired()
        {
            // Goes through the LeaseExpires getter, so CheckLoaded runs on every check.
            return LeaseExpires < DateTime.Now;
        }

        public byte[] LicenseServerMachineCode
        {
            get
            {
                var flag = CheckLoaded();
                return LicenseServerMachineCodeBytes;
            }
            set
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException(StringTable.GetString(1560));
                }

                // A null or empty array clears both the stored bytes and the
                // HasLicenseServerMachineCode flag.
                if (value == null || value.Length == 0)
                {
                    LicenseServerMachineCodeBytes = null;
                    StatusFlags &= ~LicenseStatusFlags.HasLicenseServerMachineCode;
                    return;
                }

                LicenseServerMachineCodeBytes = value;
                StatusFlags |= LicenseStatusFlags.HasLicenseServerMachineCode;
            }
        }

        /// <summary>
        /// Base64 view of LicenseServerMachineCode. The getter returns an empty string when the
        /// flag is clear.
        /// </summary>
        public string LicenseServerMachineCodeAsString
        {
            get
            {
                var flag = CheckLoaded();
                if (HasLicenseServerMachineCode)
                {
                    return Convert.ToBase64String(LicenseServerMachineCodeBytes);
                }

                return string.Empty;
            }
            set
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException(StringTable.GetString(1560));
                }

                // Unlike the byte-array setter, a null or empty string leaves the current code
                // unchanged instead of clearing it.
                if (value == null || value.Length == 0)
                {
                    return;
                }

                // Convert.FromBase64String throws FormatException on text that is not valid
                // Base64.
                var array = Convert.FromBase64String(value);
                LicenseServerMachineCode = array;
            }
        }

        public bool HasLicenseServerMachineCode
        {
            get
            {
                var flag = CheckLoaded();
                return (StatusFlags & LicenseStatusFlags.HasLicenseServerMachineCode) != 0;
            }
        }

        /// <summary>
        /// Compares the stored code with GetLocalMachineCode byte by byte. It returns false on any
        /// length or byte mismatch, and on any exception, such as when no code is stored.
        /// </summary>
        public virtual bool IsLicenseServerMachineCodeValid()
        {
            try
            {
                var localMachineCode = GetLocalMachineCode();
                if (LicenseServerMachineCodeBytes.Length != localMachineCode.Length)
                {
                    return false;
                }

                for (var i = 0; i < LicenseServerMachineCodeBytes.Length; i++)
                {
                    if (localMachineCode[i] != LicenseServerMachineCodeBytes[i])
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    #endregion

    #region FloatingHeartBeatEventArgs class

    /// <summary>
    ///  Arguments passed to FloatingHeartBeat events
    /// </summary>
    public class FloatingHeartBeatEventArgs : EventArgs
    {
        /// <summary>
        /// The internal fields are filled in by RunHeartBeat; only Result and Exception are exposed
        /// to subscribers.
        /// </summary>
        internal Exception HeartBeatException;

        internal FloatingHeartBeatResult ResultValue;

        internal DateTime StartedAt;

        internal DateTime CompletedAt;

        internal FloatingHeartBeatEventArgs()
        {
        }

        public FloatingHeartBeatResult Result => ResultValue;

        public Exception Exception => HeartBeatException;
    }

    #endregion

    #region CryptoLicenseControl class

    /// <summary>
    /// Hidden from editor IntelliSense. The control owns its own CryptoLicense instance, created
    /// when the control is constructed.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CryptoLicenseControl : Control
    {
        private CryptoLicense license = new CryptoLicense();

        public CryptoLicenseControl()
        {
        }

        public CryptoLicense CryptoLicense => license;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var solidBrush = new SolidBrush(ForeColor);
            // Draws one fixed table string at the top-left corner using the control's Font and
            // ForeColor.
            e.Graphics.DrawString(StringTable.GetString(4091), Font, solidBrush, 0f, 0f);
            solidBrush.Dispose();
        }
    }

    #endregion
}

namespace App.Support
{
    #region TimerQueueTimer class

    internal class TimerQueueTimer : IDisposable
    {
        private IntPtr timerHandle = IntPtr.Zero;

        /// <summary>
        /// Keeping the delegate in a field keeps it referenced, so the garbage collector cannot
        /// collect it while native code may still call it.
        /// </summary>
        private TimerQueueCallback callback;

        private EventHandler elapsed;

        internal TimerQueueTimer(uint dueTime, uint period, EventHandler handler)
        {
            elapsed = handler;
            callback = OnTimer;
            // Registers the timer on the default queue. A failure surfaces as a plain Exception
            // with no message.
            if (!NativeMethods.CreateTimerQueueTimer(ref timerHandle,
                NativeMethods.DefaultTimerQueue, callback, IntPtr.Zero, dueTime, period,
                NativeMethods.ExecuteInTimerThread))
            {
                throw new Exception();
            }
        }

        private void OnTimer(IntPtr parameter, int timerFired)
        {
            if (elapsed != null)
            {
                elapsed(this, EventArgs.Empty);
            }
        }

        void IDisposable.Dispose()
        {
            Delete();
        }

        /// <summary>
        /// Setting the handle to zero makes repeated Delete or Dispose calls do nothing. A null
        /// completion event means the call does not wait for a running callback to finish.
        /// </summary>
        internal void Delete()
        {
            if (timerHandle != IntPtr.Zero)
            {
                var flag = NativeMethods.DeleteTimerQueueTimer(IntPtr.Zero, timerHandle,
                    IntPtr.Zero);
                timerHandle = IntPtr.Zero;
            }
        }
    }

    #endregion

    #region NativeMethods class

    internal class NativeMethods
    {
        /// <summary>
        /// Passed as the flags argument of CreateTimerQueueTimer, so callbacks run on the timer
        /// thread itself.
        /// </summary>
        internal const uint ExecuteInTimerThread = 32;

        internal const int AlgClassHash = 32768;

        internal const int AlgClassDataEncrypt = 24576;

        internal const int AlgTypeAny = 0;

        internal const int AlgTypeStream = 2048;

        internal const int AlgSidMd5 = 3;

        internal const int AlgSidSha1 = 4;
        internal const int AlgSidRc4 = 1;
        /// <summary>
        /// Each algorithm ID is class plus type plus sub-ID: 32768 + 0 + 3 = 32771 for MD5, and
        /// 32768 + 0 + 4 = 32772 for SHA-1.
        /// </summary>
        internal const int CalgMd5 = 32771;
        internal const int CalgSha1 = 32772;
        /// <summary>
        /// Encryption class plus stream type plus sub-ID: 24576 + 2048 + 1 = 26625.
        /// </summary>
        internal const int CalgRc4 = 26625;

        internal static IntPtr DefaultTimerQueue;

        [DllImport("coredll.dll", EntryPoint = "CreateTimerQueueTimer", CharSet = CharSet.Auto)]
        internal static extern bool CreateTimerQueueTimer(ref IntPtr p0, IntPtr p1, TimerQueueCallback p2,
            IntPtr p3, uint p4, uint p5, uint p6);

        [DllImport("coredll.dll", EntryPoint = "DeleteTimerQueueTimer", CharSet = CharSet.Auto)]
        internal static extern bool DeleteTimerQueueTimer(IntPtr p0, IntPtr p1, IntPtr p2);

        [DllImport("coredll.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "CreateSemaphore")]
        internal static extern IntPtr CreateSemaphore(IntPtr p0, int p1, int p2, string p3);

        [DllImport("coredll.dll", SetLastError = true, EntryPoint = "ReleaseSemaphore")]
        internal static extern bool ReleaseSemaphore(IntPtr p0, int p1, out int p2);

        [DllImport("mscoree.dll", CharSet = CharSet.Unicode, EntryPoint = "StrongNameSignatureVerificationEx")]
        internal static extern bool StrongNameSignatureVerificationEx(string p0, bool p1, ref bool p2);

        static NativeMethods()
        {
            // A zero queue handle selects the system's default timer queue.
            DefaultTimerQueue = (IntPtr)0;
        }
    }

    #endregion
}
