/*
 * Reads, writes and deletes the license code in one of three stores picked by DefaultStorageMode:
 * a text file, a registry value, or a resource embedded in LicensedAssembly. Registry access
 * splits a path string into hive, subkey and optional value name, and when an attempt fails it
 * retries once per path returned by GetFallbackRegistryPath until that returns null. The copy
 * methods transfer settings and hand per-instance runtime state from one license object to
 * another. The remaining members set host-assembly flags, install the validation key and encrypt
 * service parameters. The storage methods catch their exceptions and report success only through
 * their boolean result.
 */
using System;
using System.Reflection;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Resources;
using System.ComponentModel;
using App.Support;

namespace LogicNP.CryptoLicensing {
	public partial class CryptoLicense {

		/// <summary>
		/// Algorithm identifier passed to LicenseCrypto.SignData when EncryptString signs
		/// parameters in PrivateKeyOnly mode.
		/// </summary>
		private const uint CALG_MD5 = 0x8003;

		[ComVisible(false)]
		public AssemblyName HostAssemblyName {
			get {
				ValidateOnce();
				return this.ProductAssemblyName;
			}
			// The setter works only after initialization; FlagP is kept in step with whether a
			// name is stored, and HasHostAssemblyName reads that flag.
			set {
				if (! this.IsInitialized)
					throw new InvalidOperationException(StringTable.GetString(1560));
				this.ProductAssemblyName = value;
				if (value == null) {
					this.features &= ~LicenseFlags.FlagP;
					return;
				}
				this.features |= LicenseFlags.FlagP;
			}
		}

		[ComVisible(false)]
		public bool HasHostAssemblyName {
			get {
				ValidateOnce();
				return (this.features & LicenseFlags.FlagP) != 0;
			}
		}

		[ComVisible(false)]
		public bool PerformHostAssemblyStrongNameVerification {
			get {
				ValidateOnce();
				return (this.features & LicenseFlags.FlagQ) != 0;
			}
			// The setter only toggles FlagQ in features; the getter runs ValidateOnce before
			// reading it.
			set {
				if (! this.IsInitialized)
					throw new InvalidOperationException(StringTable.GetString(1560));
				if (! value) {
					this.features &= ~LicenseFlags.FlagQ;
					return;
				}
				this.features |= LicenseFlags.FlagQ;
			}
		}

		public Assembly HostAssembly {
			get {
				return this.LicensedAssembly;
			}
			set {
				this.LicensedAssembly = value;
			}
		}

		[MethodImpl(MethodImplOptions.PreserveSig)]
		public virtual void CopySettingsFrom(CryptoLicense src) {
			CopyLicenseSettingsFrom(src);
			this.licenseKey = src.licenseKey;
			this.licensePayload = src.licensePayload;
			if (this.licensePayload != null)
				this.licensePayload.License = this;
			this.licenseDocument = src.licenseDocument;
			if (this.licenseDocument != null)
				this.licenseDocument.License = this;
			this.Status = src.Status;
			MoveStateFrom(src);
		}

		/// <summary>
		/// Each reference is nulled on src after it is taken, so only one instance holds the
		/// tracker, handlers and heartbeat thread and its stop event.
		/// </summary>
		private void MoveStateFrom(CryptoLicense src) {
			this.validationTracker = src.validationTracker;
			src.validationTracker = null;
			this.licenseEventHandler = src.licenseEventHandler;
			src.licenseEventHandler = null;
			this.validationChangedRaiser = src.validationChangedRaiser;
			src.validationChangedRaiser = null;
			this.heartBeatStopEvent = src.heartBeatStopEvent;
			this.heartBeatThread = src.heartBeatThread;
			src.heartBeatStopEvent = null;
			src.heartBeatThread = null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CopyLicenseSettingsFrom(CryptoLicense src) {
			this.features = src.features;
			this.ServiceLevelValue = src.ServiceLevelValue;
			this.StatusFlags = src.StatusFlags;
			this.FeatureSet = src.FeatureSet;
			// EncryptedPayload goes through StringUtil.CloneArray, while the other array and
			// object fields here are assigned directly.
			this.EncryptedPayload = StringUtil.CloneArray(src.EncryptedPayload);
			this.GeneratedTime = src.GeneratedTime;
			this.ExpiryDate = src.ExpiryDate;
			this.MachineCodeBytes = src.MachineCodeBytes;
			this.LicenseServerMachineCodeBytes = src.LicenseServerMachineCodeBytes;
			this.RuntimeUnitsLimit = src.RuntimeUnitsLimit;
			this.DataPayload = src.DataPayload;
			this.licenseBlob = src.licenseBlob;
			this.TrialDaysLimit = src.TrialDaysLimit;
			this.GracePeriodLimit = src.GracePeriodLimit;
			this.ReleaseLimit = src.ReleaseLimit;
			this.InstanceLimit = src.InstanceLimit;
			this.RuntimeLimit = src.RuntimeLimit;
			this.CumulativeRuntimeLimit = src.CumulativeRuntimeLimit;
			this.UserCountLimit = src.UserCountLimit;
			this.allowedDomains = src.allowedDomains;
			this.LeaseSpan = src.LeaseSpan;
			this.HeartBeatMinutes = src.HeartBeatMinutes;
			this.leaseExpiry = src.leaseExpiry;
			// AssemblyName.Clone gives this object its own copy, so later edits to either name do
			// not reach the other.
			if (src.ProductAssemblyName == null)
				this.ProductAssemblyName = null;
			else
				this.ProductAssemblyName = src.ProductAssemblyName.Clone() as AssemblyName;
			Dispose(true);
		}

		public LicenseStorageMode StorageMode {
			get {
				return this.DefaultStorageMode;
			}
			// Changing the store invalidates the current result, so the license has to be loaded
			// and validated again.
			set {
				this.DefaultStorageMode = value;
				this.Status = LicenseStatus.NotValidated;
				this.ValidationResult = ValidationState.Invalid;
				Dispose();
			}
		}

		[MethodImpl(MethodImplOptions.PreserveSig)]
		public virtual bool Load() {
			bool ret = false;
			try {
				if (this.DefaultStorageMode == LicenseStorageMode.ToFile) {
					using (StreamReader reader = File.OpenText(FileStoragePath)) {
						// Whitespace is stripped so line breaks in the file do not end up in
						// LicenseCode.
						this.LicenseCode = StringUtil.RemoveWhiteSpace(reader.ReadToEnd());
						ret = true;
					}
				}
				if (this.DefaultStorageMode == LicenseStorageMode.ToRegistry) {
					RegistryKey regKey = null;
					string valueName = null;
					string pathWithName = this.RegistryStoragePath;
					// The configured path is tried first; if nothing was read, the fallback path
					// is tried, and a path that GetFallbackRegistryPath does not rewrite ends the
					// loop after one attempt.
					do {
						try {
							if (TryOpenRegistryKey(ref regKey, ref valueName, pathWithName, false))
								using (regKey) {
									object obj = regKey.GetValue(valueName);
									// A binary value is decoded as UTF-8, which matches how Save
									// writes it; a string value is used directly.
									if (obj != null)
										if (obj is byte[]) {
											byte[] rawBytes = (byte[])obj;
											this.LicenseCode = StringUtil.RemoveWhiteSpace(Encoding.UTF8.GetString(rawBytes, 0, rawBytes.Length));
											ret = true;
										}
										else if (obj is string) {
											this.LicenseCode = StringUtil.RemoveWhiteSpace((string)obj);
											ret = true;
										}
								}
						}
						catch {}
						if (ret)
							break;
						pathWithName = GetFallbackRegistryPath(pathWithName);
					} while (pathWithName != null);
				}
				if (this.DefaultStorageMode == LicenseStorageMode.FromAssembly) {
					string resourcePath = this.ConfigName;
					Verify();
					// Without a comma, ConfigName is read as a manifest resource name and the
					// stream is decoded as ASCII; with a comma, the text before it (minus the text
					// of string 2954) becomes the ResourceManager base name, and the text after it
					// becomes the resource key.
					int promarkIndex = resourcePath.IndexOf(',');
					if (promarkIndex == -1) {
						Stream stream = this.LicensedAssembly.GetManifestResourceStream(resourcePath);
						if (stream != null) {
							StreamReader reader = new StreamReader(stream, Encoding.ASCII);
							this.LicenseCode = reader.ReadToEnd();
							reader.Close(); stream.Close();
							ret = true;
						}
					}
					else {
						string assemblyName = resourcePath.Substring(0, promarkIndex);
						assemblyName = assemblyName.Replace(StringTable.GetString(2954), "");
						string resourceKey = resourcePath.Substring(promarkIndex + 1);
						ResourceManager resManager = new ResourceManager(assemblyName, this.LicensedAssembly);
						this.LicenseCode = resManager.GetObject(resourceKey) as string;
						resManager.ReleaseAllResources();
						ret = true;
					}
				}
			}
			catch {}
			return ret;
		}

		/// <summary>
		/// Every occurrence of the text of string 2975 is replaced, not only the leading one; a
		/// path that does not start with it gets null, which stops the retry loops.
		/// </summary>
		private string GetFallbackRegistryPath(string regPath) {
			if (regPath.StartsWith(StringTable.GetString(2975)))
				return regPath.Replace(StringTable.GetString(2975), StringTable.GetString(2996));
			return null;
		}
		
		[MethodImpl(MethodImplOptions.PreserveSig)]
		public virtual bool Save() {
			bool ret = false;
			try {
				if (this.DefaultStorageMode == LicenseStorageMode.ToFile) {
					// File.CreateText replaces any existing file at the path.
					using (StreamWriter writer = File.CreateText(FileStoragePath)) {
						writer.Write(this.licenseKey);
						ret = true;
					}
				}
				if (this.DefaultStorageMode == LicenseStorageMode.ToRegistry) {
					RegistryKey regKey = null;
					string valueName = null;
					string pathWithName = this.RegistryStoragePath;
					do {
						try {
							if (TryOpenRegistryKey(ref regKey, ref valueName, pathWithName, true))
								using (regKey) {
									byte[] rawBytes = Encoding.UTF8.GetBytes(this.licenseKey);
									regKey.SetValue(valueName, rawBytes);
									ret = true;
								}
						}
						catch {}
						if (ret)
							break;
						pathWithName = GetFallbackRegistryPath(pathWithName);
					} while (pathWithName != null);
				}
				if (this.DefaultStorageMode == LicenseStorageMode.FromAssembly)
					throw new InvalidOperationException(StringTable.GetString(3051));
			}
			catch {}
			return ret;
		}

		[MethodImpl(MethodImplOptions.PreserveSig)]
		public virtual bool Remove() {
			bool ret = false;
			try {
				if (this.DefaultStorageMode == LicenseStorageMode.ToFile) {
					try {
						if (File.Exists(FileStoragePath)) {
							File.Delete(FileStoragePath);
							ret = true;
						}
					}
					catch {}
				}
				if (this.DefaultStorageMode == LicenseStorageMode.ToRegistry) {
					RegistryKey regKey = null;
					string valueName = null;
					string pathWithName = this.RegistryStoragePath;
					do {
						try {
							// forWrite is true here, so CreateSubKey may create the subkey even
							// though this is a removal.
							if (TryOpenRegistryKey(ref regKey, ref valueName, pathWithName, true))
								using (regKey) {
									regKey.DeleteValue(valueName, false);
									ret = true;
								}
						}
						catch {}
						if (ret)
							break;
						pathWithName = GetFallbackRegistryPath(pathWithName);
					} while (pathWithName != null);
				}
			}
			catch {}
			return ret;
		}

		private string BuildFileStoragePath() {
			string path, appName;
			
			try {
				// GetExecutingAssembly returns the assembly containing this code, not the
				// application's entry assembly; the file gets that assembly's name plus the suffix
				// in string 3164.
				path = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
				appName = Path.GetFileNameWithoutExtension(path);
				path = Path.GetDirectoryName(path);
				path = Path.Combine(path, appName + StringTable.GetString(3164));
				return path;
			}
			catch {}
			
			return String.Empty;
		}

		/// <summary>
		/// The default path contains the URL-encoded ConfigSecret, so it depends on ValidationKey
		/// having been set before RegistryStoragePath is first read.
		/// </summary>
		private string BuildRegistryStoragePath() {
			string regPath;
			
			try {
				regPath = StringUtil.UrlEncode(this.ConfigSecret);
				regPath = StringTable.GetString(3181) + regPath + StringTable.GetString(3204);
				return regPath;
			}
			catch {}

			return String.Empty;
		}

		public string FileStoragePath {
			get {
				// The built path is cached in ConfigPath; an empty result from a failed build is
				// rebuilt on the next read.
				if (this.ConfigPath == null || this.ConfigPath.Length == 0)
					this.ConfigPath = BuildFileStoragePath();
				return this.ConfigPath;
			}
			set {
				this.ConfigPath = value;
			}
		}

		public string AssemblyStoragePath {
			get {
				return this.ConfigName;
			}
			set {
				this.ConfigName = value;
			}
		}

		private bool TryOpenRegistryKey(ref RegistryKey regKey, ref string valueName,
			string path, bool forWrite) {
			int lastIndexOfBSlash;
			int lastIndexOfVSlash;
			
			try {
				// A path without any backslash is rejected before the '@' split is done.
				lastIndexOfBSlash = path.LastIndexOf('\\');
				if (lastIndexOfBSlash == -1)
					return false;

				// Text after the last '@' is the value name, so "A\B@C" yields value "C" under
				// subkey path "A\B"; without '@' the empty value name is used.
				lastIndexOfVSlash = path.LastIndexOf('@');
				if (lastIndexOfVSlash == -1)
					valueName = String.Empty;
				else {
					valueName = path.Substring(lastIndexOfVSlash+1);
					path = path.Substring(0, lastIndexOfVSlash);
				}

				// Each hive has two accepted prefixes; five characters are stripped for the first
				// three hives and four for Users.
				if (path.StartsWith(StringTable.GetString(3235)) || 
					path.StartsWith(StringTable.GetString(3244))) {
					regKey = Registry.LocalMachine;
					path = path.Substring(5);
				}
				else if (path.StartsWith(StringTable.GetString(3281)) || 
					path.StartsWith(StringTable.GetString(3290))) {
					regKey = Registry.ClassesRoot;
					path = path.Substring(5);
				}
				else if (path.StartsWith(StringTable.GetString(3325)) || 
					path.StartsWith(StringTable.GetString(3334))) {
					regKey = Registry.CurrentUser;
					path = path.Substring(5);
				}
				else if (path.StartsWith(StringTable.GetString(3369)) ||
					path.StartsWith(StringTable.GetString(3376))) {
					regKey = Registry.Users;
					path = path.Substring(4);
				}
				else return false;
				
				// Reads open the subkey read-only and fail if it is missing; writes create it.
				// Callers dispose regKey through their using block.
				if (forWrite)
					regKey = regKey.CreateSubKey(path);
				else
					regKey = regKey.OpenSubKey(path, false);
				
				return regKey != null;
			}
			catch {}
			
			return false;
		}

		public string RegistryStoragePath {
			get {
				// The built path is cached in ConfigKey, so later changes to ValidationKey do not
				// alter a registry path that has already been built.
				if (this.ConfigKey == null || this.ConfigKey.Length == 0)
					this.ConfigKey = BuildRegistryStoragePath();
				return this.ConfigKey;
			}
			set {
				this.ConfigKey = value;
			}
		}

		public string ValidationKey {
			get {
				return this.ConfigSecret;
			}
			// The current validation is dropped first; the key and ConfigSecret change only when
			// the Base64 decodes to non-empty bytes, and license state is reset if validation then
			// fails.
			set {
				if (StringUtil.IsNullOrEmpty(value))
					throw new ArgumentException(StringTable.GetString(3397));

				this.Status = LicenseStatus.NotValidated;
				this.ValidationResult = ValidationState.Invalid;
				Dispose();

				try {
					if (value == null)
						value = String.Empty;
					value = value.Trim();
					byte[] rawKeyBytes = Convert.FromBase64String(value);
					if (! StringUtil.IsNullOrEmpty(rawKeyBytes)) {
						this.publicKeyData = rawKeyBytes;
						this.ConfigSecret = value;
					}
					if (! ValidateOnce())
						ResetLicenseState();
				}
				catch {
					this.publicKeyData = null;
					return;
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
        public void RevertNotifyLicenseValidated() {
			GetValidationNotifier().RevertNotification();
        }

		[MethodImpl(MethodImplOptions.PreserveSig)]
		public bool IsEvaluationLicense() {
			ValidateOnce();
			if (this.ValidationResult != ValidationState.Evaluation)
				return true;
			return (this.features & LicenseFlags.PrecalculateFailure) != 0;
		}

		[MethodImpl(MethodImplOptions.PreserveSig)]
		public bool IsEvaluationExpired() {
			if (Status != LicenseStatus.Valid)
				return true;
			return (this.Status & LicenseStatus.EvaluationExpired) != 0;
		}

		/// <summary>
		/// Chooses how EncryptString transforms parameters sent to the service.
		/// </summary>
		public ServiceParamEncryptionMode ServiceParamEncryptionMode {
			get {
				return this.paramEncryptionMode;
			}
			set {
				this.paramEncryptionMode = value;
			}
		}

		[MethodImpl(MethodImplOptions.PreserveSig)]
		public string EncryptString(string str) {
			if (this.paramEncryptionMode == ServiceParamEncryptionMode.None)
				return str;
			if (StringUtil.IsNullOrEmpty(str))
				return String.Empty;

			byte[] rawBytes = Encoding.UTF8.GetBytes(str);
			if (this.paramEncryptionMode == ServiceParamEncryptionMode.PrivateKeyOnly) {
				// The output is the MD5 signature followed by data encrypted with publicKeyData,
				// the two joined and then Base64-encoded.
				byte[] signature = LicenseCrypto.SignData(rawBytes, CALG_MD5);
				byte[] encrypted = CipherProvider.EncryptData(rawBytes, this.publicKeyData);
				byte[] pair = StringUtil.ConcatBytes(new byte[][] {signature, encrypted});
				return Convert.ToBase64String(pair);
			}

			// The return value of DataEncrypt is not used; the output is rawBytes as they stand
			// after the call, Base64-encoded.
			StringUtil.DataEncrypt(rawBytes);
			return Convert.ToBase64String(rawBytes);
		}
	}
}
