/*
 * Persists per-license custom data and evaluation data, and exposes license option flags. For each
 * kind of data, handlers registered on the load or save events get the first chance to handle it.
 * If none sets HandledFlag, the data goes to a file in the user's isolated storage for the
 * assembly, named from a Base64Codec encoding of the license code text. Every event's add and
 * remove use a compare-exchange retry loop, so handlers registered from several threads at once
 * are not lost. Option getters call CheckSignature before reading bits in Features or
 * ProfileOptions, and setters throw unless IsConfigured is true.
 */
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

        /// <summary>
        /// Returns the stored custom-info bytes, or null when nothing could be read. An
        /// OnLoadCustomInfo handler that sets HandledFlag wins, and its PayloadData is returned as
        /// is, even when that is null.
        /// </summary>
        protected internal virtual byte[] LoadCustomInfo()
        {
            if (this.customInfoLoader != null)
            {
                // The args start with a null payload, which a handler is expected to fill.
                LoadSaveCustomInfoEventArgs args = new LoadSaveCustomInfoEventArgs(null);
                // Invoking the multicast delegate runs every registered handler in order on the
                // same args object, so a later handler can overwrite the PayloadData or
                // HandledFlag left by an earlier one.
                this.customInfoLoader(this, args);
                if (args.HandledFlag)
                {
                    return args.PayloadData;
                }
            }
            // The file name is the license code text with an embedded resource string appended,
            // then encoded by Base64Codec. SaveCustomInfo builds the name the same way, so the two
            // must change together.
            string fileName = Base64Codec.Encode(this.LicenseCodeText + EmbeddedResourceReader.ReadString(6228));
            // Trim strips braces only at the start and end of the name, not inside it.
            fileName = fileName.Trim(new char[] { '{', '}' });
            try
            {
                // This store is scoped to the current user and the calling assembly, so a
                // different user or assembly opens different files.
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    // FileMode.Open throws when the file is missing. The empty catch turns that,
                    // and any other failure, into the null return below.
                    using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream(fileName, FileMode.Open, store))
                    {
                        // The buffer is sized to the whole file and filled by a single Read call
                        // whose return count is not checked.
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

        /// <summary>
        /// Adds or removes handlers without a lock. Each loop reads the current delegate, builds
        /// the combined or reduced delegate, and publishes it only if the field is still unchanged.
        /// Otherwise it retries with the value another thread wrote.
        /// </summary>
        public event LoadSaveCustomInfoEventHandler OnLoadCustomInfo
        {
            add
            {
                LoadSaveCustomInfoEventHandler comparand;
                LoadSaveCustomInfoEventHandler current = this.customInfoLoader;
                do
                {
                    comparand = current;
                    LoadSaveCustomInfoEventHandler updated = (LoadSaveCustomInfoEventHandler)Delegate.Combine(comparand, value);
                    // CompareExchange returns the value the field held before the call. When that
                    // equals comparand, the swap took place and the loop ends.
                    current = System.Threading.Interlocked.CompareExchange<LoadSaveCustomInfoEventHandler>(ref this.customInfoLoader, updated, comparand);
                }
                while (current != comparand);
            }
            remove
            {
                LoadSaveCustomInfoEventHandler comparand;
                LoadSaveCustomInfoEventHandler current = this.customInfoLoader;
                do
                {
                    comparand = current;
                    // Delegate.Remove drops the last occurrence of the handler's invocation list.
                    // Removing a handler that was never added leaves the field as it was.
                    LoadSaveCustomInfoEventHandler updated = (LoadSaveCustomInfoEventHandler)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange<LoadSaveCustomInfoEventHandler>(ref this.customInfoLoader, updated, comparand);
                }
                while (current != comparand);
            }
        }

        /// <summary>
        /// Uses the same retry pattern as OnLoadCustomInfo, but on the saver field that
        /// SaveCustomInfo invokes.
        /// </summary>
        public event LoadSaveCustomInfoEventHandler OnSaveCustomInfo
        {
            add
            {
                LoadSaveCustomInfoEventHandler comparand;
                LoadSaveCustomInfoEventHandler current = this.customInfoSaver;
                do
                {
                    comparand = current;
                    LoadSaveCustomInfoEventHandler updated = (LoadSaveCustomInfoEventHandler)Delegate.Combine(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange<LoadSaveCustomInfoEventHandler>(ref this.customInfoSaver, updated, comparand);
                }
                while (current != comparand);
            }
            remove
            {
                LoadSaveCustomInfoEventHandler comparand;
                LoadSaveCustomInfoEventHandler current = this.customInfoSaver;
                do
                {
                    comparand = current;
                    LoadSaveCustomInfoEventHandler updated = (LoadSaveCustomInfoEventHandler)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange<LoadSaveCustomInfoEventHandler>(ref this.customInfoSaver, updated, comparand);
                }
                while (current != comparand);
            }
        }

        /// <summary>
        /// Stores custom-info bytes. If an OnSaveCustomInfo handler sets HandledFlag, no file is
        /// written. Otherwise info goes to the same isolated-storage file that LoadCustomInfo
        /// reads.
        /// </summary>
        protected internal virtual void SaveCustomInfo(byte[] info)
        {
            if (this.customInfoSaver != null)
            {
                // The args wrap info so that a handler can store it elsewhere.
                LoadSaveCustomInfoEventArgs args = new LoadSaveCustomInfoEventArgs(info);
                this.customInfoSaver(this, args);
                if (args.HandledFlag)
                {
                    return;
                }
            }
            // This must produce exactly the name that LoadCustomInfo builds, or saved data will
            // not be found on load.
            string fileName = Base64Codec.Encode(this.LicenseCodeText + EmbeddedResourceReader.ReadString(6228));
            fileName = fileName.Trim(new char[] { '{', '}' });
            try
            {
                // FileMode.Create truncates an existing file, so each save replaces the earlier
                // contents rather than appending to them.
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
                using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream(fileName, FileMode.Create, store))
                {
                    // A null info throws here, the catch swallows it, and nothing is written.
                    fs.Write(info, 0, info.Length);
                }
            }
            catch
            {
            }
        }

        #endregion CustomInfo

        #region EvaluationInfo

        /// <summary>
        /// Uses the same lock-free add/remove loop as the custom-info events, applied to the
        /// evaluation loader field.
        /// </summary>
        public event LoadSaveEvaluationInfoEventHandler OnLoadEvaluationInfo
        {
            add
            {
                LoadSaveEvaluationInfoEventHandler comparand;
                LoadSaveEvaluationInfoEventHandler current = this.evaluationInfoLoader;
                do
                {
                    comparand = current;
                    LoadSaveEvaluationInfoEventHandler updated = (LoadSaveEvaluationInfoEventHandler)Delegate.Combine(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange<LoadSaveEvaluationInfoEventHandler>(ref this.evaluationInfoLoader, updated, comparand);
                }
                while (current != comparand);
            }
            remove
            {
                LoadSaveEvaluationInfoEventHandler comparand;
                LoadSaveEvaluationInfoEventHandler current = this.evaluationInfoLoader;
                do
                {
                    comparand = current;
                    LoadSaveEvaluationInfoEventHandler updated = (LoadSaveEvaluationInfoEventHandler)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange<LoadSaveEvaluationInfoEventHandler>(ref this.evaluationInfoLoader, updated, comparand);
                }
                while (current != comparand);
            }
        }

        /// <summary>
        /// Mirrors LoadCustomInfo with the evaluation handlers. The file name is the encoding of
        /// LicenseCodeText alone, with no resource string appended.
        /// </summary>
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
            // SaveEvaluationInfo builds the same name, so the two must stay in step.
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

        /// <summary>
        /// Uses the same compare-exchange pattern, applied to the evaluation saver field that
        /// SaveEvaluationInfo invokes.
        /// </summary>
        public event LoadSaveEvaluationInfoEventHandler OnSaveEvaluationInfo
        {
            add
            {
                LoadSaveEvaluationInfoEventHandler comparand;
                LoadSaveEvaluationInfoEventHandler current = this.evaluationInfoSaver;
                do
                {
                    comparand = current;
                    LoadSaveEvaluationInfoEventHandler updated = (LoadSaveEvaluationInfoEventHandler)Delegate.Combine(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange<LoadSaveEvaluationInfoEventHandler>(ref this.evaluationInfoSaver, updated, comparand);
                }
                while (current != comparand);
            }
            remove
            {
                LoadSaveEvaluationInfoEventHandler comparand;
                LoadSaveEvaluationInfoEventHandler current = this.evaluationInfoSaver;
                do
                {
                    comparand = current;
                    LoadSaveEvaluationInfoEventHandler updated = (LoadSaveEvaluationInfoEventHandler)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange<LoadSaveEvaluationInfoEventHandler>(ref this.evaluationInfoSaver, updated, comparand);
                }
                while (current != comparand);
            }
        }

        /// <summary>
        /// Stores evaluation bytes, skipping the file when a handler sets HandledFlag. Otherwise it
        /// overwrites the file that LoadEvaluationInfo opens.
        /// </summary>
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
                    // As in SaveCustomInfo, a null info or an I/O failure is swallowed and nothing
                    // is stored.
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

        /// <summary>
        /// The getter checks the signature before returning the text. The setter requires a
        /// configured instance and keeps the EnableIdValidation flag in step with the text, so
        /// HasAllowedDomains reflects whether any domains are set.
        /// </summary>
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
                // Example: setting "a.com" sets the flag, and setting "" or null afterwards falls
                // through to the line that clears it.
                if (this.AllowedDomainsText != null && this.AllowedDomainsText.Length > 0)
                {        
                    this.Features |= LicenseFlags.EnableIdValidation;
                    return; 
                }

                this.Features &= ~LicenseFlags.EnableIdValidation;
            }
        }

        /// <summary>
        /// This property has no setter; the flag changes only through AllowedDomains.
        /// </summary>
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

        /// <summary>
        /// A read-only property that returns MachineCode2 after the signature check.
        /// </summary>
        public string ProfileName
        {
            get
            {
                this.CheckSignature();
                return this.MachineCode2;
            }
        }

        /// <summary>
        /// Reads or toggles the HasProfileName bit in ProfileOptions. It uses the same
        /// configured-only setter rule as the Features-backed options.
        /// </summary>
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
                    // Only this bit changes; the other ProfileOptions bits are left as they were.
                    this.ProfileOptions |= EnvironmentFlags.HasProfileName;
                    return;
                }
                this.ProfileOptions &= ~EnvironmentFlags.HasProfileName;
            }
        }

        #endregion ProfileName

        #region CryptoLicensing Module Strong Name Verification

        /// <summary>
        /// Sets or clears a single Features bit, leaving every other flag untouched.
        /// </summary>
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

        /// <summary>
        /// Uses the same flag pattern for VerifyLocalTimeWithService. Writing requires
        /// IsConfigured, and reading runs CheckSignature first.
        /// </summary>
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

        /// <summary>
        /// ComVisible(false) hides this property from COM clients.
        /// </summary>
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

        /// <summary>
        /// A null key throws ArgumentNullException. Persist runs after every successful set, so
        /// each call writes the whole custom-info set again.
        /// </summary>
        public void SetCustomInfo(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(EmbeddedResourceReader.ReadString(6241));
            }            
            // Assigning through the indexer adds a new key or replaces the value of an existing
            // key.
            this.CustomInfo.CustomInfo[key] = value;
            this.CustomInfo.Persist();
        }

        /// <summary>
        /// Looks up the in-memory custom-info dictionary without loading anything. A null key
        /// throws, and a missing key yields false with value set to null.
        /// </summary>
        public bool TryGetCustomInfo(string key, out string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(EmbeddedResourceReader.ReadString(6241));
            }
            // An out parameter must be assigned on every path, so it is set to null before the
            // lookup.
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
