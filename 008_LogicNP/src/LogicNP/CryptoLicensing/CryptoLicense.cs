using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Reflection;
using System.Threading;
using System.Collections.Generic;
using Support;

namespace LogicNP.CryptoLicensing {
    /// <summary>
    /// Crypto-Licensing client-side APIs to process software licenses.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual),
    Guid("D5C6A29A-0399-46ad-880C-33F3A8A5B19F"),
    ComVisible(true)]
    public partial class CryptoLicense {
        private const String LicenseReadOnlyMessage = "Setting a license property is not allowed.";

        internal const int LicenseVersion = 37;
        internal string LicenseCodeText;
        internal string ServiceUrl;
        internal byte[] ValidationData;
        internal byte[] ActivationData;
        internal LicenseFeatureFlags ActiveFeatureFlags;
        internal ValidationLevelType ValidationLevel;
        internal StorageKindType StorageKind;
        internal SignatureStateType SignatureState;
        internal bool IsLoaded;
        internal Int16 UsersLimit;
        internal Int16 InstancesLimit;
        internal Int16 RuntimeLimit;
        internal Int16 SessionLimit;
        internal Int16 ProductLimit;
        internal Int16 BuildLimit;
        internal Int16 ServerLimit;
        internal Int16 ClientLimit;
        internal byte[] LicenseData;
        internal LicenseFeatures FeatureSet;
        internal DateTime GeneratedTime;
        internal DateTime ExpirationDate;
        internal TimeSpan LeasePeriod;
        internal string ExtraData;
        internal byte[] LicenseData2;

        private EventHandler validationCompleteHandler;
        private ValidationWorker validationWorker;
        private EventHandler heartBeatHandler;
        private ValidationWorker heartBeatWorker;
        private RequestValidator signatureValidator;

        /// <summary>
        /// The status of the license in this instance of CryptoLicense.
        /// </summary>
        internal LicenseStatus Status;

        private ValidationCompleteCallback validationCompleteCallback;
        private ValidationRequest validationRequest;
        private ValidationResponse validationResponse;
        internal string LicenseeEmail;
        private bool copyingSettings;
        private ValidationCompleteCallback activationCallback;
        private SerialValidationResult serialResult;
        private byte[] requestBody;
        private string machineKey;
        private byte[] activationKey;
        internal string ProductName;
        internal AssemblyName LicensedAssemblyName;
        internal Assembly LicensedAssembly;
        private ServiceParamEncryptionMode paramEncryptionMode;
        private ValidationCompleteCallback offlineCallback;
        private bool isOffline;
        private ValidationCompleteCallback heartBeatCallback;
        private bool isHeartBeatRunning;
        internal string ActivationCode;
        internal string LicenseToken;
        private FloatingHeartBeatHandler floatingHeartBeat;
        internal int FailureCount;
        private ManualResetEvent stopEvent;
        private Thread heartBeatThread;
        private DateTime lastHeartBeat;
        private EventHandler heartBeatFailedHandler;
        private ManualResetEvent resumeEvent;
        private Thread validationThread;
        internal byte[] CachedData;

        /// <summary>
        /// Instantiates an object with the given validation key.
        /// </summary>
        /// <param name="validationKey">The RSA key used to validate the license signature.
        /// You can get it from the license generator application.</param>
        public CryptoLicense( string validationKey ) : this() {
            this.ValidationKey = validationKey;
        }

        /// <summary>
        /// Instantiates an object for an
        /// existing license. 
        /// </summary>
        /// <param name="licenseCode">The license code.</param>
        /// <param name="validationKey">The RSA key used to validate the license signature.
        /// You can get it from the license generator application.</param>
        public CryptoLicense( string licenseCode, string validationKey ) : this(validationKey) {
            this.LicenseCode = licenseCode;
        }

        /// <summary>
        /// Instantiates an object specifying the location where license code and license
        /// validation information is stored.
        /// </summary>
        /// <param name="storageMode">A valid <see cref="LicenseStorageMode"/></param>
        /// <param name="validationKey">The RSA key used to validate the license signature.
        /// You can get it from the license generator application.</param>
        public CryptoLicense( LicenseStorageMode storageMode, string validationKey ) : this(storageMode, string.Empty, validationKey) {
        }

        /// <summary>
        /// Instantiates an object specifying the location where license code and license
        /// validation information is stored.
        /// </summary>
        /// <param name="storageMode">A valid <see cref="LicenseStorageMode"/></param>
        /// <param name="storagePath">If the storage mode is "ToIsolatedStorage", specify the path
        /// in isolated storage for license code and validation information.
        /// If the storage mode is "FromAssembly", specify resource name in the
        /// assembly for storing license code and license validation information.</param>
        /// <param name="validationKey">The RSA key used to validate the license signature.
        /// You can get it from the license generator application.</param>
        public CryptoLicense( LicenseStorageMode storageMode, string storagePath, string validationKey ) : this() {
            this.StorageMode = storageMode;
            if (storageMode == LicenseStorageMode.FromAssembly)
                this.AssemblyStoragePath = storagePath;
            if (storageMode == LicenseStorageMode.ToIsolatedStorage)
                this.IsolatedStoragePath = storagePath;
            this.ValidationKey = validationKey;
        }

        private bool autoRefresh = true;

        internal Dictionary<LicenseStatus, Exception> Errors = new Dictionary<LicenseStatus, Exception>();

        private ManualResetEvent readyEvent = new ManualResetEvent(false);

        internal ValidationStrategyType ValidationStrategy = ValidationStrategyType.Default;
        internal LicenseStorageMode DefaultStorageMode = LicenseStorageMode.ToIsolatedStorage;
        internal string DefaultAssemblyPath = string.Empty;
        internal string DefaultIsolatedPath = string.Empty;
        internal string ActivationServer = string.Empty;
        internal string ClientId = string.Empty;

        /// <summary>
        /// Instantiates an object without a license code.
        /// </summary>
        public CryptoLicense() {
            this.Status = LicenseStatus.NotValidated;
            this.SignatureState = SignatureStateType.NotChecked;
            ResetLicenseFields();
            this.ServiceUrl = string.Empty;
        }

        private static byte[] keySeed = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };

        internal void ResetLicenseFields() {
            if (this.IsLoaded)
                return;

            this.FeatureSet = LicenseFeatures.DoesNotMatter;
            this.LicenseData = null;
            this.GeneratedTime = DateTime.MinValue;
            this.ExpirationDate = DateTime.MaxValue;
            this.lastHeartBeat = DateTime.MaxValue;
            this.LicenseData2 = this.CachedData = null;
            this.ExtraData = string.Empty;
            this.ProductLimit = 32767;
            this.BuildLimit = 32767;
            this.ServerLimit = 32767;
            this.ClientLimit = 32767;
            this.InstancesLimit = 32767;
            this.RuntimeLimit = 32767;
            this.SessionLimit = 32767;
            this.UsersLimit = 1;
            this.ActiveFeatureFlags = LicenseFeatureFlags.DefaultFlag1 | LicenseFeatureFlags.DefaultFlag2 | LicenseFeatureFlags.DefaultFlag3;
            this.ValidationLevel = ValidationLevelType.None;
            this.StorageKind = StorageKindType.None;
            this.ActivationData = null;
            this.LicenseToken = null;
            this.LeasePeriod = default(TimeSpan);
            this.FailureCount = 0;
            this.LicensedAssemblyName = null;
        }

        /// <summary>
        /// Gets or sets the license code. Setting it resets the license status.
        /// </summary>
        public string LicenseCode {
            get { return this.LicenseCodeText; }
            set { 
                if( IsSerial(value) )
                    throw new Exception(StringTable.GetString(1372));

                this.LicenseCodeText = value;
                this.ActivationCode = null;
                this.Status = LicenseStatus.NotValidated;
                this.SignatureState = SignatureStateType.NotChecked;
                this.validationRequest = null;
                this.validationResponse = null;

                Dispose();

                if (!CheckSignature())
                    ResetLicenseFields();
            }
        }

        /// <summary>
        /// Use this method to restart the license validation process. This is useful after you've re-applied
        /// the license code and you want to validate it.
        /// </summary>
        public void ResetStatus()
        {
            Dispose();
            this.ActivationCode = null;

            this.Status = LicenseStatus.NotValidated;
            this.SignatureState = SignatureStateType.NotChecked;
            this.validationRequest = null;
            this.validationResponse = null;
        }

        /// <summary>
        /// Gets or sets the URL of the license service.
        /// </summary>
        public string LicenseServiceURL {
            get { return this.ServiceUrl; }
            set { this.ServiceUrl = value;  }
        }
        /// <summary>
        /// Validates the signature of the license and returns whether it is valid.
        /// </summary>
        public bool ValidateSignature() {
            return CheckSignature();
        }

        internal bool CheckSignature() {
            if (this.SignatureState == SignatureStateType.NotChecked) {
                try {
                    this.SignatureState = ( VerifyLicenseSignature() ) ? SignatureStateType.Valid : SignatureStateType.Invalid;
                }
                catch (Exception ex) {
                    this.SignatureState = SignatureStateType.Error;
                    Errors[LicenseStatus.SignatureInvalid] = ex;
                }
            }
            return ( this.SignatureState == SignatureStateType.Valid );
        }

        /// <summary>
        /// Gets the total number of permissible activations. Before you get the value, 
        /// you should first check whether the license contains the permission with the 
        /// <see cref="HasNumberOfUsers"/> property.
        /// </summary>
        public Int16 NumberOfUsers {
            get {
                bool blnValid = this.CheckSignature();
                return this.UsersLimit;
            }
            set {
                if (!this.IsLoaded)
                    throw new InvalidOperationException(StringTable.GetString(1560));
                this.UsersLimit = value;
                if (this.UsersLimit == 1)
                    this.ActiveFeatureFlags &= ~LicenseFeatureFlags.NumberOfUsersFlag;
                else
                    this.ActiveFeatureFlags |= LicenseFeatureFlags.NumberOfUsersFlag;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the license limits the number of users.
        /// </summary>
        public bool HasNumberOfUsers {
            get {
                this.CheckSignature();
                return ( ( this.ActiveFeatureFlags & LicenseFeatureFlags.NumberOfUsersFlag ) != 0 );
            }
        }

        /// <summary>
        /// Gets the maximum number of concurrent activations. Before you get the value,
        /// you should first check whether the license contains the permission with the
        /// <see cref="HasMaxInstances"/> property.
        /// </summary>
        public Int16 MaxInstances {
            get {
                bool blnValid = this.CheckSignature();
                return this.InstancesLimit;
            }
            set {
                if (!this.IsLoaded)
                    throw new InvalidOperationException(StringTable.GetString(1560));
                this.InstancesLimit = value;
                if (this.InstancesLimit >= 32767)
                    this.ActiveFeatureFlags &= ~LicenseFeatureFlags.MaxInstancesFlag;
                else
                    this.ActiveFeatureFlags |= LicenseFeatureFlags.MaxInstancesFlag;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the license contains the permission to set number
        /// of maximum concurrent activations.
        /// </summary>
        public bool HasMaxInstances {
            get {
                bool blnValid = this.CheckSignature();
                return ( ( this.ActiveFeatureFlags & LicenseFeatureFlags.MaxInstancesFlag ) != 0 );
            }
        }
        /// <summary>
        /// Returns a value indicating how much time an active license can be used.
        /// </summary>
        public Int16 MaxRuntime {
            get {
                bool blnValid = this.CheckSignature();
                return this.RuntimeLimit;
            }
            set {
                if (!this.IsLoaded)
                    throw new InvalidOperationException(StringTable.GetString(1560));
                this.RuntimeLimit = value;
                if (this.RuntimeLimit >= 32767)
                    this.ActiveFeatureFlags &= ~LicenseFeatureFlags.MaxRuntimeFlag;
                else
                    this.ActiveFeatureFlags |= LicenseFeatureFlags.MaxRuntimeFlag;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the license contains the permission to set
        /// runtime related restrictions.
        /// </summary>
        public bool HasMaxRuntime {
            get {
                bool blnValid = this.CheckSignature();
                return ( ( this.ActiveFeatureFlags & LicenseFeatureFlags.MaxRuntimeFlag ) != 0 );
            }
        }
    }
}
