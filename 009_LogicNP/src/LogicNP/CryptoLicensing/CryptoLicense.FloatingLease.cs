/*
 * Adds floating-lease handling to the license: it compares a stored license-server machine code
 * with the local one, stores the lease expiry and server code with flag bits recording whether
 * each is set, and runs a loop that waits for the lease to lapse. The loop reads LeaseExpires,
 * waits on stopEvent in slices of at most one minute, and once the lease has passed it stops the
 * watch, resets status and raises the license-changed notification. Setters throw
 * InvalidOperationException unless isConfigurable is true, and getters call checkLoaded first.
 */
using System;
using System.Threading;
using LogicNP.CryptoLicensing;
using App.Resources;

namespace LogicNP.CryptoLicensing
{
    public partial class CryptoLicense
    {
        /// <summary>
        /// Any exception returns false instead of propagating. That includes a null
        /// serverMachineCode failing on Length.
        /// </summary>
        public virtual bool IsLicenseServerMachineCodeValid()
        {
            try
            {
                byte [] m = GetLocalMachineCode();
                // A length mismatch fails here, so the byte loop below never indexes past the end
                // of m.
                if (this.serverMachineCode.Length != m.Length)
                    return false;

                for (int i = 0; i < this.serverMachineCode.Length; i++)
                {
                    if (m[i] != this.serverMachineCode[i])
                        return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public event EventHandler LeaseExpired
        {
            // Adds the handler without a lock. It combines against a snapshot and publishes only
            // if the field still holds that snapshot. If another thread changed it meanwhile,
            // CompareExchange returns the newer value and the loop retries with it.
            add
            {
                EventHandler current = leaseExpiredHandler;
                EventHandler original;
                do
                {
                    original = current;
                    EventHandler combined = (EventHandler) Delegate.Combine( original, value );
                    current = Interlocked.CompareExchange( ref leaseExpiredHandler, combined, original );
                }
                while (current != original);
            }
            remove
            {
                EventHandler current = leaseExpiredHandler;
                EventHandler original;
                do
                {
                    // Same retry pattern as add. Removing a handler that is not in the list leaves
                    // the list unchanged.
                    original = current;
                    EventHandler remaining = (EventHandler) Delegate.Remove( original, value );
                    current = Interlocked.CompareExchange( ref leaseExpiredHandler, remaining, original );
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Loops until the lease expires or stopEvent is signalled. An exception in one pass is
        /// swallowed and the loop starts over.
        /// </summary>
        private void MonitorLease()
        {
            while (true)
            {
                try
                {
                    int moreMS = 1000;

                    // only monitor up to 1 minutes at a time
                    moreMS *= 60;

                    // On expiry, the watch is stopped and state is reset before listeners are
                    // notified, so they see the reset state.
                    if (this.IsLeaseExpired() == true)
                    {
                        StopWatch(false);
                        this.ResetStatus();

                        OnLicenseChanged();

                        break;
                    }
                    else
                    {			
                        // Example: with 20 seconds left, s is about 20000 ms, which is below
                        // 60000. The wait is cut to 20000, so the next pass lands on the expiry.
                        TimeSpan s = this.leaseExpiry - DateTime.Now;

                        // check to make sure not less than who we need to only wait
                        if (s.TotalMilliseconds < moreMS)
                            moreMS = (int) s.TotalMilliseconds;

                        // True means stopEvent was signalled, which ends monitoring without
                        // changing license state. False means the timeout passed, and the loop
                        // checks again.
                        if (stopEvent.WaitOne( moreMS, false) == true)
                        {
                            break;
                        }
                    }

                }
                catch (Exception) { }
            }
        }

        public DateTime LeaseExpires
        {
            get	
            {				
                checkLoaded();        
                return leaseExpiry; 
            }
            set	
            {
                if (isConfigurable == false)
                    throw new InvalidOperationException( StringTable.ReadString( 913 ) );

                leaseExpiry = value; 

                // DateTime.MaxValue stands for no expiry, so it clears the flag instead of setting
                // it.
                if (leaseExpiry < DateTime.MaxValue)
                    remoteSessionFlags |= LicenseStateFlags.HasLeaseExpires;
                else
                    remoteSessionFlags &= ~LicenseStateFlags.HasLeaseExpires;
            }
        }

        public bool HasLeaseExpires
        {
            get	
            {		
                bool r = checkLoaded();        

                return (remoteSessionFlags & LicenseStateFlags.HasLeaseExpires) != 0; 
            }
        }

        internal bool IsLeaseExpired()
        {
            // Goes through the getter, so checkLoaded runs, and compares against local time.
            return this.LeaseExpires < DateTime.Now;
        }

        public byte [] LicenseServerMachineCode
        {
            get
            {
                bool r = checkLoaded();        
                return serverMachineCode;
            }
            set
            {
                if (isConfigurable == false)
                    throw new InvalidOperationException( StringTable.ReadString( 913) );

                // A null or empty array clears both the code and its flag.
                if (value == null || value.Length == 0)
                {
                    serverMachineCode = null;

                    remoteSessionFlags &= ~LicenseStateFlags.HasLicenseServerMachineCode;
                }
                else
                {
                    serverMachineCode = value;

                    remoteSessionFlags |= LicenseStateFlags.HasLicenseServerMachineCode;
                }
            }
        }

        public string LicenseServerMachineCodeAsString
        {
            get
            {
                bool r = checkLoaded();        

                // Returns an empty string when the flag is unset, rather than encoding a missing
                // code.
                if (HasLicenseServerMachineCode == true)
                    return Convert.ToBase64String( serverMachineCode );

                return String.Empty;
            }
            set
            {
                if (isConfigurable == false)
                    throw new InvalidOperationException( StringTable.ReadString( 913 ) );

                // Unlike the byte-array setter, a null or empty string is ignored and leaves any
                // existing code in place. Text that is not valid Base64 makes FromBase64String
                // throw FormatException.
                if (value == null || value.Length == 0)
                    return;

                byte [] m = Convert.FromBase64String( value );

                this.LicenseServerMachineCode = m;
            }
        }

        public bool HasLicenseServerMachineCode
        {
            get
            {
                bool r = checkLoaded();        
                return (remoteSessionFlags & LicenseStateFlags.HasLicenseServerMachineCode) != 0;
            }
        }
    }

    /// <summary>
    /// Carries the outcome of a floating heartbeat check. Its constructor is internal, so only this
    /// assembly creates instances and fills the fields.
    /// </summary>
    public class FloatingHeartBeatEventArgs : System.EventArgs
    {
        internal Exception exception;
        internal FloatingHeartBeatResult result;
        internal DateTime checkedAt;
        internal DateTime nextCheckAt;

        internal FloatingHeartBeatEventArgs(){}

        public FloatingHeartBeatResult Result
        {
            get { return result; }
        }

        public Exception Exception
        {
            get { return exception; }
        }
    }
}
