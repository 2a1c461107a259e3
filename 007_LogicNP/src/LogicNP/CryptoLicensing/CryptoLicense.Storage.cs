using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.InteropServices;
using ConfigStore;

namespace LogicNP.CryptoLicensing
{
    public partial class CryptoLicense
    {
        #region CustomInfo

        protected internal virtual byte[] LoadCustomInfo()
        {
            if (this.customInfoLoader != null)
            {
                LoadSaveCustomInfoEventArgs args = new LoadSaveCustomInfoEventArgs(null);
                this.customInfoLoader(this, args);
                if (args.HandledFlag)
                {
                    return args.PayloadData;
                }
            }
            string fileName = Base64Codec.Encode(this.LicenseCodeText + EmbeddedResourceReader.ReadString(6228));
            fileName = fileName.Trim(new char[] { '{', '}' });
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream(fileName, FileMode.Open, store))
                    {
                        byte[] array = new byte[fs.Length];
                        fs.Read(array, 0, array.Length);
                        return array;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        public event LoadSaveCustomInfoEventHandler OnLoadCustomInfo
        {
            add
            {
                LoadSaveCustomInfoEventHandler loadSaveInfoEventHandler;
                LoadSaveCustomInfoEventHandler loadSaveInfoEventHandler1 = this.customInfoLoader;
                do
                {
                    loadSaveInfoEventHandler = loadSaveInfoEventHandler1;
                    LoadSaveCustomInfoEventHandler loadSaveInfoEventHandler2 = (LoadSaveCustomInfoEventHandler)Delegate.Combine(loadSaveInfoEventHandler, value);
                    loadSaveInfoEventHandler1 = System.Threading.Interlocked.CompareExchange<LoadSaveCustomInfoEventHandler>(ref this.customInfoLoader, loadSaveInfoEventHandler2, loadSaveInfoEventHandler);
                }
                while (loadSaveInfoEventHandler1 != loadSaveInfoEventHandler);
            }
            remove
            {
                LoadSaveCustomInfoEventHandler loadSaveInfoEventHandler;
                LoadSaveCustomInfoEventHandler loadSaveInfoEventHandler1 = this.customInfoLoader;
                do
                {
                    loadSaveInfoEventHandler = loadSaveInfoEventHandler1;
                    LoadSaveCustomInfoEventHandler loadSaveInfoEventHandler2 = (LoadSaveCustomInfoEventHandler)Delegate.Remove(loadSaveInfoEventHandler, value);
                    loadSaveInfoEventHandler1 = System.Threading.Interlocked.CompareExchange<LoadSaveCustomInfoEventHandler>(ref this.customInfoLoader, loadSaveInfoEventHandler2, loadSaveInfoEventHandler);
                }
                while (loadSaveInfoEventHandler1 != loadSaveInfoEventHandler);
            }
        }

        public event LoadSaveCustomInfoEventHandler OnSaveCustomInfo
        {
            add
            {
                LoadSaveCustomInfoEventHandler loadSaveInfoEventHandler;
                LoadSaveCustomInfoEventHandler loadSaveInfoEventHandler1 = this.customInfoSaver;
                do
                {
                    loadSaveInfoEventHandler = loadSaveInfoEventHandler1;
                    LoadSaveCustomInfoEventHandler loadSaveInfoEventHandler2 = (LoadSaveCustomInfoEventHandler)Delegate.Combine(loadSaveInfoEventHandler, value);
                    loadSaveInfoEventHandler1 = System.Threading.Interlocked.CompareExchange<LoadSaveCustomInfoEventHandler>(ref this.customInfoSaver, loadSaveInfoEventHandler2, loadSaveInfoEventHandler);
                }
                while (loadSaveInfoEventHandler1 != loadSaveInfoEventHandler);
            }
            remove
            {
                LoadSaveCustomInfoEventHandler loadSaveInfoEventHandler;
                LoadSaveCustomInfoEventHandler loadSaveInfoEventHandler1 = this.customInfoSaver;
                do
                {
                    loadSaveInfoEventHandler = loadSaveInfoEventHandler1;
                    LoadSaveCustomInfoEventHandler loadSaveInfoEventHandler2 = (LoadSaveCustomInfoEventHandler)Delegate.Remove(loadSaveInfoEventHandler, value);
                    loadSaveInfoEventHandler1 = System.Threading.Interlocked.CompareExchange<LoadSaveCustomInfoEventHandler>(ref this.customInfoSaver, loadSaveInfoEventHandler2, loadSaveInfoEventHandler);
                }
                while (loadSaveInfoEventHandler1 != loadSaveInfoEventHandler);
            }
        }

        protected internal virtual void SaveCustomInfo(byte[] info)
        {
            if (this.customInfoSaver != null)
            {
                LoadSaveCustomInfoEventArgs args = new LoadSaveCustomInfoEventArgs(info);
                this.customInfoSaver(this, args);
                if (args.HandledFlag)
                {
                    return;
                }
            }
            string fileName = Base64Codec.Encode(this.LicenseCodeText + EmbeddedResourceReader.ReadString(6228));
            fileName = fileName.Trim(new char[] { '{', '}' });
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
                using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream(fileName, FileMode.Create, store))
                {
                    fs.Write(info, 0, info.Length);
                }
            }
            catch
            {
            }
        }

        #endregion CustomInfo

        #region EvaluationInfo

        public event LoadSaveEvaluationInfoEventHandler OnLoadEvaluationInfo
        {
            add
            {
                LoadSaveEvaluationInfoEventHandler loadSaveEvaluationInfoEventHandler;
                LoadSaveEvaluationInfoEventHandler loadSaveEvaluationInfoEventHandler1 = this.evaluationInfoLoader;
                do
                {
                    loadSaveEvaluationInfoEventHandler = loadSaveEvaluationInfoEventHandler1;
                    LoadSaveEvaluationInfoEventHandler loadSaveEvaluationInfoEventHandler2 = (LoadSaveEvaluationInfoEventHandler)Delegate.Combine(loadSaveEvaluationInfoEventHandler, value);
                    loadSaveEvaluationInfoEventHandler1 = System.Threading.Interlocked.CompareExchange<LoadSaveEvaluationInfoEventHandler>(ref this.evaluationInfoLoader, loadSaveEvaluationInfoEventHandler2, loadSaveEvaluationInfoEventHandler);
                }
                while (loadSaveEvaluationInfoEventHandler1 != loadSaveEvaluationInfoEventHandler);
            }
            remove
            {
                LoadSaveEvaluationInfoEventHandler loadSaveEvaluationInfoEventHandler;
                LoadSaveEvaluationInfoEventHandler loadSaveEvaluationInfoEventHandler1 = this.evaluationInfoLoader;
                do
                {
                    loadSaveEvaluationInfoEventHandler = loadSaveEvaluationInfoEventHandler1;
                    LoadSaveEvaluationInfoEventHandler loadSaveEvaluationInfoEventHandler2 = (LoadSaveEvaluationInfoEventHandler)Delegate.Remove(loadSaveEvaluationInfoEventHandler, value);
                    loadSaveEvaluationInfoEventHandler1 = System.Threading.Interlocked.CompareExchange<LoadSaveEvaluationInfoEventHandler>(ref this.evaluationInfoLoader, loadSaveEvaluationInfoEventHandler2, loadSaveEvaluationInfoEventHandler);
                }
                while (loadSaveEvaluationInfoEventHandler1 != loadSaveEvaluationInfoEventHandler);
            }
        }

        protected internal virtual byte[] LoadEvaluationInfo()
        {
            if (this.evaluationInfoLoader != null)
            {
                LoadSaveEvaluationInfoEventArgs args = new LoadSaveEvaluationInfoEventArgs(null);
                this.evaluationInfoLoader(this, args);
                if (args.HandledFlag)
                {
                    return args.PayloadData;
                }
            }
            string fileName = Base64Codec.Encode(this.LicenseCodeText);
            fileName = fileName.Trim(new char[] { '{', '}' });
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream(fileName, FileMode.Open, store))
                    {
                        byte[] array = new byte[fs.Length];
                        int nCount = fs.Read(array, 0, array.Length);
                        return array;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        public event LoadSaveEvaluationInfoEventHandler OnSaveEvaluationInfo
        {
            add
            {
                LoadSaveEvaluationInfoEventHandler loadSaveEvaluationInfoEventHandler;
                LoadSaveEvaluationInfoEventHandler loadSaveEvaluationInfoEventHandler1 = this.evaluationInfoSaver;
                do
                {
                    loadSaveEvaluationInfoEventHandler = loadSaveEvaluationInfoEventHandler1;
                    LoadSaveEvaluationInfoEventHandler loadSaveEvaluationInfoEventHandler2 = (LoadSaveEvaluationInfoEventHandler)Delegate.Combine(loadSaveEvaluationInfoEventHandler, value);
                    loadSaveEvaluationInfoEventHandler1 = System.Threading.Interlocked.CompareExchange<LoadSaveEvaluationInfoEventHandler>(ref this.evaluationInfoSaver, loadSaveEvaluationInfoEventHandler2, loadSaveEvaluationInfoEventHandler);
                }
                while (loadSaveEvaluationInfoEventHandler1 != loadSaveEvaluationInfoEventHandler);
            }
            remove
            {
                LoadSaveEvaluationInfoEventHandler loadSaveEvaluationInfoEventHandler;
                LoadSaveEvaluationInfoEventHandler loadSaveEvaluationInfoEventHandler1 = this.evaluationInfoSaver;
                do
                {
                    loadSaveEvaluationInfoEventHandler = loadSaveEvaluationInfoEventHandler1;
                    LoadSaveEvaluationInfoEventHandler loadSaveEvaluationInfoEventHandler2 = (LoadSaveEvaluationInfoEventHandler)Delegate.Remove(loadSaveEvaluationInfoEventHandler, value);
                    loadSaveEvaluationInfoEventHandler1 = System.Threading.Interlocked.CompareExchange<LoadSaveEvaluationInfoEventHandler>(ref this.evaluationInfoSaver, loadSaveEvaluationInfoEventHandler2, loadSaveEvaluationInfoEventHandler);
                }
                while (loadSaveEvaluationInfoEventHandler1 != loadSaveEvaluationInfoEventHandler);
            }
        }

        protected internal virtual void SaveEvaluationInfo(byte[] info)
        {
            if (this.evaluationInfoSaver != null)
            {
                LoadSaveEvaluationInfoEventArgs args = new LoadSaveEvaluationInfoEventArgs(info);
                this.evaluationInfoSaver(this, args);
                if (args.HandledFlag)
                {
                    return;
                }
            }
            string fileName = Base64Codec.Encode(this.LicenseCodeText);
            fileName = fileName.Trim(new char[] { '{', '}' });
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
                using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream(fileName, FileMode.Create, store))
                {
                    fs.Write(info, 0, info.Length);
                }
            }
            catch
            {
            }
        }

        #endregion EvaluationInfo

        #region Options

        #region IdValidation

        public string AllowedDomains
        {
            get
            {
                this.CheckSignature();
                return this.AllowedDomainsText;
            }
            set
            {
                if (!this.IsConfigured)
                {
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                }
                this.AllowedDomainsText = value;
                if (this.AllowedDomainsText != null && this.AllowedDomainsText.Length > 0)
                {        
                    this.Features |= LicenseFlags.EnableIdValidation;
                    return; 
                }

                this.Features &= ~LicenseFlags.EnableIdValidation;
            }
        }

        public bool HasAllowedDomains
        {
            get
            {
                this.CheckSignature();
                return ((this.Features & LicenseFlags.EnableIdValidation) != 0);
            }
        }       

        #endregion IdValidation

        #region ProfileName

        public string ProfileName
        {
            get
            {
                this.CheckSignature();
                return this.MachineCode2;
            }
        }

        public bool HasProfileName
        {
            get
            {
                this.CheckSignature();
                return ((this.ProfileOptions & EnvironmentFlags.HasProfileName) != 0);
            }
            set
            {
                if (!this.IsConfigured)
                {
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                }
                if (value)
                {
                    this.ProfileOptions |= EnvironmentFlags.HasProfileName;
                    return;
                }
                this.ProfileOptions &= ~EnvironmentFlags.HasProfileName;
            }
        }

        #endregion ProfileName

        #region CryptoLicensing Module Strong Name Verification

        public bool DetectDateRollback
        {
            get
            {
                this.CheckSignature();
                return ((this.Features & LicenseFlags.DetectDateRollback) != 0);
            }
            set
            {
                if (!this.IsConfigured)
                {
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                }
                if (value)
                {
                    this.Features |= LicenseFlags.DetectDateRollback;
                    return;
                }
                this.Features &= ~LicenseFlags.DetectDateRollback;
            }
        }

        public bool VerifyLocalTimeWithService
        {
            get
            {
                this.CheckSignature();
                return ((this.Features & LicenseFlags.VerifyLocalTimeWithService) != 0);
            }
            set
            {
                if (!this.IsConfigured)
                {
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                }
                if (value)
                {
                    this.Features |= LicenseFlags.VerifyLocalTimeWithService;
                    return;
                }
                this.Features &= ~LicenseFlags.VerifyLocalTimeWithService;
            }
        }

        [ComVisibleAttribute(false)]
        public bool PerformCryptoLicensingModuleStrongNameVerification
        {
            get
            {
                this.CheckSignature();
                return ((this.Features & LicenseFlags.PerformCryptoLicensingModuleStrongNameVerification) != 0);
            }
            set
            {
                if (!this.IsConfigured)
                {
                    throw new InvalidOperationException(EmbeddedResourceReader.ReadString(1563));
                }
                if (value)
                {
                    this.Features |= LicenseFlags.PerformCryptoLicensingModuleStrongNameVerification;
                    return;
                }
                this.Features &= ~LicenseFlags.PerformCryptoLicensingModuleStrongNameVerification;
            }
        }

        #endregion CryptoLicensing Module Strong Name Verification

        #region Misc Methods

        public void SetCustomInfo(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(EmbeddedResourceReader.ReadString(6241));
            }            
            this.CustomInfo.CustomInfo[key] = value;
            this.CustomInfo.Persist();
        }

        public bool TryGetCustomInfo(string key, out string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(EmbeddedResourceReader.ReadString(6241));
            }
            value = null;
            if (this.CustomInfo.CustomInfo.ContainsKey(key))
            {
                value = this.CustomInfo.CustomInfo[key];
                return true;
            }
            return false;
        }

        #endregion Misc Methods

        #endregion Options
    }
}
