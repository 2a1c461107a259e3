using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Reflection;
using System.Text;
using ConfigStore;
using Licensing;
using StringTable = App.Resources.StringTable;

namespace LogicNP.CryptoLicensing
{
    public partial class CryptoLicense : IDisposable
    {
        private UsageTracker usageInfo;
        private CustomInfoStore customInfo;
        private string deactivationRecordId;

        // The evaluation data of this license: usage days, executions and run time.
        internal UsageTracker UsageInfo
        {
            get
            {
                if (usageInfo == null)
                    usageInfo = new UsageTracker(this);
                return usageInfo;
            }
        }

        internal CustomInfoStore CustomInfo
        {
            get
            {
                if (customInfo == null)
                {
                    customInfo = new CustomInfoStore(this);
                    customInfo.EnsureLoaded();
                }
                return customInfo;
            }
        }

        public string FileStoragePath { get; set; }

        public string LicenseServiceSettingsFilePath
        {
            get { return ProxyPassword; }
            set { ProxyPassword = value; }
        }

        public long ID
        {
            get
            {
                CheckSignature();
                if (IssuedOn == DateTime.MinValue)
                    return 0;
                return IssuedOn.ToFileTime();
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                IssuedOn = DateTime.FromFileTime(value);
            }
        }

        public short MaxActivations
        {
            get
            {
                CheckSignature();
                return BuildLimit;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                BuildLimit = value;
                if (BuildLimit == short.MaxValue)
                    Features &= ~LicenseFlags.Activations;
                else
                    Features |= LicenseFlags.Activations;
            }
        }

        public bool HasFloatingLeasePeriod
        {
            get
            {
                CheckSignature();
                return (Features & LicenseFlags.TrialPeriod) != 0;
            }
        }

        public bool HasSeparateRuntimeLicense
        {
            get
            {
                CheckSignature();
                return (Features & LicenseFlags.ActivationData) != 0;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                ActivationData = null;
                if (value)
                    Features |= LicenseFlags.ActivationData;
                else
                    Features &= ~LicenseFlags.ActivationData;
            }
        }

        // Checks the signature of the license code with the validation key and reads the license
        // record it holds: the code is the record followed by its signature.
        internal bool ValidateSignature(ref string errorString)
        {
            if (Base64Codec.IsNullOrEmpty(LicenseCodeText) || Base64Codec.IsNullOrEmpty(ValidationKey))
                return false;

            KeyBytes = Convert.FromBase64String(ValidationKey);
            byte[] code = Convert.FromBase64String(LicenseCodeText);
            int signatureLength = HashProvider.GetKeyLength(KeyBytes);
            if (code.Length <= signatureLength + 4)
                return false;

            byte[] data, signature;
            Base64Codec.SplitByteArray(code, out data, out signature, code.Length - signatureLength);
            if (!HashProvider.VerifyHash(KeyBytes, data, signature))
                return false;

            DeserializeLicense(data, signatureLength);
            return true;
        }

        // Reads a record in the order SerializeLicense writes it.
        internal void DeserializeLicense(byte[] data, int signatureLength)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
            Features = (LicenseFlags)r.ReadUInt32();
            if ((Features & LicenseFlags.FeatureSet) != 0) FeatureSet = (LicenseFeatures)r.ReadInt32();
            if ((Features & LicenseFlags.IssuedOn) != 0) IssuedOn = DateTime.FromFileTime(r.ReadInt64());
            if ((Features & LicenseFlags.ExpiresOn) != 0) ExpiresOn = DateTime.FromFileTime(r.ReadInt64());
            if ((Features & LicenseFlags.ExtraData) != 0) ExtraData = r.ReadBytes(r.ReadInt16());
            if ((Features & LicenseFlags.BuildLimit) != 0) BuildLimit = r.ReadInt16();
            if ((Features & LicenseFlags.MajorLimit) != 0) MajorLimit = r.ReadInt16();
            if ((Features & LicenseFlags.MaxBuildNumber) != 0) MaxBuildNumber = r.ReadInt16();
            if ((Features & LicenseFlags.MaxRevisionNumber) != 0) MaxRevisionNumber = r.ReadInt16();
            if ((Features & LicenseFlags.InstanceLimit) != 0) InstanceLimit = r.ReadByte();
            if ((Features & LicenseFlags.DeviceLimit) != 0) DeviceLimit = r.ReadInt16();
            if ((Features & LicenseFlags.MaxUsers) != 0) MaxUsers = r.ReadInt16();
            if ((Features & LicenseFlags.MaxCopies) != 0) MaxCopies = r.ReadInt16();
            if ((Features & LicenseFlags.CustomerName) != 0) CustomerName = Encoding.UTF8.GetString(r.ReadBytes(r.ReadUInt16()));
            if ((Features & LicenseFlags.ActivationData) != 0) ActivationData = r.ReadBytes(signatureLength);
            if ((Features & LicenseFlags.AssemblyName) != 0)
            {
                AssemblyFlags = (AssemblyInfoFlags)r.ReadByte();
                AssemblyName = new AssemblyName();
                if ((AssemblyFlags & AssemblyInfoFlags.Name) != 0) AssemblyName.Name = r.ReadString();
                int major = (AssemblyFlags & AssemblyInfoFlags.Major) != 0 ? r.ReadInt32() : 0;
                int minor = (AssemblyFlags & AssemblyInfoFlags.Minor) != 0 ? r.ReadInt32() : 0;
                int build = (AssemblyFlags & AssemblyInfoFlags.Build) != 0 ? r.ReadInt32() : 0;
                int revision = (AssemblyFlags & AssemblyInfoFlags.Revision) != 0 ? r.ReadInt32() : 0;
                AssemblyName.Version = new Version(major, minor, build, revision);
                if ((AssemblyFlags & AssemblyInfoFlags.PublicKeyToken) != 0) AssemblyName.SetPublicKeyToken(r.ReadBytes(8));
            }
            if ((Features & LicenseFlags.AllowedDomains) != 0) AllowedDomainsText = Encoding.UTF8.GetString(r.ReadBytes(r.ReadUInt16()));
            if ((Features & LicenseFlags.FeatureData) != 0) FeatureData = r.ReadBytes(r.ReadByte());
            if ((Features & LicenseFlags.TrialPeriod) != 0) TrialPeriod = new TimeSpan(r.ReadInt64());
            if ((Features & LicenseFlags.ProductCode) != 0) ProductCode = Encoding.UTF8.GetString(r.ReadBytes(r.ReadUInt16()));
            if ((Features & LicenseFlags.HeartBeat) != 0) HeartBeatMinutes = r.ReadInt32();
            if ((Features & LicenseFlags.DateCheck) != 0) DateCheck = (DateCheckMode)r.ReadByte();
            if ((Features & LicenseFlags.ProfileOptions) != 0) ProfileOptions = (EnvironmentFlags)r.ReadByte();
            if ((ProfileOptions & EnvironmentFlags.LastHeartBeat) != 0) lastHeartBeat = DateTime.FromFileTime(r.ReadInt64());
            if ((ProfileOptions & EnvironmentFlags.Hash) != 0) Hash = r.ReadBytes(r.ReadInt16());
            if ((ProfileOptions & EnvironmentFlags.MachineCode) != 0) MachineCode2 = Encoding.UTF8.GetString(r.ReadBytes(r.ReadUInt16()));
            if ((ProfileOptions & EnvironmentFlags.LongCustomerName) != 0) CustomerName = Encoding.UTF8.GetString(r.ReadBytes((int)r.ReadUInt32()));
        }

        private void OnLicenseResponse(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
                using (WebResponse response = request.EndGetResponse(asynchronousResult))
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    responseText = reader.ReadToEnd();
            }
            catch (Exception e)
            {
                ErrorsByStatus[LicenseStatus.NotValidated] = e;
            }
            finally
            {
                requestCompleted.Set();
            }
        }

        internal bool IsLocalTimeValid()
        {
            try
            {
                string[] paramKeys = { "und_LicenseAction" };
                string[] paramValues = { ProxyPassword };
                string result = QueryWebService(". UpdateLocalTime", paramKeys, paramValues);
                if (!Base64Codec.IsNullOrEmpty(result))
                {
                    result = DecryptString(result);
                    if (!Base64Codec.IsNullOrEmpty(result))
                    {
                        DateTime serverTime = DateTime.FromFileTimeUtc(long.Parse(result));
                        DateTime localTime = DateTime.UtcNow;
                        if (Math.Abs((serverTime - localTime).TotalHours) <= 4)
                            return true;
                        throw new Exception(string.Format(
                            "Server time: {1:U}\nLocal time: {0:U}\n\nYour system time is off by more than 4 hours.",
                            localTime, serverTime));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorsByStatus[LicenseStatus.LocalTimeInvalid] = ex;
            }
            return false;
        }

        public void Dispose()
        {
            StopFloatingHeartBeat();
            StopLeaseMonitor(true);
            StopRunTimeCounter();
            StopCumulativeCounter();
            DeregisterFloatingLicense();
        }

        public virtual void CopySettingsFrom(CryptoLicense src)
        {
            CopyLicenseSettingsFrom(src);
            this.LicenseCodeText = src.LicenseCodeText;
            this.LicenseStatus = src.LicenseStatus;
            this.ValidationState = src.ValidationState;
        }

        public void CopyLicenseSettingsFrom(CryptoLicense src)
        {
            this.Features = src.Features;
            this.FeatureSet = src.FeatureSet;
            this.FeatureData = src.FeatureData;
            this.IssuedOn = src.IssuedOn;
            this.ExpiresOn = src.ExpiresOn;
            this.ExtraData = src.ExtraData;
            this.CustomerName = src.CustomerName;
            this.BuildLimit = src.BuildLimit;
            this.MajorLimit = src.MajorLimit;
            this.MaxBuildNumber = src.MaxBuildNumber;
            this.MaxRevisionNumber = src.MaxRevisionNumber;
            this.InstanceLimit = src.InstanceLimit;
            this.DeviceLimit = src.DeviceLimit;
            this.MaxUsers = src.MaxUsers;
            this.MaxCopies = src.MaxCopies;
            this.ActivationData = src.ActivationData;
            this.AllowedDomainsText = src.AllowedDomainsText;
            this.TrialPeriod = src.TrialPeriod;
            this.ProductCode = src.ProductCode;
            this.HeartBeatMinutes = src.HeartBeatMinutes;
            this.DateCheck = src.DateCheck;
            this.ProfileOptions = src.ProfileOptions;
            this.lastHeartBeat = src.lastHeartBeat;
            this.Hash = src.Hash;
            this.MachineCode2 = src.MachineCode2;
            // AssemblyName is cloned so that later edits to either license's host name do not
            // affect the other.
            if (src.AssemblyName == null)
                this.AssemblyName = null;
            else
                this.AssemblyName = src.AssemblyName.Clone() as AssemblyName;
        }

        public virtual bool Load()
        {
            bool ret = false;
            try
            {
                if (StorageMode == LicenseStorageMode.ToFile)
                {
                    using (StreamReader reader = File.OpenText(FileStoragePath))
                    {
                        this.LicenseCode = reader.ReadToEnd();
                        ret = true;
                    }
                }
                if (StorageMode == LicenseStorageMode.ToIsolatedStorage)
                {
                    using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
                    using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream(IsolatedStoragePath, FileMode.Open, store)))
                    {
                        this.LicenseCode = reader.ReadToEnd();
                        ret = true;
                    }
                }
                if (StorageMode == LicenseStorageMode.FromAssembly)
                {
                    FindHostAssembly();
                    Stream stream = LicenseAssembly.GetManifestResourceStream(AssemblyStoragePath);
                    if (stream != null)
                    {
                        using (StreamReader reader = new StreamReader(stream, Encoding.ASCII))
                            this.LicenseCode = reader.ReadToEnd();
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorsByStatus[LicenseStatus.NotValidated] = e;
            }
            return ret;
        }

        public virtual bool Save()
        {
            bool ret = false;
            try
            {
                if (StorageMode == LicenseStorageMode.ToFile)
                {
                    using (StreamWriter writer = File.CreateText(FileStoragePath))
                    {
                        writer.Write(this.LicenseCodeText);
                        ret = true;
                    }
                }
                if (StorageMode == LicenseStorageMode.ToIsolatedStorage)
                {
                    using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
                    using (StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream(IsolatedStoragePath, FileMode.Create, store)))
                    {
                        writer.Write(this.LicenseCodeText);
                        ret = true;
                    }
                }
                // Embedded resources cannot be written. The exception is caught below, so Save
                // returns false instead of throwing.
                if (StorageMode == LicenseStorageMode.FromAssembly)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(3822));
            }
            catch (Exception e)
            {
                ErrorsByStatus[LicenseStatus.NotValidated] = e;
            }
            return ret;
        }

        void EnsureRecordId()
        {
            if (deactivationRecordId == null)
                deactivationRecordId = Base64Codec.Encode(LicenseCodeText).Trim('{', '}');
        }

        internal bool IsDeactivated()
        {
            try
            {
                EnsureRecordId();
                return IsDeactivationRecordPresent(deactivationRecordId);
            }
            catch
            {
            }
            return false;
        }

        public virtual bool IsDeactivationRecordPresent(string recordID)
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("CLSID\\{" + recordID);
                if (key != null)
                {
                    key.Close();
                    return true;
                }
            }
            catch
            {
            }

            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Classes\\CLSID\\{" + recordID);
                if (key != null)
                {
                    key.Close();
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        public bool DeleteDeactivationRecord()
        {
            try
            {
                EnsureRecordId();
                return DeleteDeactivationRecord(deactivationRecordId);
            }
            catch
            {
            }
            return false;
        }

        public virtual bool DeleteDeactivationRecord(string recordID)
        {
            bool successful1 = false;

            bool successful2 = false;
            try
            {
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey("CLSID\\{" + recordID, false);
                successful1 = true;
            }
            catch
            {
            }

            try
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKey("Software\\Classes\\CLSID\\{" + recordID, false);
                successful2 = true;
            }
            catch
            {
            }

            if (!successful1) return successful2;

            return true;
        }

        public int GetCurrentActivationCount()
        {
            int result = int.MaxValue;
            try
            {
                string[] paramNames = new string[]
                {
                    StringTable.ReadString(1691),
                    StringTable.ReadString(1714),
                    StringTable.ReadString(1749)
                };
                string[] paramValues = new string[]
                {
                    EncryptString(LicenseCodeText + StringTable.ReadString(1433) + ProductCode),
                    Convert.ToBase64String(GetLocalMachineCode()),
                    ProxyPassword
                };
                string response = QueryWebService(StringTable.ReadString(2323), paramNames, paramValues);
                if (!Base64Codec.IsNullOrEmpty(response))
                {
                    response = DecryptString(response);
                    if (!Base64Codec.IsNullOrEmpty(response))
                        result = int.Parse(response);
                }
            }
            catch (Exception ex)
            {
                ErrorsByStatus[LicenseStatus.NotValidated] = ex;
            }
            return result;
        }
    }
}
