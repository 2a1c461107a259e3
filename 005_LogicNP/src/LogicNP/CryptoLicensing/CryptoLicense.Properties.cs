/*
 * Holds the state of one license and the properties that read and set it. The check of the license
 * code is cached, so it runs at most once until something resets it. Constructors record the
 * validation key and where the license is stored. Assigning LicenseCode clears the cached outcome,
 * calls Dispose and validates at once, falling back to default limits when that fails. Each getter
 * first calls ValidateOnce so the fields are filled from the code before being read, and each
 * limit setter keeps a flag bit in features in step with whether its limit is in force.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using App.Support;

namespace LogicNP.CryptoLicensing
{
	[Guid("D5C6A29A-0399-46ad-880C-33F3A8A5B19F"), ComVisible(true)] 
	public partial class CryptoLicense
	{
		#region Validation & license file generation / storage / parsing:

		private const string ReadOnlyMessage = "Setting a license property is not allowed.";
		internal const int DefaultLength = 37;

        internal string licenseKey;
        internal string LicenseServiceUrlValue;
        internal byte[] publicKeyData;
        internal byte[] licenseBlob;
        internal LicenseFlags features;
        internal LicenseScope ServiceLevelValue;
        internal ExtraFieldFlags StatusFlags;
        /// <summary>
        /// Cached outcome of ValidateOnce. While it holds anything but NotValidated the check is
        /// not run again, so whatever changes the license must set it back to NotValidated, as
        /// LicenseCode and ResetStatus do.
        /// </summary>
        internal ValidationState ValidationResult;
        /// <summary>
        /// When true, the limit setters are allowed and ResetLicenseState leaves every field
        /// untouched.
        /// </summary>
        internal bool IsInitialized;
        /// <summary>
        /// Limits are shorts. ResetLicenseState sets them to 32767, the largest short, which the
        /// setters treat as no limit; the user count is the exception and defaults to 1.
        /// </summary>
        internal short UserCountLimit;
        internal short InstanceLimit;
        internal short RuntimeLimit;
        internal short CumulativeRuntimeLimit;
        internal short RuntimeUnitsLimit;
        internal short TrialDaysLimit;
        internal short GracePeriodLimit;
        internal short ReleaseLimit;
        internal byte[] EncryptedPayload;
        internal LicenseFeatures FeatureSet;
        internal DateTime GeneratedTime;
        internal DateTime ExpiryDate;
        internal TimeSpan LeaseSpan;
        internal string DataPayload;
        internal byte[] MachineCodeBytes;
        private EventHandler statusChangedHandler;
        private TimerQueueTimer licenseEventHandler;
        private EventHandler validationChangedHandler;
        private TimerQueueTimer validationChangedRaiser;
        private ValidationTracker validationTracker;
        internal LicenseStatus Status;
        private LicensePayload licensePayload;
        private LicenseDocument licenseDocument;
        internal string StatusDetail;
        private bool isStarted;
        private byte[] rawLicenseData;
        internal string cachedRunTimeCode;
        internal AssemblyName ProductAssemblyName;
        internal Assembly LicensedAssembly;
        private ServiceParamEncryptionMode paramEncryptionMode;
        internal string ValidationToken;
        internal string allowedDomains;
        private FloatingHeartBeatHandler heartBeatHandlers;
        internal int HeartBeatMinutes;
        private ManualResetEvent heartBeatStopEvent;
        private Thread heartBeatThread;
        private DateTime leaseExpiry;
        private EventHandler leaseExpired;
        private ManualResetEvent leaseStopEvent;
        private Thread heartBeatThread2;
        internal byte[] LicenseServerMachineCodeBytes;

        public CryptoLicense(string validationKey) : this() { ValidationKey = validationKey; }
        /// <summary>
        /// Chains to the key constructor first, so ValidationKey is already set when the
        /// LicenseCode setter validates the code.
        /// </summary>
        public CryptoLicense(string licenseCode, string validationKey) : this(validationKey) { LicenseCode = licenseCode; }
        /// <summary>
        /// Passes an empty path, so the storage path matching the mode becomes the empty string.
        /// </summary>
        public CryptoLicense(LicenseStorageMode storageMode, string validationKey) : this(storageMode, string.Empty, validationKey) { }

        public CryptoLicense(LicenseStorageMode storageMode, string storagePath, string validationKey)
            : this()
        {
            StorageMode = storageMode;
            // Only the path property matching the mode gets storagePath and the other two stay
            // null; for any other mode all three stay null.
            if (storageMode == LicenseStorageMode.ToFile)
                FileStoragePath = storagePath;
            if (storageMode == LicenseStorageMode.ToRegistry)
                RegistryStoragePath = storagePath;
            if (storageMode == LicenseStorageMode.FromAssembly)
                AssemblyStoragePath = storagePath;
            ValidationKey = validationKey;
        }

        private bool useHashedCode = true;
        /// <summary>
        /// Maps a LicenseStatus to an exception. ValidateOnce stores any exception from the check
        /// under SignatureInvalid, replacing an earlier one.
        /// </summary>
        internal Hashtable Errors = new Hashtable();
        internal App.Support.AssemblyNameFlags Provider = App.Support.AssemblyNameFlags.Default;
        internal LicenseStorageMode DefaultStorageMode = LicenseStorageMode.ToFile;
        internal string ConfigPath = string.Empty;
        internal string ConfigName = string.Empty;
        internal string ConfigKey = string.Empty;
        internal string ConfigSecret = string.Empty;
        internal string ConfigFileName = string.Empty;

        /// <summary>
        /// The field initializers above run before this body. ResetLicenseState then fills every
        /// limit with its default, because IsInitialized is still false at this point.
        /// </summary>
        public CryptoLicense()
        {
            Status = LicenseStatus.NotValidated;
            ValidationResult = ValidationState.NotValidated;
            ResetLicenseState();
            LicenseServiceUrlValue = string.Empty;
        }

        private static byte[] saltBytes = new byte[]{ 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

		/// <summary>
		/// Puts the license fields back to their defaults: generated time MinValue, expiry and
		/// lease expiry MaxValue, limits at 32767, one user, and no payload, blob or machine codes.
		/// It returns at once when IsInitialized is true, so a failed validation does not wipe
		/// values on an initialized instance.
		/// </summary>
		internal void ResetLicenseState()
		{
			if (IsInitialized) return;

			FeatureSet       = LicenseFeatures.DoesNotMatter;
			EncryptedPayload = null;
			GeneratedTime    = DateTime.MinValue;
			ExpiryDate       = DateTime.MaxValue;
            leaseExpiry      = DateTime.MaxValue;
            MachineCodeBytes = LicenseServerMachineCodeBytes = null;
            DataPayload      = string.Empty;
			RuntimeUnitsLimit = 32767;
			TrialDaysLimit   = 32767;
			GracePeriodLimit = 32767;
			ReleaseLimit     = 32767;
			InstanceLimit    = 32767;
			RuntimeLimit     = 32767;
			CumulativeRuntimeLimit = 32767;
			// The NumberOfUsers setter treats 1 as no user limit, which matches the starting flags
			// below because they leave FlagO clear.
			UserCountLimit   = 1;
			features         = LicenseFlags.FlagB | LicenseFlags.ValidAtRunTime
				| LicenseFlags.FlagD;
			ServiceLevelValue = LicenseScope.None;
			StatusFlags      = ExtraFieldFlags.None;
			licenseBlob      = null;
			allowedDomains   = null;
			LeaseSpan        = default(TimeSpan);
			HeartBeatMinutes = 0;
			ProductAssemblyName = null;
		}

        public LicenseStorageMode StorageMode { get; set; }

        public string FileStoragePath { get; set; }

        public string AssemblyStoragePath { get; set; }

        public string RegistryStoragePath { get; set; }

        public string ValidationKey { get; set; }

		public string LicenseCode
		{
			get { return licenseKey; }
			set
			{
                // A serial is refused with an exception before any state changes, so the previous
                // code and its cached result stay as they were.
                if (IsSerial(value))
                    throw new Exception(StringTable.GetString(1372));

				licenseKey = value;

                // Clears the token, status, validation result and parsed payload so nothing from
                // the previous code survives. The NotValidated result forces ValidateSignature
                // below to run the check again instead of returning the old answer.
                ValidationToken = null;
                Status = LicenseStatus.NotValidated;
                ValidationResult = ValidationState.NotValidated;
                licensePayload = null;
                licenseDocument = null;

				// Dispose is called before validating, so whatever was tied to the previous code
				// is released first.
				Dispose();

				// On an invalid or failed check, limits and flags return to defaults so the
				// getters do not report values from a rejected code. When IsInitialized is set,
				// this call changes nothing.
				if (!ValidateSignature())
					ResetLicenseState();
			}
		}

        /// <summary>
        /// Forgets the last outcome but keeps the license code, so the next getter call or
        /// ValidateSignature runs the check again. Unlike the LicenseCode setter, Dispose runs
        /// first and no limit is reset.
        /// </summary>
        public void ResetStatus()
        {
            Dispose();

            ValidationToken = null;
            Status = LicenseStatus.NotValidated;
            ValidationResult = ValidationState.NotValidated;
            licensePayload = null;
            licenseDocument = null;
        }

        /// <summary>
        /// Plain get and set over LicenseServiceUrlValue, which the parameterless constructor
        /// starts as an empty string. The value is not checked.
        /// </summary>
        public string LicenseServiceURL
        {
            get { return LicenseServiceUrlValue; }
            set { LicenseServiceUrlValue = value; }
        }

		/// <summary>
		/// Repeat calls return the cached result. To run the check again, call ResetStatus or
		/// assign LicenseCode first.
		/// </summary>
		public bool ValidateSignature()
		{
			return ValidateOnce();
		}

        /// <summary>
        /// Calls IsLicenseValid only while the result is NotValidated. True becomes Valid, false
        /// becomes Invalid, and an exception becomes Failed with the exception kept in Errors. Only
        /// Valid returns true, and Invalid or Failed stays until something resets the result.
        /// </summary>
        internal bool ValidateOnce()
        {
            if (ValidationResult == ValidationState.NotValidated)
            {
                try
                {
                    ValidationResult = IsLicenseValid() ? ValidationState.Valid : ValidationState.Invalid;
                }
                catch (Exception ex)
                {
                    ValidationResult = ValidationState.Failed;
                    Errors[LicenseStatus.SignatureInvalid] = ex;
                }
            }

            return ValidationResult == ValidationState.Valid;
        }

        public Int16 NumberOfUsers
        {
            get
            {
                // The outcome is ignored. The call only makes sure validation has run, and the
                // getter returns the current field even when the license is invalid.
                ValidateOnce();
                return UserCountLimit;
            }
            set
            {
                // Limit setters throw unless IsInitialized is true, the same state that keeps
                // ResetLicenseState from overwriting these values.
                if (IsInitialized == false)
                    throw new InvalidOperationException(StringTable.GetString(1560));

                UserCountLimit = value;
                // The AND mask keeps only the flags it lists and leaves out FlagO, so a count of 1
                // clears FlagO. Any other count, for example 5, sets FlagO, and HasNumberOfUsers
                // then reads true.
                if (UserCountLimit == 1)
                    features &= LicenseFlags.FlagA | LicenseFlags.FlagB |
                        LicenseFlags.ValidAtRunTime | LicenseFlags.FlagC |
                        LicenseFlags.FlagD | LicenseFlags.FlagE |
                        LicenseFlags.FlagF | LicenseFlags.FlagG |
                        LicenseFlags.FlagH | LicenseFlags.FlagI |
                        LicenseFlags.FlagJ | LicenseFlags.FlagK |
                        LicenseFlags.ActivationsAreFloating | LicenseFlags.FlagL |
                        LicenseFlags.FlagM | LicenseFlags.FlagN |
                        LicenseFlags.NotifyServiceOnValidation | LicenseFlags.EnableTamperChecking |
                        LicenseFlags.FlagP | LicenseFlags.FlagQ |
                        LicenseFlags.EnableAntiDebuggerProtection | LicenseFlags.FlagR |
                        LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS |
                        LicenseFlags.FlagT | LicenseFlags.FlagU |
                        LicenseFlags.FlagV | LicenseFlags.FlagW |
                        LicenseFlags.FlagX | LicenseFlags.FlagY |
                        LicenseFlags.FlagZ;
                else
                    features |= LicenseFlags.FlagO;
            }
        }

        public Boolean HasNumberOfUsers
        {
            get
            {
                ValidateOnce();
                // FlagO is set by the NumberOfUsers setter for any count other than 1.
                return ((features & LicenseFlags.FlagO) != 0);
            }
        }

        public Int16 MaxInstances
        {
            get
            {
                ValidateOnce();
                return InstanceLimit;
            }
            set
            {
                if (IsInitialized == false)
                    throw new InvalidOperationException(StringTable.GetString(1560));

                InstanceLimit = value;
                // A short cannot exceed 32767, so only exactly 32767 counts as unlimited and
                // clears FlagL, which the mask omits. Any other value, including 0 or a negative,
                // sets FlagL.
                if (InstanceLimit >= 32767)
                    features &= LicenseFlags.FlagA | LicenseFlags.FlagB |
                        LicenseFlags.ValidAtRunTime | LicenseFlags.FlagC |
                        LicenseFlags.FlagD | LicenseFlags.FlagE |
                        LicenseFlags.FlagF | LicenseFlags.FlagG |
                        LicenseFlags.FlagH | LicenseFlags.FlagI |
                        LicenseFlags.FlagJ | LicenseFlags.FlagK |
                        LicenseFlags.ActivationsAreFloating | LicenseFlags.FlagM |
                        LicenseFlags.FlagN | LicenseFlags.FlagO |
                        LicenseFlags.NotifyServiceOnValidation | LicenseFlags.EnableTamperChecking |
                        LicenseFlags.FlagP | LicenseFlags.FlagQ |
                        LicenseFlags.EnableAntiDebuggerProtection | LicenseFlags.FlagR |
                        LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS |
                        LicenseFlags.FlagT | LicenseFlags.FlagU |
                        LicenseFlags.FlagV | LicenseFlags.FlagW |
                        LicenseFlags.FlagX | LicenseFlags.FlagY |
                        LicenseFlags.FlagZ;
                else
                    features |= LicenseFlags.FlagL;
            }
        }

        public Boolean HasMaxInstances
        {
            get
            {
                ValidateOnce();
                // Reads FlagL, the bit that MaxInstances keeps in step with its limit.
                return ((features & LicenseFlags.FlagL) != 0);
            }
        }

        public Int16 MaxRuntime
        {
            get
            {
                ValidateOnce();
                return RuntimeLimit;
            }
            set
            {
                if (IsInitialized == false)
                    throw new InvalidOperationException(StringTable.GetString(1560));

                RuntimeLimit = value;
                // Same rule as MaxInstances but with FlagM. 32767 clears it, while 60, for
                // example, sets it and HasMaxRuntime then reads true.
                if (RuntimeLimit >= 32767)
                    features &= LicenseFlags.FlagA | LicenseFlags.FlagB |
                        LicenseFlags.ValidAtRunTime | LicenseFlags.FlagC |
                        LicenseFlags.FlagD | LicenseFlags.FlagE |
                        LicenseFlags.FlagF | LicenseFlags.FlagG |
                        LicenseFlags.FlagH | LicenseFlags.FlagI |
                        LicenseFlags.FlagJ | LicenseFlags.FlagK |
                        LicenseFlags.ActivationsAreFloating | LicenseFlags.FlagL |
                        LicenseFlags.FlagN | LicenseFlags.FlagO |
                        LicenseFlags.NotifyServiceOnValidation | LicenseFlags.EnableTamperChecking |
                        LicenseFlags.FlagP | LicenseFlags.FlagQ |
                        LicenseFlags.EnableAntiDebuggerProtection | LicenseFlags.FlagR |
                        LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS |
                        LicenseFlags.FlagT | LicenseFlags.FlagU |
                        LicenseFlags.FlagV | LicenseFlags.FlagW |
                        LicenseFlags.FlagX | LicenseFlags.FlagY |
                        LicenseFlags.FlagZ;
                else
                    features |= LicenseFlags.FlagM;
            }
        }

        public Boolean HasMaxRuntime
        {
            get
            {
                ValidateOnce();
                // Reads FlagM, the bit that MaxRuntime keeps in step with its limit.
                return ((features & LicenseFlags.FlagM) != 0);
            }
        }

        public Int16 MaxCumulativeRuntime
        {
            get
            {
                ValidateOnce();
                return CumulativeRuntimeLimit;
            }
            set
            {
                if (IsInitialized == false)
                    throw new InvalidOperationException(StringTable.GetString(1560));

                CumulativeRuntimeLimit = value;
                // Same rule with FlagN. 32767 clears it through the mask, and any smaller value
                // sets it.
                if (CumulativeRuntimeLimit >= 32767)
                    features &= LicenseFlags.FlagA | LicenseFlags.FlagB |
                        LicenseFlags.ValidAtRunTime | LicenseFlags.FlagC |
                        LicenseFlags.FlagD | LicenseFlags.FlagE |
                        LicenseFlags.FlagF | LicenseFlags.FlagG |
                        LicenseFlags.FlagH | LicenseFlags.FlagI |
                        LicenseFlags.FlagJ | LicenseFlags.FlagK |
                        LicenseFlags.ActivationsAreFloating | LicenseFlags.FlagL |
                        LicenseFlags.FlagM | LicenseFlags.FlagO |
                        LicenseFlags.NotifyServiceOnValidation | LicenseFlags.EnableTamperChecking |
                        LicenseFlags.FlagP | LicenseFlags.FlagQ |
                        LicenseFlags.EnableAntiDebuggerProtection | LicenseFlags.FlagR |
                        LicenseFlags.SignatureInvalid2 | LicenseFlags.FlagS |
                        LicenseFlags.FlagT | LicenseFlags.FlagU |
                        LicenseFlags.FlagV | LicenseFlags.FlagW |
                        LicenseFlags.FlagX | LicenseFlags.FlagY |
                        LicenseFlags.FlagZ;
                else
                    features |= LicenseFlags.FlagN;
            }
        }

        /// <summary>
        /// Works through the tracker returned by GetRuntimeTracker, but only when
        /// CumulativeRuntimeTracked is set in features. Otherwise the getter returns 0 and the
        /// setter does nothing. Unlike the limit setters, this setter does not require
        /// IsInitialized.
        /// </summary>
        public Int16 CurrentCumulativeRuntime
        {
            get
            {
                ValidateOnce();

                if ((features & LicenseFlags.CumulativeRuntimeTracked) != 0)
                    return (Int16)GetRuntimeTracker().CheckTime();

                return 0;
            }
            set
            {
                ValidateOnce();

                // Validation runs first so features holds the flags from the code before the
                // tracking bit is tested.
                if ((features & LicenseFlags.CumulativeRuntimeTracked) != 0)
                    GetRuntimeTracker().EnsureTime(value);
            }
        }

		#endregion
	}
}
