using System;
using System.Threading;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using Support;

namespace LogicNP.CryptoLicensing
{
    /// <summary>
    /// The common base class for Windows Application Licenses and Component
    /// Licenses.
    /// </summary>
    public partial class CryptoLicense
    {
        private void ActivateLicense()
        {
            Status |= LicenseStatus.ActivationFailed;

            try
            {
                string[] paramNames = { StringTable.GetString(2709), StringTable.GetString(2732), StringTable.GetString(479) };
                string[] paramValues = {
                                       EncryptString(LicenseCodeText + StringTable.GetString(2451) + LicenseeEmail),
                                       Convert.ToBase64String(GetLocalMachineCode()),
                                       ClientId
                                   };

                string licenseCode = QueryWebService(StringTable.GetString(2767), paramNames, paramValues);

                if (!ArrayUtilities.IsNullOrEmpty(licenseCode))
                {
                    licenseCode = DecryptString(licenseCode);

                    if (!ArrayUtilities.IsNullOrEmpty(licenseCode))
                    {
                        if (licenseCode == LicenseStatus.LicenseServerMachineCodeInvalid.ToString())
                        {
                            Status |= LicenseStatus.LicenseServerMachineCodeInvalid;
                            return;
                        }

                        CryptoLicense license = new CryptoLicense(licenseCode, ActivationServer);
                        if (license != null && license.CheckSignature())
                        {
                            copyingSettings = true;
                            CopySettingsFrom(license);
                            copyingSettings = false;

                            Status = LicenseStatus.Valid;

                            Save();

                            DeleteDeactivationRecord();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Errors[LicenseStatus.ActivationFailed] = exception;
            }
        }

        private bool VerifyLicenseOnline()
        {
            string[] paramNames = { StringTable.GetString(2709), StringTable.GetString(2732), StringTable.GetString(479) };
            string[] paramValues =  { EncryptString(LicenseCodeText + StringTable.GetString(2451) + LicenseeEmail),
                                      Convert.ToBase64String(GetLocalMachineCode()),
                                      ClientId };

            string licenseCode = QueryWebService(StringTable.GetString(2767), paramNames, paramValues);
            if (!ArrayUtilities.IsNullOrEmpty(licenseCode))
            {
                licenseCode = DecryptString(licenseCode);

                if (!ArrayUtilities.IsNullOrEmpty(licenseCode))
                {
                    CryptoLicense license = new CryptoLicense(licenseCode, ActivationServer);
                    if (license != null)
                    {
                        if (license.CheckSignature())
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private void CheckServiceNotification()
        {
            Status |= LicenseStatus.ServiceNotificationFailed;

            try
            {
                string[] paramNames = { StringTable.GetString(2709), StringTable.GetString(2732), StringTable.GetString(479) };
                string[] paramValues = {
                                       EncryptString(LicenseCodeText),
                                       Convert.ToBase64String(GetLocalMachineCode()),
                                       ClientId
                                   };

                string returnStatusString = QueryWebService(StringTable.GetString(2784),
                    paramNames, paramValues);

                if (!ArrayUtilities.IsNullOrEmpty(returnStatusString))
                {
                    returnStatusString = DecryptString(returnStatusString);

                    if (!ArrayUtilities.IsNullOrEmpty(returnStatusString))
                    {
                        bool success = Boolean.Parse(returnStatusString);
                        if (success)
                        {
                            Status &= ~LicenseStatus.ServiceNotificationFailed;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Errors[LicenseStatus.ServiceNotificationFailed] = e;
            }
        }

        /// <summary>
        /// Begins to contact the license service for deregistering the
        /// floating license on a background thread. This method returns
        /// immediately if activation is not available. All exceptions of the
        /// background work will be swallowed.
        /// </summary>
        public void  BeginActivateDeregisterFloatingLicense()
        {
            if (copyingSettings)
                return;

            if ((ActiveFeatureFlags & LicenseFeatureFlags.ActivationAvailable) == 0)
                return;

            System.Threading.Thread t = new System.Threading.Thread(DeregisterFloatingLicenseThread);
            t.Start();
        }

        private void DeregisterFloatingLicenseThread()
        {
            try
            {
                DeregisterFloatingLicenseInternal();
            }
            catch
            {
                // swallow all exceptions
            }
        }

        internal void DeregisterFloatingLicenseInternal()
        {
            if (copyingSettings)
                return;

            try
            {
                if ((ActiveFeatureFlags & (LicenseFeatureFlags.DeactivationDeregistrationAvailable | LicenseFeatureFlags.ActivationAvailable))
                    != (LicenseFeatureFlags.DeactivationDeregistrationAvailable | LicenseFeatureFlags.ActivationAvailable))
                    return;

                string[] paramNames = { StringTable.GetString(2709), StringTable.GetString(2732), StringTable.GetString(479) };
                string[] paramValues = {
                                       EncryptString(LicenseCodeText + StringTable.GetString(2451) + LicenseeEmail),
                                       Convert.ToBase64String(GetLocalMachineCode()),
                                       ClientId
                                   };

                string returnStatusString = QueryWebService(StringTable.GetString(2815),
                    paramNames, paramValues);
            }
            catch
            {
                // swallow all exceptions
            }
        }

        /// <summary>
        /// Begins to contact the license service to validate the serial code and
        /// download the license code if the validation is successful. When done,
        /// <see cref="ValidationCompleteCallback">callback</see> is invoked. This
        /// method returns immediately and all exceptions will be swallowed.
        /// </summary>
        /// <param name="serial">the serial code.</param>
        /// <param name="userData">the user data string.</param>
        /// <param name="callback">the call back delegate that is invoked when the
        /// validation is complete.</param>
        public void BeginGetLicenseFromSerial(string serial, string userData, ValidationCompleteCallback callback)
        {
            activationCallback = callback;
            SerialRequest threadStartInfo = new SerialRequest();
            threadStartInfo.Serial = serial;
            threadStartInfo.UserData = userData;
            Thread t = new Thread(GetLicenseFromSerialThread);
            t.Start(threadStartInfo);
        }

        /// <summary>
        /// When the validation is complete, this method will return the
        /// validation result.
        /// </summary>
        /// <returns>
        /// The result of the last serial validation.
        /// </returns>
        public SerialValidationResult EndGetLicenseFromSerial()
        {
            return serialResult;
        }

        private void GetLicenseFromSerialThread(object threadStartInfo)
        {
            serialResult = SerialValidationResult.Failed;

            try
            {
                SerialRequest info = threadStartInfo as SerialRequest;
                serialResult = GetLicenseFromSerial(info.Serial, info.UserData);
                if (activationCallback != null)
                {
                    Deployment.Current.Dispatcher.BeginInvoke(activationCallback);
                    activationCallback = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Contacts the license service to validate the serial code and downloads
        /// the license code if the validation is successful. This method
        /// returns when the operation is complete. This method
        /// will swallow all exceptions.
        /// </summary>
        /// <param name="serial">the serial code.</param>
        /// <returns>the result of the serial validation.</returns>
        public SerialValidationResult GetLicenseFromSerial(string serial)
        {
            return GetLicenseFromSerial(serial, String.Empty);
        }

        /// <summary>
        /// Contacts the license service to validate the serial code and downloads
        /// the license code if the validation is successful. This method
        /// returns when the operation is complete. This method
        /// will swallow all exceptions.
        /// </summary>
        /// <param name="serial">the serial code.</param>
        /// <param name="userData">the user data string.</param>
        /// <returns>the result of the serial validation.</returns>
        public SerialValidationResult GetLicenseFromSerial(string serial, string userData)
        {
            try
            {
                if (!IsSerial(serial))
                    return SerialValidationResult.NotASerial;

                string[] paramNames = { StringTable.GetString(2836), StringTable.GetString(2732), StringTable.GetString(2849), StringTable.GetString(479) };
                string[] paramValues =  { EncryptString(serial),
                                      Convert.ToBase64String(GetLocalMachineCode()),
                                      EncryptString(userData),
                                      ClientId };

                string newLicenseCode = QueryWebService(StringTable.GetString(2866), paramNames, paramValues);
                newLicenseCode = DecryptString(newLicenseCode);
                if (newLicenseCode != null && newLicenseCode.Length > 0)
                {
                    LicenseCode = newLicenseCode;
                    return SerialValidationResult.Success;
                }
            }
            catch (Exception e)
            {
                Errors[LicenseStatus.SerialCodeInvalid] = e;
            }
            return SerialValidationResult.Failed;
        }

        /// <summary>
        /// Override this method to initialize the WebRequest to the license
        /// server.
        /// </summary>
        /// <param name="request">A HttpWebRequest instance.</param>
        public virtual void InitWebRequest(HttpWebRequest request)
        {
        }

        /// <summary>
        /// Sends a request to CryptoLicensing server.
        /// </summary>
        /// <param name="methodName">the name of the CryptoLicensing method</param>
        /// <param name="paramNames">an array of the parameter names</param>
        /// <param name="paramValues">an array of the parameter values</param>
        /// <returns>the string that the CryptoLicensing server returns.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public string QueryWebService(string methodName, string[] paramNames, string[] paramValues)
        {
            if (ServiceUrl == null || ServiceUrl.Length == 0)
            {
                throw new InvalidOperationException(StringTable.GetString(2895));
            }

            string webServiceURL = ArrayUtilities.CombineUrl(ServiceUrl, methodName);

            HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(webServiceURL);
            InitWebRequest(myRequest);

            myRequest.Method = StringTable.GetString(3097);
            myRequest.ContentType = StringTable.GetString(3106);

            string buf = ArrayUtilities.GetQueryString(paramNames, paramValues);
            requestBody = Encoding.UTF8.GetBytes(buf);

            if (requestBody.Length > 0)
            {
                readyEvent.Reset();
                machineKey = null;

                IAsyncResult r = myRequest.BeginGetRequestStream(new AsyncCallback(OnRequestStreamReady), myRequest);
                readyEvent.WaitOne();
            }

            return machineKey;
        }

        private void OnRequestStreamReady(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)asynchronousResult.AsyncState;

                Stream requestStream = webRequest.EndGetRequestStream(asynchronousResult);

                // Write to the request stream.
                requestStream.Write(requestBody, 0, requestBody.Length);
                requestStream.Close();

                IAsyncResult r = webRequest.BeginGetResponse(new AsyncCallback(OnResponseReceived), webRequest);
            }
            catch
            {
                readyEvent.Set();
            }
        }

        private void OnResponseReceived(IAsyncResult callbackResult)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)callbackResult.AsyncState;
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.EndGetResponse(callbackResult);
                Stream stream = webResponse.GetResponseStream();

                StreamReader readStream = new StreamReader(stream);
                machineKey = readStream.ReadToEnd();

                stream.Close();
                readStream.Close();
                webResponse.Close();

                string startTag = StringTable.GetString(3173);
                int posStart = machineKey.IndexOf(startTag);

                if (posStart == -1)
                {
                    machineKey = String.Empty;
                }
                else
                {
                    posStart = machineKey.IndexOf(StringTable.GetString(3216), posStart);

                    if (posStart == -1)
                    {
                        machineKey = String.Empty;
                    }
                    else
                    {
                        int posEnd = machineKey.IndexOf(StringTable.GetString(3219), posStart);

                        if (posEnd == -1)
                        {
                            machineKey = String.Empty;
                        }
                        else
                        {
                            machineKey = machineKey.Substring(posStart + 1, posEnd - posStart - 1);
                        }
                    }
                }
            }
            catch { }
            readyEvent.Set();
        }

        /// <summary>
        /// Gets/sets whether a separate runtime license is to be used.
        /// </summary>
        public bool HasSeparateRuntimeLicense
        {
            get
            {
                bool isValid = CheckSignature();

                return ((ActiveFeatureFlags & LicenseFeatureFlags.HasRuntimeLicense) != 0);
            }
            set
            {
                if (!IsLoaded)
                    throw new InvalidOperationException(StringTable.GetString(1560));

                if (value)
                {
                    ActiveFeatureFlags |= LicenseFeatureFlags.HasRuntimeLicense;
                }
                else
                {
                    ActiveFeatureFlags &= ~LicenseFeatureFlags.HasRuntimeLicense;
                }
            }
        }
    }
}
