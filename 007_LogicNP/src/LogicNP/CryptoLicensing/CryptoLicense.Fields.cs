using System;
using System.Reflection;
using ConfigStore;

namespace LogicNP.CryptoLicensing
{
    // Which license fields a license carries (CryptoLicense.FieldFlags).
    [Flags]
    public enum LicenseFieldFlags
    {
        None = 0,
        ID = 1 << 0,
        DateExpires = 1 << 1,
        MachineCode = 1 << 2,
        MaxActivations = 1 << 3,
        MaxUsageDays = 1 << 4,
        MaxUniqueUsageDays = 1 << 5,
        MaxExecutions = 1 << 6,
        MaxInstances = 1 << 7,
        MaxRuntime = 1 << 8,
        MaxCumulativeRuntime = 1 << 9,
        NumberOfUsers = 1 << 10,
    }

    [Flags]
    public enum ExtendedFieldFlags
    {
        None = 0,
        LicenseServerMachineCode = 1 << 0,
    }

    public partial class CryptoLicense
    {
        public LicenseFieldFlags FieldFlags
        {
            get
            {
                CheckSignature();
                LicenseFieldFlags f = LicenseFieldFlags.None;
                if (IssuedOn != DateTime.MinValue) f |= LicenseFieldFlags.ID;
                if (ExpiresOn != DateTime.MaxValue) f |= LicenseFieldFlags.DateExpires;
                if ((Features & LicenseFlags.MachineCode) != 0) f |= LicenseFieldFlags.MachineCode;
                if ((Features & LicenseFlags.Activations) != 0) f |= LicenseFieldFlags.MaxActivations;
                if ((Features & LicenseFlags.UsageDays) != 0) f |= LicenseFieldFlags.MaxUsageDays;
                if ((Features & LicenseFlags.UniqueUsageDays) != 0) f |= LicenseFieldFlags.MaxUniqueUsageDays;
                if ((Features & LicenseFlags.HasMaxExecutions) != 0) f |= LicenseFieldFlags.MaxExecutions;
                if ((Features & LicenseFlags.ValidateMaxInstances) != 0) f |= LicenseFieldFlags.MaxInstances;
                if ((Features & LicenseFlags.DeviceLimit) != 0) f |= LicenseFieldFlags.MaxRuntime;
                if ((Features & LicenseFlags.MaxUsers) != 0) f |= LicenseFieldFlags.MaxCumulativeRuntime;
                if ((Features & LicenseFlags.ValidateNoOfUsers) != 0) f |= LicenseFieldFlags.NumberOfUsers;
                return f;
            }
        }

        public ExtendedFieldFlags ExtendedFlags
        {
            get
            {
                return HasLicenseServerMachineCode ? ExtendedFieldFlags.LicenseServerMachineCode : ExtendedFieldFlags.None;
            }
        }

        // One bit per feature, bit 0 of byte 0 first; trailing zero bytes are not kept.
        public byte[] FeatureBits
        {
            get
            {
                CheckSignature();
                return FeatureData;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                int length = value == null ? 0 : value.Length;
                while (length > 0 && value[length - 1] == 0)
                    length--;
                if (length == 0)
                {
                    FeatureData = null;
                    Features &= ~LicenseFlags.FeatureData;
                }
                else
                {
                    FeatureData = new byte[length];
                    Array.Copy(value, FeatureData, length);
                    Features |= LicenseFlags.FeatureData;
                }
            }
        }

        public DateTime DateExpires
        {
            get
            {
                CheckSignature();
                return ExpiresOn;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                ExpiresOn = value;
            }
        }

        public string UserData
        {
            get
            {
                CheckSignature();
                return CustomerName;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                CustomerName = value;
                if (string.IsNullOrEmpty(value))
                    Features &= ~LicenseFlags.CustomerName;
            }
        }

        public TimeSpan FloatingLeasePeriod
        {
            get
            {
                CheckSignature();
                return TrialPeriod;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                TrialPeriod = value;
                if (TrialPeriod.Ticks <= 0)
                    Features &= ~LicenseFlags.TrialPeriod;
                else
                    Features |= LicenseFlags.TrialPeriod;
            }
        }

        public short MaxUsageDays
        {
            get { CheckSignature(); return MajorLimit; }
            set { MajorLimit = value; SetLimitFlag(value, LicenseFlags.UsageDays); }
        }

        public short MaxUniqueUsageDays
        {
            get { CheckSignature(); return MaxBuildNumber; }
            set { MaxBuildNumber = value; SetLimitFlag(value, LicenseFlags.UniqueUsageDays); }
        }

        public short MaxRuntime
        {
            get { CheckSignature(); return DeviceLimit; }
            set { DeviceLimit = value; SetLimitFlag(value, LicenseFlags.DeviceLimit); }
        }

        public short MaxCumulativeRuntime
        {
            get { CheckSignature(); return MaxUsers; }
            set { MaxUsers = value; SetLimitFlag(value, LicenseFlags.MaxUsers); }
        }

        // A limit of 0 or less, or 32767, means no limit.
        private void SetLimitFlag(short value, LicenseFlags flag)
        {
            if (!IsConfigured)
                throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
            if (value <= 0 || value >= 32767)
                Features &= ~flag;
            else
                Features |= flag;
        }

        public string ExplicitRunTimeLicenseCode
        {
            get
            {
                CheckSignature();
                return (Features & LicenseFlags.ProductCode) != 0 ? ProductCode : null;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                ProductCode = value;
                if (string.IsNullOrEmpty(value))
                    Features &= ~LicenseFlags.ProductCode;
                else
                    Features |= LicenseFlags.ProductCode;
            }
        }

        public AssemblyName HostAssemblyName
        {
            get
            {
                CheckSignature();
                return AssemblyName;
            }
            set
            {
                if (!IsConfigured)
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                AssemblyName = value;
                if (value == null)
                    Features &= ~LicenseFlags.AssemblyName;
                else
                    Features |= LicenseFlags.AssemblyName;
            }
        }

        public bool PerformHostAssemblyStrongNameVerification
        {
            get { CheckSignature(); return (Features & LicenseFlags.PerformHostAssemblyStrongNameVerification) != 0; }
            set { SetOptionFlag(value, LicenseFlags.PerformHostAssemblyStrongNameVerification); }
        }

        public bool EnableAntiDebuggerProtection
        {
            get { CheckSignature(); return (Features & LicenseFlags.EnableAntiDebuggerProtection) != 0; }
            set { SetOptionFlag(value, LicenseFlags.EnableAntiDebuggerProtection); }
        }

        private void SetOptionFlag(bool value, LicenseFlags flag)
        {
            if (!IsConfigured)
                throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
            if (value)
                Features |= flag;
            else
                Features &= ~flag;
        }

        public ServiceParamEncryptionMode ServiceParamEncryptionMode
        {
            get { return ParamEncryptionMode; }
            set { ParamEncryptionMode = value; }
        }

        public Exception PingLicenseService()
        {
            Exception exception = null;
            try
            {
                QueryWebService("Ping", new string[] { "und_LicenseAction" }, new string[] { ProxyPassword });
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            return exception;
        }
    }
}

