/*
 * Keeps per-license boolean options as bits in the shared features field, and stores and checks
 * the license signature payload. Every flag getter first calls ValidateOnce and then tests one
 * bit. Every setter first requires IsInitialized and otherwise throws. Setting true ORs the bit
 * in; setting false ANDs features with a mask that leaves out that property's own flag.
 * SetSignature keeps the SignatureInvalid2 bit in step with whether a payload is present. Dispose
 * tears down runtime resources only once the license has left the NotValidated status.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Security;
using App.Support;

namespace LogicNP.CryptoLicensing
{
    public partial class CryptoLicense {
        /// <summary>
        /// Getter calls ValidateOnce before reading the bit, so the value is read only after that
        /// call. Setter refuses to change anything before initialization.
        /// </summary>
        public bool ValidAtRunTime {
            get { this.ValidateOnce(); return (this.features & LicenseFlags.ValidAtRunTime) != 0; }
            set {
                // Same guard and same message id 1560 as every other setter here, so all writes
                // before initialization fail the same way.
                if(!this.IsInitialized) throw new System.InvalidOperationException(StringTable.GetString(1560));

                // False clears the bit by ANDing with a mask that names every flag except
                // ValidAtRunTime. Any bit not named in the mask is cleared as well, so a flag
                // added to LicenseFlags must also be added to each mask in this file or clearing
                // one property will drop it.
                if(value)
                    this.features |= LicenseFlags.ValidAtRunTime;
                else
                    this.features &= LicenseFlags.FlagA | LicenseFlags.FlagB | LicenseFlags.FlagC | LicenseFlags.FlagD |
                        LicenseFlags.FlagE | LicenseFlags.FlagF | LicenseFlags.FlagG | LicenseFlags.FlagH |
                        LicenseFlags.FlagI | LicenseFlags.FlagJ | LicenseFlags.FlagK | LicenseFlags.ActivationsAreFloating |
                        LicenseFlags.FlagL | LicenseFlags.FlagM | LicenseFlags.FlagN | LicenseFlags.FlagO |
                        LicenseFlags.NotifyServiceOnValidation | LicenseFlags.EnableTamperChecking |
                        LicenseFlags.FlagP | LicenseFlags.FlagQ | LicenseFlags.EnableAntiDebuggerProtection |
                        LicenseFlags.FlagR | LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS | LicenseFlags.FlagT |
                        LicenseFlags.FlagU | LicenseFlags.FlagV | LicenseFlags.FlagW | LicenseFlags.FlagX |
                        LicenseFlags.FlagY | LicenseFlags.FlagZ;
            }
        }

        /// <summary>
        /// Same bit pattern as ValidAtRunTime. Its clearing mask names ValidAtRunTime and leaves
        /// out ActivationsAreFloating.
        /// </summary>
        public bool ActivationsAreFloating {
            get { this.ValidateOnce(); return (this.features & LicenseFlags.ActivationsAreFloating) != 0; }
            set {
                if(!this.IsInitialized) throw new System.InvalidOperationException(StringTable.GetString(1560));

                if(value)
                    this.features |= LicenseFlags.ActivationsAreFloating;
                else
                    this.features &= LicenseFlags.FlagA | LicenseFlags.FlagB | LicenseFlags.ValidAtRunTime |
                        LicenseFlags.FlagC | LicenseFlags.FlagD | LicenseFlags.FlagE | LicenseFlags.FlagF |
                        LicenseFlags.FlagG | LicenseFlags.FlagH | LicenseFlags.FlagI | LicenseFlags.FlagJ |
                        LicenseFlags.FlagK | LicenseFlags.FlagL | LicenseFlags.FlagM | LicenseFlags.FlagN |
                        LicenseFlags.FlagO | LicenseFlags.NotifyServiceOnValidation | LicenseFlags.EnableTamperChecking |
                        LicenseFlags.FlagP | LicenseFlags.FlagQ | LicenseFlags.EnableAntiDebuggerProtection |
                        LicenseFlags.FlagR | LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS | LicenseFlags.FlagT |
                        LicenseFlags.FlagU | LicenseFlags.FlagV | LicenseFlags.FlagW | LicenseFlags.FlagX |
                        LicenseFlags.FlagY | LicenseFlags.FlagZ;
            }
        }
        
        /// <summary>
        /// Its clearing mask includes ActivationsAreFloating and EnableTamperChecking and leaves
        /// out only NotifyServiceOnValidation.
        /// </summary>
        public bool NotifyServiceOnValidation {
            get { this.ValidateOnce(); return (this.features & LicenseFlags.NotifyServiceOnValidation) != 0; }
            set {
                if(!this.IsInitialized) throw new System.InvalidOperationException(StringTable.GetString(1560));

                if(value)
                    this.features |= LicenseFlags.NotifyServiceOnValidation;
                else
                    this.features &= LicenseFlags.FlagA | LicenseFlags.FlagB | LicenseFlags.ValidAtRunTime |
                        LicenseFlags.FlagC | LicenseFlags.FlagD | LicenseFlags.FlagE | LicenseFlags.FlagF |
                        LicenseFlags.FlagG | LicenseFlags.FlagH | LicenseFlags.FlagI | LicenseFlags.FlagJ |
                        LicenseFlags.FlagK | LicenseFlags.ActivationsAreFloating | LicenseFlags.FlagL |
                        LicenseFlags.FlagM | LicenseFlags.FlagN | LicenseFlags.FlagO | LicenseFlags.EnableTamperChecking |
                        LicenseFlags.FlagP | LicenseFlags.FlagQ | LicenseFlags.EnableAntiDebuggerProtection |
                        LicenseFlags.FlagR | LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS | LicenseFlags.FlagT |
                        LicenseFlags.FlagU | LicenseFlags.FlagV | LicenseFlags.FlagW | LicenseFlags.FlagX |
                        LicenseFlags.FlagY | LicenseFlags.FlagZ;
            }
        }

		/// <summary>
		/// Uses the same get and set steps. Its clearing mask includes NotifyServiceOnValidation
		/// and leaves out EnableTamperChecking.
		/// </summary>
		public bool EnableTamperChecking {
			get { this.ValidateOnce(); return (this.features & LicenseFlags.EnableTamperChecking) != 0; }
			set {
				if(!this.IsInitialized) throw new System.InvalidOperationException(StringTable.GetString(1560));

				if(value)
					this.features |= LicenseFlags.EnableTamperChecking;
				else
					this.features &= LicenseFlags.FlagA | LicenseFlags.FlagB | LicenseFlags.ValidAtRunTime |
						LicenseFlags.FlagC | LicenseFlags.FlagD | LicenseFlags.FlagE | LicenseFlags.FlagF |
						LicenseFlags.FlagG | LicenseFlags.FlagH | LicenseFlags.FlagI | LicenseFlags.FlagJ |
						LicenseFlags.FlagK | LicenseFlags.ActivationsAreFloating | LicenseFlags.FlagL |
						LicenseFlags.FlagM | LicenseFlags.FlagN | LicenseFlags.FlagO | LicenseFlags.NotifyServiceOnValidation |
						LicenseFlags.FlagP | LicenseFlags.FlagQ | LicenseFlags.EnableAntiDebuggerProtection |
						LicenseFlags.FlagR | LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS | LicenseFlags.FlagT |
						LicenseFlags.FlagU | LicenseFlags.FlagV | LicenseFlags.FlagW | LicenseFlags.FlagX |
						LicenseFlags.FlagY | LicenseFlags.FlagZ;
			}
		}

        /// <summary>
        /// Its clearing mask keeps EnableTamperChecking and SignatureInvalid2 and leaves out
        /// EnableAntiDebuggerProtection.
        /// </summary>
        public bool EnableAntiDebuggerProtection {
            get { this.ValidateOnce(); return (this.features & LicenseFlags.EnableAntiDebuggerProtection) != 0; }
            set {
                if(!this.IsInitialized) throw new System.InvalidOperationException(StringTable.GetString(1560));

                if(value)
                    this.features |= LicenseFlags.EnableAntiDebuggerProtection;
                else
                    this.features &= LicenseFlags.FlagA | LicenseFlags.FlagB | LicenseFlags.ValidAtRunTime |
                        LicenseFlags.FlagC | LicenseFlags.FlagD | LicenseFlags.FlagE | LicenseFlags.FlagF |
                        LicenseFlags.FlagG | LicenseFlags.FlagH | LicenseFlags.FlagI | LicenseFlags.FlagJ |
                        LicenseFlags.FlagK | LicenseFlags.ActivationsAreFloating | LicenseFlags.FlagL |
                        LicenseFlags.FlagM | LicenseFlags.FlagN | LicenseFlags.FlagO | LicenseFlags.NotifyServiceOnValidation |
                        LicenseFlags.EnableTamperChecking | LicenseFlags.FlagP | LicenseFlags.FlagQ |
                        LicenseFlags.FlagR | LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS | LicenseFlags.FlagT |
                        LicenseFlags.FlagU | LicenseFlags.FlagV | LicenseFlags.FlagW | LicenseFlags.FlagX |
                        LicenseFlags.FlagY | LicenseFlags.FlagZ;
            }
        }

        /// <summary>
        /// Cheap checks come first, so the cryptographic check runs only when both a key and a
        /// secret are present.
        /// </summary>
        internal bool IsLicenseValid() {
            // A null or empty licenseKey or ConfigSecret returns false at once, and
            // VerifySignature is never called.
            if(StringUtil.IsNullOrEmpty(this.licenseKey) || StringUtil.IsNullOrEmpty(this.ConfigSecret))
                return false;

            // The result is whatever LicenseCrypto.VerifySignature reports for this license
            // checked against publicKeyData.
            return LicenseCrypto.VerifySignature(this, this.publicKeyData);
        }

        /// <summary>
        /// Dispose - Free up any resources being held up by this license key.
        /// </summary>
        public void Dispose()
        {
            // Passes true so the managed teardown in Dispose(bool) runs.
            this.Dispose(true);
            // Once resources are released, this keeps the garbage collector from running a
            // finalizer on this object.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose - Releases the resources held by this license key when disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Any exception from the teardown calls is caught and ignored, so Dispose does not
            // throw even when one step fails. Steps after the failing one are then skipped.
            try {
                if (disposing) {
                    // A license still in NotValidated status is left alone, and none of the
                    // release steps run.
                    if (this.Status != LicenseStatus.NotValidated) {
                        // Teardown runs in this fixed order: handles, connections, timers,
                        // heartbeat thread, lease watcher, then shared state last.
                        this.ReleaseHandles(true);
                        this.CloseConnections();
                        this.StopTimers();
                        this.StopHeartBeatThread();
                        this.StopLeaseWatcher(true);
                        this.ReleaseSharedState();
                    }           
                }
            }
            catch {
            }        
        }

        /// <summary>
        /// Calls ValidateOnce before returning EncryptedPayload, the same as the flag getters.
        /// </summary>
        internal byte[] GetSignature() {
            this.ValidateOnce();
            return this.EncryptedPayload;
        }

        /// <summary>
        /// Stores a payload of at most 255 bytes and keeps the SignatureInvalid2 bit in step with
        /// whether one is present.
        /// </summary>
        internal void SetSignature(byte[] value) {
            // Uses the same initialization guard and message 1560 as the flag setters.
            if (!this.IsInitialized)
                throw new System.InvalidOperationException(StringTable.GetString(1560));

            // Null passes this check. A 255-byte array is accepted and a 256-byte array throws
            // with message 1645.
            if (value != null && value.Length > 255)
                throw new System.Exception(StringTable.GetString(1645));

            // The stored value comes from StringUtil.CopyBytes, so the empty test below looks at
            // the stored field and not at the argument.
            this.EncryptedPayload = StringUtil.CopyBytes(value);

            // A non-empty payload sets SignatureInvalid2. Null or empty clears it with a mask that
            // names every other flag used in this file.
            if (!StringUtil.IsNullOrEmpty(this.EncryptedPayload))
                this.features |= LicenseFlags.SignatureInvalid2;
            else
                this.features &= LicenseFlags.FlagA | LicenseFlags.FlagB | LicenseFlags.ValidAtRunTime |
                    LicenseFlags.FlagC | LicenseFlags.FlagD | LicenseFlags.FlagE | LicenseFlags.FlagF |
                    LicenseFlags.FlagG | LicenseFlags.FlagH | LicenseFlags.FlagI | LicenseFlags.FlagJ |
                    LicenseFlags.FlagK | LicenseFlags.ActivationsAreFloating | LicenseFlags.FlagL |
                    LicenseFlags.FlagM | LicenseFlags.FlagN | LicenseFlags.FlagO | LicenseFlags.NotifyServiceOnValidation |
                    LicenseFlags.EnableTamperChecking | LicenseFlags.FlagP | LicenseFlags.FlagQ |
                    LicenseFlags.EnableAntiDebuggerProtection | LicenseFlags.FlagR | LicenseFlags.FlagS |
                    LicenseFlags.FlagT | LicenseFlags.FlagU | LicenseFlags.FlagV | LicenseFlags.FlagW |
                    LicenseFlags.FlagX | LicenseFlags.FlagY | LicenseFlags.FlagZ;
        }

        /// <summary>
        /// Calls ValidateOnce first, so the answer is read only after that call, just like
        /// GetSignature.
        /// </summary>
        internal bool HasSignature() {
            this.ValidateOnce();
            // Null and zero-length payloads both count as no signature.
            return this.EncryptedPayload != null && this.EncryptedPayload.Length > 0;
        }
    }
}
