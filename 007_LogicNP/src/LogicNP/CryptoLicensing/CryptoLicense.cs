/*
 * Holds one license's state: the license code text, the limits and flags decoded from it, its
 * validation status, and where it is stored. Every constructor chains to the parameterless one,
 * which marks the license as not validated and sets all limits to their no-limit defaults. Setting
 * LicenseCode clears earlier results and checks the signature at once. The result is cached in
 * ValidationState, so the getters that call CheckSignature only do the work again after a reset.
 * Limit setters work only when IsConfigured is set, and they keep the matching LicenseFlags bit in
 * step with whether the value is a real limit.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Threading;
using ConfigStore;

namespace LogicNP.CryptoLicensing
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("D5C6A29A-0399-46ad-880C-33F3A8A5B19F")]
    [ComVisible(true)]
    public partial class CryptoLicense
    {
        private const string ReadOnlyMessage = "Setting a license property is not allowed.";
        internal const int ValidationSize = 31;
        internal LicenseMode StorageState;
        internal byte[] KeyBytes;
        internal byte[] ActivationData;
        internal LicenseFlags Features;
        internal DateCheckMode DateCheck;
        internal EnvironmentFlags ProfileOptions;
        /// <summary>
        /// Cached result of the signature check. While it is NotValidatedYet, the next
        /// CheckSignature call runs the check again.
        /// </summary>
        internal ValidationResultCode ValidationState;
        /// <summary>
        /// When true, ResetLicenseData leaves every field alone and the limit setters are allowed.
        /// A new object starts with false.
        /// </summary>
        internal bool IsConfigured;
        /// <summary>
        /// Backs NumberOfUsers. The value 32767 means no limit.
        /// </summary>
        internal short MaxCopies;
        internal short InstanceLimit;
        internal short DeviceLimit;
        internal short MaxUsers;
        internal short BuildLimit;
        internal short MajorLimit;
        internal short MaxBuildNumber;
        internal short MaxRevisionNumber;
        internal byte[] FeatureData;
        internal LicenseFeatures FeatureSet;
        internal DateTime IssuedOn;
        internal DateTime ExpiresOn;
        internal TimeSpan TrialPeriod;
        internal string CustomerName;
        internal byte[] ExtraData;
        private IsMachineCodeValidEventHandler machineCodeValidatedHandler;
        private bool isInitialized;
        private GetLocalMachineCodeEventHandler localMachineCodeHandler;
        private EventHandler validationCompletedHandler;
        private RepeatingTimer verifyRequest;
        private EventHandler storageHandler;
        private RepeatingTimer verifyResponse;
        private StepCounter serialRequest;
        internal LicenseStatus LicenseStatus;
        private ValidationCompleteCallback onValidationComplete;
        private RunTimeCounter webRequest;
        private CumulativeCounter webResponse;
        internal string OfflineCode;
        internal string ActivationCode;
        private bool isValidating;
        private bool releaseSlotOnDispose;
        private ValidationCompleteCallback onSerialValidation;
        private SerialValidationResult serialResult;
        private InitWebRequestEventHandler initWebRequestHandler;
        private byte[] requestBytes;
        private string responseText;
        private byte[] rawData;
        internal string ProductCode;
        internal System.Reflection.AssemblyName AssemblyName;
        internal System.Reflection.Assembly LicenseAssembly;
        internal bool UseAssemblyStorage;
        internal ServiceParamEncryptionMode ParamEncryptionMode;
        private ValidationCompleteCallback onQueryWebServiceDone;
        private string queryWebServiceResult;
        private ValidationCompleteCallback onSerialFromProfileDone;
        private string serialFromProfile;
        private ValidationCompleteCallback onLicenseFromProfileDone;
        private bool gotLicenseFromProfile;
        private ValidationCompleteCallback onRenewLicenseDone;
        private bool licenseRenewed;
        private ValidationCompleteCallback onUpdateLicenseDone;
        private bool licenseUpdated;
        private ValidationCompleteCallback onLicenseDisabledCheckDone;
        private bool licenseDisabledInService;
        private ValidationCompleteCallback onActivationCountDone;
        private int currentActivationCount;
        private ValidationCompleteCallback onRefresh;
        private int refreshAttempts;
        private ValidationCompleteCallback onCheck;
        private bool isChecking;
        private ValidationCompleteCallback onCancel;
        private string cancelToken;
        internal string ValidationToken;
        private ValidationCompleteCallback onError;
        private Exception lastException;
        private ValidationCompleteCallback onWarning;
        private bool isWarned;
        private ValidationCompleteCallback onInfo;
        private bool isInfo;
        private LoadSaveCustomInfoEventHandler customInfoLoader;
        private LoadSaveCustomInfoEventHandler customInfoSaver;
        private LoadSaveEvaluationInfoEventHandler evaluationInfoLoader;
        private LoadSaveEvaluationInfoEventHandler evaluationInfoSaver;
        internal string AllowedDomainsText;
        internal string MachineCode2;
        private FloatingHeartBeatHandler floatingHeartBeat;
        internal int HeartBeatMinutes;
        private ManualResetEvent floatingHeartBeatStop;
        private Thread floatingHeartBeatThread;
        private FloatingHeartBeatResult heartBeatResult;
        private DateTime lastHeartBeat;
        private bool isHeartBeatRunning;
        private bool isSurrenderingLease;
        private EventHandler leaseExpiredHandler;
        private ManualResetEvent disposeSignal;
        private Thread disposeThread;
        /// <summary>
        /// Cleared together with ExtraData by ResetLicenseData.
        /// </summary>
        internal byte[] Hash;

        public LicenseStorageMode StorageMode { get; set; }

        public string AssemblyStoragePath { get; set; }

        public string IsolatedStoragePath { get; set; }

        public string ValidationKey { get; set; }

        public CryptoLicense(string validationKey)
            : this()
        {
            this.ValidationKey = validationKey;
        }


        /// <summary>
        /// The base constructor assigns ValidationKey before LicenseCode is set, and the
        /// LicenseCode setter checks the signature straight away.
        /// </summary>
        public CryptoLicense(string licenseCode, string validationKey)
            : this(validationKey)
        {
            LicenseCode = licenseCode;
        }


        /// <summary>
        /// Passes an empty path, so for FromAssembly or ToIsolatedStorage the matching path
        /// property becomes String.Empty.
        /// </summary>
        public CryptoLicense(LicenseStorageMode storageMode, string validationKey)
            : this(storageMode, String.Empty, validationKey)
        {
        }

        public CryptoLicense(LicenseStorageMode storageMode, string storagePath, string validationKey)
            : this()
        {
            StorageMode = storageMode;

            // The path goes to at most one of the two path properties, chosen by mode. For any
            // other mode it is not kept.
            if (storageMode == LicenseStorageMode.FromAssembly)
                AssemblyStoragePath = storagePath;

            if (storageMode == LicenseStorageMode.ToIsolatedStorage)
                IsolatedStoragePath = storagePath;

            ValidationKey = validationKey;
        }

        private bool autoValidate = true;
        /// <summary>
        /// Each status maps to its latest exception. Writes use the indexer, so a new error for the
        /// same status replaces the old one.
        /// </summary>
        internal Dictionary<LicenseStatus, Exception> ErrorsByStatus = new Dictionary<LicenseStatus, Exception>();
        private ManualResetEvent requestCompleted = new ManualResetEvent(false);
        internal AssemblyInfoFlags AssemblyFlags = AssemblyInfoFlags.None;
        internal LicenseStorageMode StorageLocation = LicenseStorageMode.ToIsolatedStorage;
        internal string SerialPrefix = string.Empty;
        internal string ProxyAddress = string.Empty;
        internal string ProxyUser = string.Empty;
        internal string ProxyPassword = string.Empty;

        /// <summary>
        /// Every other constructor chains here, so these defaults are set before any key, path or
        /// code is assigned.
        /// </summary>
        public CryptoLicense()
        {
            StorageState = DefaultMode;

            LicenseStatus = LicenseStatus.NotValidated;
            ValidationState = ValidationResultCode.NotValidatedYet;

            // IsConfigured is still false on a fresh object, so the reset here always applies the
            // defaults.
            ResetLicenseData();
            ServiceUrl = String.Empty;
        }
		
        /// <summary>
        /// Static fields are set up before the first instance constructor runs, so StorageState
        /// above reads this value.
        /// </summary>
        internal static LicenseMode DefaultMode = LicenseMode.None;

        private static int StartTick = Environment.TickCount;
        private static byte[] SeedBytes = new byte[]
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        internal static int FormatVersion = 1;

        internal static bool IsDefaultModeNone
        {
            get { return DefaultMode == LicenseMode.None; }
        }

        internal static bool IsDefaultModeStandard
        {
            get { return DefaultMode == LicenseMode.Standard; }
        }

        internal static bool IsDefaultModeAdvanced
        {
            get { return DefaultMode == LicenseMode.Advanced; }
        }


        /// <summary>
        /// Puts every decoded value back to its no-limit default: 32767 for counts and version
        /// caps, MinValue for the issue date, MaxValue for the expiry. When IsConfigured is true it
        /// returns at once, so a failed signature check in the LicenseCode setter does not wipe
        /// values set while configuring.
        /// </summary>
        internal void ResetLicenseData()
        {
            if (IsConfigured)
                return;

            FeatureSet = LicenseFeatures.DoesNotMatter;
            FeatureData = null;
            IssuedOn = DateTime.MinValue;
            ExpiresOn = DateTime.MaxValue;
            lastHeartBeat = DateTime.MaxValue;
            ExtraData = Hash = null;
            CustomerName = string.Empty;


            // 32767 is short.MaxValue. The limit setters treat this value, or anything at or above
            // it, as no limit.
            BuildLimit = 32767;
            MajorLimit = 32767;
            MaxBuildNumber = 32767;
            MaxRevisionNumber = 32767;

            InstanceLimit = 32767;
            DeviceLimit = 32767;
            MaxUsers = 32767;
            MaxCopies = 32767;

            // Only the three date checks are on by default. Flags such as ValidateNoOfUsers and
            // ValidateMaxInstances stay off until a limit setter turns them on.
            Features = 
				LicenseFlags.ValidateExpirationDate |
                LicenseFlags.ValidateActivationDate |
				LicenseFlags.ValidateRevisionDate;
            DateCheck = DateCheckMode.None;
            ProfileOptions = EnvironmentFlags.None;
            ActivationData = null;
            AllowedDomainsText = null;
            MachineCode2 = null;
            TrialPeriod = default(TimeSpan);
            HeartBeatMinutes = 0;
            AssemblyName = null;
        }

        internal string LicenseCodeText;
        public string LicenseCode
        {
            get 
            { 
                return LicenseCodeText; 
            }
            set
            {
                // Rejects text that IsSerial recognises, with a message read from an embedded
                // resource, before any state is changed.
                if (IsSerial(value))
                    throw new Exception(EmbeddedResourceReader.ReadString(1375));
                // The stored text is the output of Base64Codec.FromString, so the getter returns
                // that form and not necessarily the exact input.
                LicenseCodeText = Base64Codec.FromString(value);
				// The token and status reset below match ResetStatus. Here Dispose runs after the
				// web counters are dropped and before the errors are cleared.
				ValidationToken = null;

                // Reset any previous verification results and errors
                LicenseStatus = LicenseStatus.NotValidated;
                ValidationState = ValidationResultCode.NotValidatedYet;
                webRequest = null;
                webResponse = null;
                Dispose();
                ErrorsByStatus.Clear();

                // ValidationState was just set to NotValidatedYet, so this really runs the check.
                // If it fails, the decoded fields go back to their defaults unless IsConfigured is
                // set.
                if (!CheckSignature())
                    ResetLicenseData();
            }
        }
		
        /// <summary>
        /// Clears status, token, web counters and recorded errors but keeps the license code and
        /// decoded fields. The signature is checked again lazily by the next getter that calls
        /// CheckSignature.
        /// </summary>
        public void ResetStatus()
        {
            Dispose();
            ValidationToken = null;
            LicenseStatus = LicenseStatus.NotValidated;
            ValidationState = ValidationResultCode.NotValidatedYet;
            webRequest = null;
            webResponse = null;
            ErrorsByStatus.Clear();
        }

        internal string ServiceUrl;
        public string LicenseServiceURL
        {
            get { return ServiceUrl; }
            set { ServiceUrl = value; }
        }

        public bool ValidateSignature()
        {
            return CheckSignature();
        }

        /// <summary>
        /// Runs ValidateSignature only while the state is NotValidatedYet, and later calls return
        /// the cached result. A returned error string is recorded under SignatureInvalid. A thrown
        /// exception sets the state to Error and is recorded there too, so the method returns false
        /// rather than throwing.
        /// </summary>
        internal bool CheckSignature() 
        {
            if (ValidationState == ValidationResultCode.NotValidatedYet)
            {
                try
                {
                    string errorString = null;
                    ValidationState = ValidateSignature(ref errorString) ? ValidationResultCode.Valid : ValidationResultCode.Invalid;
                    // An empty or null error string is not recorded, even when validation fails.
                    if (errorString != null && errorString.Length > 0)
                        ErrorsByStatus[LicenseStatus.SignatureInvalid] = new Exception(errorString);
                }
                catch (Exception e)
                {
                    ValidationState = ValidationResultCode.Error;
                    ErrorsByStatus[LicenseStatus.SignatureInvalid] = e;
                }

            }

            return ValidationState == ValidationResultCode.Valid;
        }

        public short NumberOfUsers
        {
            get
            {
                // Triggers the signature check if it is still pending, but returns MaxCopies
                // whatever the outcome.
                bool valid = CheckSignature();
                return MaxCopies;
            }

            set
            {
                // Uses the same resource message as the MaxInstances setter.
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                MaxCopies = value;
                // Example: 5 sets ValidateNoOfUsers. 0, -1 or 32767 clear it, so the value is
                // stored but not enforced.
                if (MaxCopies <= 0 || MaxCopies >= 32767)
                    Features &= ~LicenseFlags.ValidateNoOfUsers;
                else
                    Features |= LicenseFlags.ValidateNoOfUsers;
            }
        }
        
        public bool HasNumberOfUsers
        {
            // Reports the flag and not the count, so a stored value of 0 or 32767 gives false.
            get
            {
                bool valid = CheckSignature();
                return ((Features & LicenseFlags.ValidateNoOfUsers) != 0);
            }
        }

        public short MaxInstances
        {
            get
            {
                // Like NumberOfUsers, the check runs if pending and the stored value is returned
                // regardless.
                bool valid = CheckSignature();
                return InstanceLimit;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                InstanceLimit = value;
                // Example: 3 sets ValidateMaxInstances. 0 or 32767 clear it.
                if (InstanceLimit <= 0 || InstanceLimit >= 32767)
                    Features &= ~LicenseFlags.ValidateMaxInstances;
                else
                    Features |= LicenseFlags.ValidateMaxInstances;
            }
        }
        
        public bool HasMaxInstances
        {
            get
            {
                // True only when the setter saw a value between 1 and 32766.
                bool valid = CheckSignature();
                return ((Features & LicenseFlags.ValidateMaxInstances) != 0);
            }
        }

        public short CurrentInstances
        {
            get
            {
                return (0);
            }
        }

        public short RemainingInstances
        {
            get
            {
                // Clamped at zero. With CurrentInstances at 0, MaxInstances 10 gives 10 and
                // MaxInstances -2 gives 0. The subtraction is done in int and cast back to short.
                short retVal = (short)(MaxInstances - CurrentInstances);
                if (retVal < 0)
                    retVal = 0;
                return retVal;
            }
        }
    }
}
