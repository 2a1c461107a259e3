using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ConfigStore;

namespace LogicNP.CryptoLicensing
{
    /// <summary>
    /// This class implements a license.  The content of the license is defined by the Type property
    /// </summary>
    public partial class CryptoLicense            
    {                
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string EncryptString(string str)
        {
            // This check comes before the empty check, so in None mode a null input is returned as
            // null rather than string.Empty.
            if(ParamEncryptionMode == ServiceParamEncryptionMode.None)
                return str;

            if(Base64Codec.IsNullOrEmpty(str))
                return string.Empty;

            byte[] data = Encoding.UTF8.GetBytes(str);

            if(ParamEncryptionMode == ServiceParamEncryptionMode.Rsa)
            {
                // The hash is taken over the plaintext so DecryptString can check it after
                // decrypting. DecryptString recomputes it with the same second argument, so the
                // two calls must change together.
                byte[] hash = HashProvider.ComputeHash(data, 32771u);
                byte[] encrypted = SymmetricCipher.Encrypt(data, KeyBytes);
                byte[][] arrsToMerge = new byte[2][] { hash, encrypted };
                // DecryptString treats the first 16 bytes of the decoded data as the hash part.
                // The order of this array and the layout ConcatByteArrays produces must stay in step
                // with that split.
                byte[] mix = Base64Codec.ConcatByteArrays(arrsToMerge);
                return Convert.ToBase64String(mix);
            }
            else
            {
                // ScrambleBytes changes data in place. DecryptString recovers the text by calling
                // it again, so the scramble must be its own inverse.
                Base64Codec.ScrambleBytes(data);
                return Convert.ToBase64String(data);
            }
        }

        /// <summary>
        /// Reverses EncryptString under the same ParamEncryptionMode and KeyBytes. In None mode the
        /// input is returned unchanged. Otherwise an empty input gives string.Empty, and input that
        /// is not valid base64 makes Convert.FromBase64String throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string DecryptString(string str)
        {
            if(ParamEncryptionMode == ServiceParamEncryptionMode.None)
                return str;

            if(Base64Codec.IsNullOrEmpty(str))
                return string.Empty;

            string origString = null;
            byte[] data = Convert.FromBase64String(str);

            if(ParamEncryptionMode == ServiceParamEncryptionMode.Rsa)
            {
                byte[] hashPart, encryptedPart, decrypted;
                Base64Codec.SplitByteArray(data, out hashPart, out encryptedPart, 16);
                decrypted = SymmetricCipher.Decrypt(encryptedPart, KeyBytes);

                byte[] hash = HashProvider.ComputeHash(decrypted, 32771u);

                // A mismatch, such as from a different KeyBytes or altered data, throws instead of
                // returning text. Callers in this class catch it and record it under NotValidated.
                if(Base64Codec.BytesEqual(hashPart, 0, hash, 0, 16))
                    origString = Encoding.UTF8.GetString(decrypted, 0, decrypted.Length);
                else
                    throw new Exception(EmbeddedResourceReader.ReadString(5420));
                return origString;
            }
            else
            {
                Base64Codec.ScrambleBytes(data);
                return Encoding.UTF8.GetString(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Checks only the shape of a serial, not whether it belongs to any license. Two
        /// resource-defined strings are removed before the length is compared with ValidationSize.
        /// </summary>
        static internal bool ValidateSerialFormat(string serial)
        {
            if(serial == null)
                return false;

            serial = Base64Codec.RemoveAll(serial, EmbeddedResourceReader.ReadString(1027));
            serial = Base64Codec.RemoveAll(serial, EmbeddedResourceReader.ReadString(5491));

            // All serial numbers must have the expected length
            if(serial.Length != ValidationSize)
                return false;

            // Attempt to convert it to a byte[].  If this fails, we'll assume
            // the serial number has characters that lay outside our own base32
            // number domain.
            byte[] d = Base64Codec.Base32ToBytes(serial);
            if(d == null)
                return false;

            // Passing means the length and the alphabet are acceptable, nothing more.
            return true;
        }

        /// <summary>
        /// Indicates whether a string represents a valid serial number
        /// </summary>
        /// <param name="str">A string that might represent a serial number</param>
        /// <returns>True is the string represents a valid serial number; False otherwise</returns>
        static public bool IsSerial(string str)
        {
            // A null string returns false.
            return ValidateSerialFormat(str);
        }

        /// <summary>
        /// Determines whether the license has the specified feature set
        /// </summary>
        /// <param name="feature">specifies the feature</param>
        /// <param name="considerHigherFeatures">whether higher features should be considered</param>
        /// <returns>true if the license has the feature set; false otherwise</returns>
        /// <remarks>
        /// This method is no longer supported.  Instead, please define a new extended
        /// property within your application.  Consult the documentation for more information.
        /// </remarks>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool IsFeaturePresent(LicenseFeatures feature, bool considerHigherFeatures)
        {
            // A configured license skips the signature check. An unconfigured one reports no
            // features unless CheckSignature succeeds.
            if(!IsConfigured)
                if(!CheckSignature())
                    return false;

            if(FeatureSet == LicenseFeatures.None)
                return false;

            // With considerHigherFeatures, FeatureSet is compared to feature by underlying value,
            // not by bits. Any FeatureSet numerically above feature counts even if they share no
            // bit.
            return (FeatureSet & feature) != 0 ||
                    (considerHigherFeatures && FeatureSet > feature);
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool IsFeaturePresentEx(int bitNum)
        {
            return IsFeaturePresentEx(bitNum, false);
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool IsFeaturePresentEx(int bitNum, bool considerHigherFeatures)
        {
            // Same gate as IsFeaturePresent: when the signature check fails, no feature is
            // reported.
            if (!IsConfigured)
                if (!CheckSignature())
                    return false;

            if (FeatureData == null)
                return false;

            // Any exception raised inside this block is swallowed, and the method reports the
            // feature as absent.
            try
            {
                // bitNum is one-based: bit 1 is the low bit of FeatureData[0]. For example, bitNum
                // 10 becomes 9, giving index 1 and remainder 1, so it tests mask 0x02 in
                // FeatureData[1].
                bitNum--; // so we convert to zero-based bit representation	                    
                int index = bitNum / 8;
                int remainder = bitNum % 8;

                // the license does not have the specified byte because the feature bit numbers
                // are higher than the above given bitNum.
                if (index >= FeatureData.Length)
                    return false;

                bool found = (FeatureData[index] & (1 << remainder)) > 0;

                if (found)
                    return found;

                if (considerHigherFeatures)
                {
                    // check for higher feature in the same byte
                    int mask = 1 << remainder;
                    // Bit `remainder` is known to be clear here, so the lower bits of this byte
                    // add up to less than mask. The byte can exceed mask only if a bit above
                    // `remainder` is set. For example, remainder 1 (mask 0x02) with byte 0x05
                    // gives true through bit 2.
                    if (FeatureData[index] > mask)
                        return true;

                    // check for any higher feature in other higher bytes
                    for (int i = index + 1; i < FeatureData.Length; i++)
                    {
                        if (FeatureData[i] != 0)
                            return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Conducts a web service query in a background thread.
        /// </summary>
        /// <param name="methodName">the specified web service method name</param>
        /// <param name="paramNames">the specified web service parameter names </param>
        /// <param name="paramValues">the specified web service parameter values</param>
        /// <param name="callback">The callback function to be invoked when the service invocation has been completed in the background thread</param>
        public void BeginQueryWebService(string methodName, string[] paramNames, string[] paramValues, ValidationCompleteCallback callback)
	    {
            // The callback and the result are single instance fields shared by every query of this
            // kind. Only one such query should be outstanding per instance. The callback takes no
            // arguments, so the result is read with EndQueryWebService.
            onQueryWebServiceDone = callback;            

            ActivationData2 ctx = new ActivationData2();
            ctx.Name = methodName;
            ctx.Keys = paramNames;
            ctx.Values = paramValues;

            Thread t = new Thread(new ParameterizedThreadStart(QueryWebServiceThreadStart));
            t.Start(ctx);
	    }

        /// <summary>
        /// Called by the application to end the background web service query and obtain the result
        /// </summary>
        /// <returns>the result of the web service method invocation</returns>
        public string EndQueryWebService()
	    {
            // Returns null while the query is running, after a failure, or if the service returned
            // null.
            return queryWebServiceResult;
	    }

	    private void QueryWebServiceThreadStart(object state)
	    {            
            // The result is reset first so a failed call leaves null rather than an earlier
            // result. If QueryWebService throws, the catch skips the dispatch and the callback is
            // not invoked.
            queryWebServiceResult = null;

            try
            {
                // Invoke the web service method 
                ActivationData2 webContext = state as ActivationData2;                
                queryWebServiceResult = QueryWebService(webContext.Name, webContext.Keys, webContext.Values);

                // marshal the results into the UI thread
                if(onQueryWebServiceDone != null)
                {
                    // The callback is queued on the UI dispatcher, and this thread does not wait
                    // for it. The field is cleared afterwards so a later Begin call installs its
                    // own callback.
                    System.Windows.Deployment.Current.Dispatcher.BeginInvoke(
                    onQueryWebServiceDone);                        
                    onQueryWebServiceDone = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts a background service request to grab a serial number using a profile name
        /// </summary>
        /// <param name="profileName">The name of the profile on which to base the service request</param>
        /// <param name="callback">The callback function to be invoked when the service invocation has been completed in the background thread</param>
        public void BeginGetSerialFromProfile(string profileName, ValidationCompleteCallback callback)
        {
            // The callback is stored in onSerialFromProfileDone, and the result is read from
            // serialFromProfile by EndGetSerialFromProfile.
            onSerialFromProfileDone = callback;

            MessageHolder ctx = new MessageHolder();
            ctx.Text = profileName;
            

            Thread t = new Thread(new ParameterizedThreadStart(GetSerialFromProfileThreadStart));
            t.Start(ctx);
        }

        /// <summary>
        /// Called by the application to complete a service invocation to create a serial number 
        /// </summary>
        /// <returns>the new serial number</returns>
        public string EndGetSerialFromProfile()
        {
            return serialFromProfile;
        }

        private void GetSerialFromProfileThreadStart(object state)
        {   
            serialFromProfile = null;
            
            try
            {
                // Invoke the web service method 
                MessageHolder actx = state as MessageHolder;
                serialFromProfile = GetSerialFromProfile(actx.Text);

                // marshal the results into the UI thread
                if (onSerialFromProfileDone != null)
                {
                    System.Windows.Deployment.Current.Dispatcher.BeginInvoke(
                    onSerialFromProfileDone);
                    onSerialFromProfileDone = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts a background service request obtain a license 
        /// </summary>
        /// <param name="profileName">The name of the profile on which to base the service request</param>
        /// <param name="userData">Any user specific data that should be incorporated into the license</param>
        /// <param name="callback">The callback function to be invoked when the service invocation has been completed in the background thread</param>
        public void BeginGetLicenseFromProfile(string profileName, string userData, ValidationCompleteCallback callback)
        {
            // The callback is stored in onLicenseFromProfileDone, and the result in gotLicenseFromProfile. False is
            // returned until the call completes, and also on failure.
            onLicenseFromProfileDone = callback;

            LookupState ctx = new LookupState();
            ctx.Text = profileName;
            ctx.Detail = userData;

            Thread t = new Thread(new ParameterizedThreadStart(GetLicenseFromProfileThreadStart));
            t.Start(ctx);
        }

        /// <summary>
        /// Called by the application to complete a service invocation to create a license 
        /// </summary>
        /// <returns>True is the attempt succeeded; False otherwise</returns>
        public bool EndGetLicenseFromProfile()
        {
            return gotLicenseFromProfile;
        }

        private void GetLicenseFromProfileThreadStart(object state)
        {    
            gotLicenseFromProfile = false;
            
            try
            {
                // Invoke the web service method 
                LookupState actx = state as LookupState;
                gotLicenseFromProfile = GetLicenseFromProfile(actx.Text, actx.Detail);

                // marshal the results into the UI thread
                if (onLicenseFromProfileDone != null)
                {
                    System.Windows.Deployment.Current.Dispatcher.BeginInvoke(
                    onLicenseFromProfileDone);
                    onLicenseFromProfileDone = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts a background service request to renew the license (using the current serial number) 
        /// </summary>
        /// <param name="userData">User-specific data to be added for the renewed license</param>
        /// <param name="callback">The callback function to be invoked when the service invocation has been completed in the background thread</param>
        public void BeginRenewLicense(string userData, ValidationCompleteCallback callback)
        {
            // This calls the obsolete RenewLicense. The callback is stored in onRenewLicenseDone, and
            // the result in licenseRenewed.
            onRenewLicenseDone = callback;

            ValueHolder ctx = new ValueHolder();            
            ctx.Detail = userData;

            Thread t = new Thread(new ParameterizedThreadStart(RenewLicenseThreadStart));
            t.Start(ctx);
        }

        /// <summary>
        /// Called by the application to complete a service invocation to renew the license 
        /// </summary>
        /// <returns>True is the attempt succeeded; False otherwise</returns>
        public bool EndRenewLicense()
        {
            return licenseRenewed;
        }

        private void RenewLicenseThreadStart(object state)
        {
            licenseRenewed = false;
            
            try
            {
                // Invoke the web service method 
                ValueHolder actx = state as ValueHolder;
                licenseRenewed = RenewLicense(actx.Detail);

                // marshal the results into the UI thread
                if (onRenewLicenseDone != null)
                {
                    System.Windows.Deployment.Current.Dispatcher.BeginInvoke(
                    onRenewLicenseDone);
                    onRenewLicenseDone = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts a background service request to update the license (using the current serial number) 
        /// </summary>
        /// <param name="userData">User-specific data to be added for the renewed license</param>
        /// <param name="callback">The callback function to be invoked when the service invocation has been completed in the background thread</param>
        public void BeginUpdateLicense(string userData, ValidationCompleteCallback callback)
        {
            // The callback is stored in onUpdateLicenseDone, and the result is read from licenseUpdated by
            // EndUpdateLicense.
            onUpdateLicenseDone = callback;

            ResultHolder ctx = new ResultHolder();
            ctx.Detail = userData;

            Thread t = new Thread(new ParameterizedThreadStart(UpdateLicenseThreadStart));
            t.Start(ctx);
        }

        /// <summary>
        /// Called by the application to complete a service invocation to update the license 
        /// </summary>
        /// <returns>True is the attempt succeeded; False otherwise</returns>
        public bool EndUpdateLicense()
        {
            return licenseUpdated;
        }        

        private void UpdateLicenseThreadStart(object state)
        {
            licenseUpdated = false;

            try
            {
                // Invoke the web service method 
                ResultHolder actx = state as ResultHolder;
                licenseUpdated = UpdateLicense(actx.Detail);

                // marshal the results into the UI thread
                if (onUpdateLicenseDone != null)
                {
                    System.Windows.Deployment.Current.Dispatcher.BeginInvoke(
                    onUpdateLicenseDone);
                    onUpdateLicenseDone = null;
                }
            }
            catch
            {
            }
        }        

        /// <summary>
        /// Synchronously obtains a license
        /// </summary>
        /// <param name="profileName">The name of the profile that should be used to drive the license</param>
        /// <param name="userData">Any user specific data that should be incorporated into the license</param>
        /// <returns>True is the license was retrieved successfully; False otherwise</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool GetLicenseFromProfile(string profileName, string userData)
        {
            // This check is outside the try, so the exception reaches the caller. When called from
            // the background thread, that thread's catch swallows it and the callback never runs.
            if (profileName == null)
                throw new ArgumentNullException(EmbeddedResourceReader.ReadString(5494));

            if (userData == null)
                userData = string.Empty;
            
            bool ret = false;            
                        
            try
            {                
                string[] paramName = { EmbeddedResourceReader.ReadString(5494), EmbeddedResourceReader.ReadString(4061), EmbeddedResourceReader.ReadString(3770), EmbeddedResourceReader.ReadString(482) };                
                // Names and values are matched by position, so both arrays must stay in the same
                // order. Only profileName and userData go through EncryptString; the machine code
                // and ProxyPassword are sent as they are.
                string[] paramValue = { EncryptString(profileName), EncryptString(userData), GetLocalMachineCodeAsString(), ProxyPassword };
                string lc = QueryWebService(EmbeddedResourceReader.ReadString(5517), paramName, paramValue);
                lc = DecryptString(lc);
                if (lc != null && lc.Length > 0)
                {
                    // LicenseCode is replaced only on a non-empty reply. An empty reply leaves the
                    // existing license in place and returns false.
                    LicenseCode = lc;

                    ret = true;
                }
            }
            catch (Exception e)
            {
                // Only the latest exception is kept for this status, and it overwrites any earlier
                // one.
                ErrorsByStatus[LicenseStatus.NotValidated] = e;
            }
            return ret;
        }
        
        /// <summary>
        /// Synchronously obtains a serial number based on a profile
        /// </summary>
        /// <param name="profileName">The name of the profile</param>
        /// <returns>A serial number if the operation is successful; Null otherwise</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string GetSerialFromProfile(string profileName)
        {
            // On any exception this returns null. An empty reply gives string.Empty, except in
            // None mode, where the reply is returned unchanged.
            if (profileName == null)
                throw new ArgumentNullException(EmbeddedResourceReader.ReadString(5494));

            string result = null;

            try
            {
                string[] paramName = { EmbeddedResourceReader.ReadString(5494), EmbeddedResourceReader.ReadString(482) };
                string[] paramValue = { EncryptString(profileName), ProxyPassword };
                string webResult = QueryWebService(EmbeddedResourceReader.ReadString(5560), paramName, paramValue);
                result = DecryptString(webResult);
            }
            catch (Exception e)
            {
                ErrorsByStatus[LicenseStatus.NotValidated] = e;
                return null;
            }

            return result;
        }

        /// <summary>
        /// Synchronously requests a license renewal using the current serial number
        /// </summary>
        /// <param name="userData">User-specific data to be added for the renewed license</param>
        /// <returns>True is the license renews successfully; False otherwise</returns>
        [Obsolete("Use the UpdateLicense method instead.", false)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool RenewLicense(string userData)
        {
            // The userData can be an empty string
            if (userData == null)
                userData = string.Empty;
            
            bool ret = false;

            try
            {                
                string[] paramName = { EmbeddedResourceReader.ReadString(3747), EmbeddedResourceReader.ReadString(4061), EmbeddedResourceReader.ReadString(3770), EmbeddedResourceReader.ReadString(482) };                
                // The current license code is sent, so this needs LicenseCodeText to hold the
                // license being renewed.
                string[] paramValue = { EncryptString(LicenseCodeText), EncryptString(userData), GetLocalMachineCodeAsString(), ProxyPassword };                
                string lc = QueryWebService(EmbeddedResourceReader.ReadString(5601), paramName, paramValue);             
                lc = DecryptString(lc);
                // Only a non-empty decrypted reply replaces LicenseCode. Unlike UpdateLicense, a
                // reply equal to the current license still returns true.
                if (lc != null)
                {
                    if (lc.Length > 0)
                    {
                        LicenseCode = lc;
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

        /// <summary>
        /// Synchronously requests a license renewal using the current serial number
        /// </summary>
        /// <param name="userData">User-specific data to be added for the renewed license</param>
        /// <returns>True is the license renews successfully; False otherwise</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public bool UpdateLicense(string userData)
        {
            // The userData can be an empty string
            if (userData == null)
                userData = string.Empty;

            bool ret = false;

            try
            {
                string[] paramName = { EmbeddedResourceReader.ReadString(3747), EmbeddedResourceReader.ReadString(4061), EmbeddedResourceReader.ReadString(3770), EmbeddedResourceReader.ReadString(482) };
                string[] paramValue = { EncryptString(LicenseCodeText), EncryptString(userData), GetLocalMachineCodeAsString(), ProxyPassword };
                // The same parameter layout as RenewLicense, but sent to a different service
                // method.
                string lc = QueryWebService(EmbeddedResourceReader.ReadString(5626), paramName, paramValue);
                lc = DecryptString(lc);
                if (lc != null && lc.Length > 0)
                {
                    // A reply identical to the current license counts as no update: LicenseCode is
                    // left as is and false is returned. RenewLicense returns true in the same
                    // case.
                    if (LicenseCodeText != lc)
                    {
                        LicenseCode = lc;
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

        /// <summary>
        /// Encodes a byte[] array into a string representation using base64
        /// </summary>
        /// <param name="data">The byte[] array to encode </param>
        /// <returns>a string representing the encoded data</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string EncodeToBase64String(byte[] data)
        {
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Decodes a string representation (in base64) into a byte[] array
        /// </summary>
        /// <param name="str">The string to be decoded</param>
        /// <returns>A byte[] array containing the decoded data</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public byte[] DecodeFromBase64String(string str)
        {
            return Convert.FromBase64String(str);
        }

        /// <summary>
        /// Encodes a byte[] array into a string representation using the base32 encoder
        /// </summary>
        /// <param name="data">The byte[] array to encode </param>
        /// <returns>a string representing the encoded data</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string EncodeToBase32String(byte[] data)
        {
            return Base64Codec.BytesToBase32(data);            
        }

        /// <summary>
        /// Decodes a string representation (using the base32 encoder) into a byte[] array
        /// </summary>
        /// <param name="str">The string to be decoded</param>
        /// <returns>A byte[] array containing the decoded data</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public byte[] DecodeFromBase32String(string str)
        {
            return Base64Codec.Base32ToBytes(str);
        }

        /// <summary>
        /// Converts a base-64 encoded string to a base-32 encoded string
        /// </summary>
        /// <param name="base64String">A string containing base64-encoded data</param>
        /// <returns>A string containing base32-encoded data; Null if there was an error</returns>
        public string Base64StringToBase32String(string base64String)
        {
            // A null or malformed base64 string makes Convert.FromBase64String throw, and that is
            // turned into a null result.
            string ret = null;
            try
            {
                byte[] bytes = Convert.FromBase64String(base64String);
                if (bytes != null)
                    ret = Base64Codec.BytesToBase32(bytes);
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Converts a base-32 encoded string to a base-64 encoded string
        /// </summary>
        /// <param name="base32String">A string containing base32-encoded data</param>
        /// <returns>A string containing base64-encoded data; Null if there was an error</returns>
        public string Base32StringToBase64String(string base32String)
        {
            string ret = null;
            try
            {
                // Base32ToBytes returns null for characters outside the base32 alphabet, which
                // also yields null here.
                byte[] bytes = Base64Codec.Base32ToBytes(base32String);
                if (bytes != null)
                    ret = Convert.ToBase64String(bytes);
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Parses a string of the form aa=bbb [separator] cc=ddd [separator] ee=fff ... 
        /// returning them as a Dictionary class
        /// </summary>
        /// <param name="separator">The string separator separating each aa=bbb pair</param>
        /// <returns>A Dictionary class containing each parsed aa=bbb pair</returns>
        /// <remarks>
        /// This method is not available for COM interop clients
        /// </remarks>
        [ComVisible(false)]
        public Dictionary<string, string> ParseUserData(string separator)
        {
            // The user data parsed here is CustomerName.
            CheckSignature();
            return ParseStringGetValues(CustomerName, separator);
        }

        /// <summary>
        /// Parses a string of the form aa=bbb [separator] cc=ddd [separator] ee=fff ... returning it as
        /// a Dictionary class
        /// </summary>
        /// <param name="str">The string to be parsed</param>
        /// <param name="separator">The string separator separating each aa=bbb pair</param>
        /// <returns>A Dictionary class containing each parsed aa=bbb pair</returns>
        /// <remarks>
        /// This method is not available for COM interop clients
        /// </remarks>
        public static Dictionary<string, string> ParseStringGetValues(string str, string separator)
        {
            // Each segment is split at its first '=', so values may contain '='. For example,
            // "a=1;b=x=y" with ";" gives a → "1" and b → "x=y". Segments without '=' are skipped,
            // and for a repeated key the last one wins. An empty or null str gives an empty map.
            // If anything throws, the result is null rather than a partial map.
            try
            {
                Dictionary<string, string> map = new Dictionary<string, string>();

                if (Base64Codec.IsNullOrEmpty(str))
                    return map;

                string[] pairs = Base64Codec.SplitString(str, new string[] { separator });
                foreach (string s in pairs)
                {
                    int equal = s.IndexOf('=');
                    if (equal >= 0)
                    {
                        string key = s.Substring(0, equal);
                        string value = s.Substring(equal + 1);

                        map[key] = value;
                    }
                }

                return map;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Get the value of the specified key in the passed in userData.
        /// </summary>
        /// <param name="userData">The userData string you want look up into</param>
        /// <param name="fieldName">The name of the field (case sensitive)</param>
        /// <param name="separator">The separator of the above userData</param>
        /// <returns>The value of the specified key in the passed in userData.
        /// Returns null is no key is found with the passed in name
        /// Returns string.Empty is the specified key is found but its value is an empty or null stirng
        /// </returns>
        /// <remarks>
        /// <para>
        /// This is a helper function.  Calling the GetUserDataFieldValue method is faster.
        /// </para>
        /// </remarks>
        public static string GetUserDataFieldValueFromString(string userData, string fieldName, string separator)
        {
            if (userData == null || userData == "")
                return null;

            if (separator == null || separator == "")
                return null;

            if (fieldName == null || fieldName == "")
                return null;

            // The separator is put in front of both the data and the name so that the first pair
            // matches the same pattern as the rest. It also stops a key that merely ends with
            // fieldName from matching. For example, "id" in "uid=5;id=7" with ";" skips "uid" and
            // returns "7".
            string separatorAndName = separator + fieldName;
            string userDataWithSep = separator + userData;

            int i = 0;
            
            while (i < userDataWithSep.Length)
            {
                i = userDataWithSep.IndexOf(separatorAndName, i);
                if (i == -1)
                    break;

                i += separatorAndName.Length;

                // The name at the very end with no '=' after it counts as not found, so the result
                // is null. "id=" at the end gives string.Empty.
                if (i >= userDataWithSep.Length)
                    break;

                // The name matched only the start of a longer key, so the search continues past
                // it. For example, "id" in "idx=3;id=7" skips "idx" and returns "7".
                if (userDataWithSep[i] != '=')
                    i++;
                else
                {
                    i++;
                    int j = userDataWithSep.IndexOf(separator, i);
                    if (j == -1)
                        return userDataWithSep.Substring(i);
                    else
                        return userDataWithSep.Substring(i, j - i);
                }
            }

            return null;
        }

        /// <summary>
        /// Get the value of the specified key in the license's UserData.
        /// </summary>
        /// <param name="fieldName">The name of the field (case sensitive)</param>
        /// <param name="separator">The separator which separates each of the name value pairs</param>
        /// <returns>The value of the specified key in the license's UserData.  
        /// Returns null is no key is found with the passed in name
        /// Returns string.Empty is the specified key is found but its value is an empty or null stirng
        /// </returns>
        /// <remarks>
        /// This provides a more efficient way to access a value from the license's UserData
        /// property since the method does not need to parse the entire userData string to
        /// create a dictionary.
        /// </remarks>
        public string GetUserDataFieldValue(string fieldName, string separator)
        {
            // Reads from CustomerName. Unlike ParseUserData, it does not call CheckSignature
            // first.
            return GetUserDataFieldValueFromString(CustomerName, fieldName, separator);
        }
       
        /// <summary>
        /// Resets the stored evaluation time information from the calling machine
        /// </summary>
        public void ResetEvaluationInfo()
        {
            CheckSignature();
            // Only evaluation licenses have stored expiration data to clear. For other licenses
            // this does nothing.
            if((Features & LicenseFlags.Evaluation) != 0)
                UsageInfo.Reset();
        }

        /// <summary>
        /// Tests whether the calling machine has temper with the evaluation time
        /// </summary>
        /// <remarks>
        /// Please obtain a license and check the isEvaluationTampered status code instead
        /// </remarks>
        /// <returns>True is the calling machine has tampered with the evaluation time; False otherwise</returns>
        [Obsolete("Instead, validate the license using the CryptoLicense.Status property and check for a status code of LicenseStatus.EvaluationTampered", false)]
        public bool IsEvaluationTampered()
        {
            CheckSignature();
            // A non-evaluation license is never reported as tampered.
            if((Features & LicenseFlags.Evaluation) != 0)
                return UsageInfo.IsTampered;            
            return false;
        }

        /// <summary>
        /// Asynchronously determines whether the calling application's license has been disabled in the licensing service
        /// </summary>
        /// <remarks>
        /// Please obtain a license and check the LicenseStatus.LicenseDisabled status code instead
        /// </remarks>
        /// <param name="callback">The callback function to be invoked when the service invocation has been completed in the background thread</param>
        public void BeginIsLicenseDisabledInService(ValidationCompleteCallback callback)
        {
            // The callback is stored in onLicenseDisabledCheckDone, and the result in licenseDisabledInService.
            onLicenseDisabledCheckDone = callback;

            HandlerScope ctx = new HandlerScope();
            Thread t = new Thread(new ParameterizedThreadStart(IsLicenseDisabledThreadStart));
            t.Start(ctx);
        }

        /// <summary>
        /// Called by the application to complete a service invocation to determine if the license was disabled
        /// in the licensing service
        /// </summary>
        /// <returns>True if the license has been disabled; False otherwise</returns>
        public bool EndIsLicenseDisabledInService()
        {
            return licenseDisabledInService;
        }

        private void IsLicenseDisabledThreadStart(object state)
        {
            // Until IsLicenseDisabledInService returns, EndIsLicenseDisabledInService reports
            // false. That method reports true on its own failures.
            licenseDisabledInService = false;

            try
            {
                licenseDisabledInService = IsLicenseDisabledInService();

                // marshal the results into the UI thread
                if (onLicenseDisabledCheckDone != null)
                {
                    System.Windows.Deployment.Current.Dispatcher.BeginInvoke(
                    onLicenseDisabledCheckDone);
                    onLicenseDisabledCheckDone = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Synchronously determines whether the calling application's license has been disabled in the licensing service
        /// </summary>
        /// <remarks>
        /// Please obtain a license and check the LicenseStatus.LicenseDisabled status code instead
        /// </remarks>
        /// <returns>True is the license has been disabled; False otherwise</returns>
        public bool IsLicenseDisabledInService()
        {
            // The result starts as true. An empty reply, an unparsable reply or any exception
            // leaves the license reported as disabled. bool.Parse accepts only true/false text and
            // throws otherwise, which is caught here.
            bool ret = true;

            try
            {
                string[] paramName = { EmbeddedResourceReader.ReadString(3747), EmbeddedResourceReader.ReadString(482) };
                string[] paramValue = { EncryptString(LicenseCodeText), ProxyPassword };
                string result = QueryWebService(EmbeddedResourceReader.ReadString(5653), paramName, paramValue);
                if (!Base64Codec.IsNullOrEmpty(result))
                {
                    result = DecryptString(result);
                    // An empty decrypted reply keeps the default of true.
                    if(!Base64Codec.IsNullOrEmpty(result))
                        ret = bool.Parse(result);
                }
            }
            catch (Exception e)
            {
                ErrorsByStatus[LicenseStatus.NotValidated] = e;
            }
            return ret;
        }

        /// <summary>
        /// Asynchronously determines current number of user accounts that the calling application's license has been applied to
        /// </summary>
        /// <param name="callback">The callback function to be invoked when the service invocation has been completed in the background thread</param>
        public void BeginGetCurrentActivationCount(ValidationCompleteCallback callback)
        {
            // The callback is stored in onActivationCountDone, and the result in currentActivationCount.
            onActivationCountDone = callback;

            ResetScope ctx = new ResetScope();
            Thread t = new Thread(new ParameterizedThreadStart(BeginGetCurrentActivationCountThreadStart));
            t.Start(ctx);
        }

        /// <summary>
        /// Called by the application to complete a service invocation to determine the current number of user accounts that the
        /// calling application's license has been applied to
        /// </summary>
        /// <returns>The current activation count</returns>
        public int EndGetCurrentActivationCount()
        {
            return currentActivationCount;
        }

        private void BeginGetCurrentActivationCountThreadStart(object state)
        {
            // Int32.MaxValue is the result EndGetCurrentActivationCount returns if the call throws
            // or has not finished yet.
            currentActivationCount = Int32.MaxValue;

            try
            {
                currentActivationCount = GetCurrentActivationCount();

                // marshal the results into the UI thread
                if (onActivationCountDone != null)
                {
                    System.Windows.Deployment.Current.Dispatcher.BeginInvoke(
                    onActivationCountDone);
                    onActivationCountDone = null;
                }
            }
            catch
            {
            }
        }
    }
}
