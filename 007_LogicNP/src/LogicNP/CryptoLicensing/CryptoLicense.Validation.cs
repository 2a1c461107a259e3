using System;
using System.Net;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Windows.Browser;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Reflection;
using ConfigStore;

namespace LogicNP.CryptoLicensing
{
    /// <summary>
    /// CryptoLicense class encapsulates all functionality of the LogicNP CryptoLicensing License Key System.
    /// </summary>
    public partial class CryptoLicense
    {
        virtual internal bool VerifyStrongName()
        {
            try
            {
                FindHostAssembly();

                if (LicenseAssembly == null)
                    throw new Exception(EmbeddedResourceReader.ReadString(3410));

                byte[] btokenRT = LicenseAssembly.GetName().GetPublicKey();

                if (Base64Codec.IsNullOrEmpty(btokenRT))
                    throw new Exception(EmbeddedResourceReader.ReadString(3616));

                string location = LicenseAssembly.Location;
                return VerifyAssemblyFile(location);
            }
            catch (Exception e)
            {
                ErrorsByStatus[LicenseStatus.StrongNameVerificationFailed] = e;
            }

            return false;
        }

        private static bool HasRuntimeTypeAvailable()
        {
            return Type.GetType(EmbeddedResourceReader.ReadString(3675)) != null;
        }

        internal static bool VerifyAssemblyFile(string nameLocation)
        {
            try
            {
                if (nameLocation == null || nameLocation.Length == 0)
                    return true;

                if (Environment.Version.Major >= 4 && !HasRuntimeTypeAvailable())
                    return StrongNameHelperDotNet40.VerifyStrongName(nameLocation);

                bool verified = false;
                bool result = StrongNameVerifier.VerifySignature(nameLocation, true, ref verified);
                return verified ? result : false;
            }
            catch (DllNotFoundException)
            {
            }

            return true;
        }

        virtual internal bool VerifyOwnAssembly()
        {
            try
            {
                Assembly assemblyRT = typeof(CryptoLicense).Assembly;
                AssemblyName currentNameRT = assemblyRT.GetName();
                
                if (currentNameRT.Name != EmbeddedResourceReader.ReadString(3700))
                    return true;

                byte[] btokenRT = currentNameRT.GetPublicKeyToken();

                if (Base64Codec.IsNullOrEmpty(btokenRT))
                    return false;

                if (!Base64Codec.BytesEqual(btokenRT, 0, SeedBytes, 0, SeedBytes.Length))
                    return false;

                string locationRT = assemblyRT.Location;
                return VerifyAssemblyFile(locationRT); 
            }
            catch(Exception e)
            {
                ErrorsByStatus[LicenseStatus.CryptoLicensingModuleTampered] = e;
            }

            return false;
        }

        internal void OnRunTimeLimitReached(object s, EventArgs e)
        {
            StopRunTimeCounter();

            LicenseStatus |= LicenseStatus.RunTimeExceeded;

            if (validationCompletedHandler != null)
                validationCompletedHandler(this, EventArgs.Empty);
        }

        internal void OnCumulativeTimerTick(object s, EventArgs e)
        {
            RunTimeCounter tm = FileTimeMeasure;
            tm.CumulativeRunTime = tm.CumulativeRunTime + FormatVersion;

            if (FileTimeMeasure.CumulativeRunTime >= MaxUsers)
            {
                StopCumulativeCounter();

                LicenseStatus |= LicenseStatus.CumulativeRunTimeExceeded;

                if (storageHandler != null)
                    storageHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Event which is raised when the RunTime specified exceeded. 
        /// </summary>
        public event EventHandler RunTimeExceeded
        {
            add { validationCompletedHandler += value; }
            remove { validationCompletedHandler -= value; }
        }

        private void StopRunTimeCounter()
        {
            try
            {
                if (verifyRequest != null)
                {
                    verifyRequest.Stop();
                    verifyRequest = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Event which is raised when the Cumulative RunTime specified exceeded. 
        /// </summary>
        public event EventHandler CumulativeRunTimeExceeded
        {
            add { storageHandler += value; }
            remove { storageHandler -= value; }
        }

        private void StopCumulativeCounter()
        {
            try
            {
                if (verifyResponse != null)
                {
                    verifyResponse.Stop();
                    verifyResponse = null;
                }
            }
            catch
            {
            }
        }

        private void HandleValidationChanged(bool changed)
        {
        }

        /// <summary>
        /// The status of the license validation.
        /// </summary>
        virtual public LicenseStatus Status
        {
            get
            {
                RunValidationCallback();

                return LicenseStatus;
            }
        }

        /// <summary>
        /// Validates license asynchronously.
        /// </summary>
        /// <param name="callback">Callback function to call when validation is complete.</param>
        public void BeginValidate(ValidationCompleteCallback callback)
        {
            onValidationComplete = callback;

            Thread validationThread = new Thread(new ThreadStart(RunValidationCallback));
            validationThread.Start();
        }

        /// <summary>
        /// Completes the asynchronous validation of license.
        /// </summary>
        /// <returns>License status.</returns>
        public LicenseStatus EndValidate()
        {
            return LicenseStatus;
        }

        /// <summary>
        /// GetStatusException method retrieves the Exception that caused the specified status.
        /// </summary>
        /// <param name="status">The status whose Exception is retrieved.</param>
        /// <returns>The caused Exception or null if none was recorded for the status.</returns>
        public Exception GetStatusException(LicenseStatus status)
        {
            if (ErrorsByStatus.ContainsKey(status))
                return ErrorsByStatus[status];
            else
                return null;
        }

        internal void RunValidationCallback()
        {
            if (LicenseStatus == LicenseStatus.NotValidated)
                EvaluateLicenseStatus();

            if (onValidationComplete != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(onValidationComplete, new object[0]);
                onValidationComplete = null;
            }

        }

        internal RunTimeCounter FileTimeMeasure
        {
            get
            {
                if (webRequest == null)
                    webRequest = CreateRunTimeCounter();
                return webRequest;
            }
        }

        virtual internal RunTimeCounter CreateRunTimeCounter()
        {
            return new RunTimeCounter(this);
        }

        internal CumulativeCounter CryptoLicenseCoreRef
        {
            get
            {
                if (webResponse == null)
                    webResponse = CreateCumulativeCounter();
                return webResponse;
            }
        }

        virtual internal CumulativeCounter CreateCumulativeCounter()
        {
            return new CumulativeCounter(this);
        }

        /// <summary>
        /// GetActivationContextLimit method retrieves the maximum allowed activations current
        /// license instance and the specified activation context can have.
        /// </summary>
        /// <param name="activationContext">User defined activation context.</param>
        /// <returns>Maximum allowed activations for the activation context, or 0 if it cannot
        /// be determined.</returns>
        virtual public int GetActivationContextLimit(string activationContext)
        {
            if (Base64Codec.IsNullOrEmpty(activationContext))
                return MaxActivations;

            try
            {
                string str = GetUserDataFieldValue(activationContext, EmbeddedResourceReader.ReadString(2296));

                if (str != null)
                    return int.Parse(str);
            }
            catch
            {
            }

            return 0;
        }

        /// <summary>
        /// ActivationContext property gets or sets user defined activation context used in the activation process.
        /// </summary>
        public string ActivationContext
        {
            get { return OfflineCode; }
            set { OfflineCode = value; }
        }

        /// <summary>
        /// AdditionalData property gets or sets user defined additional data used in the activation process.
        /// </summary>
        public string AdditionalData
        {
            get { return ActivationCode; }
            set { ActivationCode = value; }
        }

        private string BuildActivationPayload()
        {
            return LicenseCodeText + EmbeddedResourceReader.ReadString(2296) + OfflineCode + EmbeddedResourceReader.ReadString(2296) + ActivationCode;
        }

        private void ActivateLicense()
        {
            LicenseStatus |= LicenseStatus.ActivationFailed;

            try
            {
                string[] strParams = new string[] { EmbeddedResourceReader.ReadString(3747), EmbeddedResourceReader.ReadString(3770), EmbeddedResourceReader.ReadString(482) };
                string[] strValues = new string[] { EncryptString(BuildActivationPayload()), Convert.ToBase64String(GetLocalMachineCode()), ProxyPassword };

                string str = QueryWebService(EmbeddedResourceReader.ReadString(3805), strParams, strValues);

                // decrypte and check the result 
                if (Base64Codec.IsNullOrEmpty(str) == false)
                {
                    str = DecryptString(str);

                    if (Base64Codec.IsNullOrEmpty(str) == false)
                    {
                        if (str == LicenseStatus.LicenseServerMachineCodeInvalid.ToString())
                        {
                            LicenseStatus |= LicenseStatus.LicenseServerMachineCodeInvalid;
                        }
                        else
                        {
                            CryptoLicense license = new CryptoLicense(str, ProxyUser);
                            if (license != null)
                            {
                                if (license.CheckSignature())
                                {
                                    isValidating = true;
                                    CopySettingsFrom(license);
                                    isValidating = false;

                                    LicenseStatus = LicenseStatus.Valid;

                                    bool bLongueurSaveNeeded = false;
                                    if (ActivationsAreFloating)
                                    {
                                        if (HasFloatingLeasePeriod)
                                            bLongueurSaveNeeded = true;
                                    }
                                    else
                                    {
                                        bLongueurSaveNeeded = true;
                                    }

                                    if (bLongueurSaveNeeded)
                                    {
                                        if (!Save())
                                            throw new Exception(EmbeddedResourceReader.ReadString(3822), ErrorsByStatus[LicenseStatus.NotValidated]);
                                    }

                                    bool bOK = DeleteDeactivationRecord();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorsByStatus[LicenseStatus.ActivationFailed] = e;
            }
        }

        private bool CheckRemoteLicense()
        {
            string[] strParams = new string[] { EmbeddedResourceReader.ReadString(3747), EmbeddedResourceReader.ReadString(3770), EmbeddedResourceReader.ReadString(482) };
            string[] strValues = new string[] { EncryptString(BuildActivationPayload()), Convert.ToBase64String(GetLocalMachineCode()), ProxyPassword };

            string str = QueryWebService(EmbeddedResourceReader.ReadString(3805), strParams, strValues);

            // decrypte and check the result 
            if (Base64Codec.IsNullOrEmpty(str) == false)
            {
                str = DecryptString(str);

                if (Base64Codec.IsNullOrEmpty(str) == false)
                {
                    CryptoLicense license = new CryptoLicense(str, ProxyUser);
                    if (license != null)
                    {
                        if (license.CheckSignature())
                            return true;
                    }
                }
            }

            return false;
        }

        private void CheckServiceNotification()
        {
            LicenseStatus |= LicenseStatus.ServiceNotificationFailed;

            try
            {
                string[] strParams = new string[] { EmbeddedResourceReader.ReadString(3747), EmbeddedResourceReader.ReadString(3770), EmbeddedResourceReader.ReadString(482) };
                string[] strValues = new string[] { EncryptString(LicenseCodeText), Convert.ToBase64String(GetLocalMachineCode()), ProxyPassword };

                string str = QueryWebService(EmbeddedResourceReader.ReadString(3996), strParams, strValues);

                if (Base64Codec.IsNullOrEmpty(str) == false)
                {
                    str = DecryptString(str);

                    if (Base64Codec.IsNullOrEmpty(str) == false)
                    {
                        bool success = bool.Parse(str);
                        if (success)
                        {
                            LicenseStatus = LicenseStatus & ~LicenseStatus.ServiceNotificationFailed;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorsByStatus[LicenseStatus.ServiceNotificationFailed] = e;
            }
        }

        /// <summary>
        /// Deactivates the floating license in background.
        /// </summary>
        public void BeginActivateDeregisterFloatingLicense()
        {
            if (isValidating)
                return;

            if ((Features & LicenseFlags.Heartbeat) == 0)
                return;

            Thread deactiveThread = new Thread(new ThreadStart(DeregisterFloatingLicenseWorker));
            deactiveThread.Start();
        }

        private void DeregisterFloatingLicenseWorker()
        {
            try
            {
                DeregisterFloatingLicense();
            }
            catch
            {
            }
        }

        /// <summary>
        /// ReleaseFloatingHeartbeatLicenseSlotOnDispose property indicates whether to release the floating 
        /// and heartbeat license slot when the CryptoLicense object is getting disposed.
        /// </summary>
        public bool ReleaseFloatingHeartbeatLicenseSlotOnDispose
        {
            get { return releaseSlotOnDispose; }
            set { releaseSlotOnDispose = value; }
        }

        internal void DeregisterFloatingLicense()
        {
            if (isValidating)
                return;
                
            try
            {
                if ((Features & (LicenseFlags.LicenseFloatingPeriod | LicenseFlags.Heartbeat)) != (LicenseFlags.LicenseFloatingPeriod | LicenseFlags.Heartbeat))
                    return;

                if ((Features & LicenseFlags.ServiceNotificationPeriod) != 0 && isSurrenderingLease == false)
                    return;

                if ((Features & LicenseFlags.ServiceNotificationPeriod) == 0 && (Features & LicenseFlags.HeartbeatPeriod) != 0 && releaseSlotOnDispose == false)
                    return;

                if ((LicenseStatus & LicenseStatus.ActivationFailed) != 0)
                    return;

                string[] strParams = new string[] { EmbeddedResourceReader.ReadString(3747), EmbeddedResourceReader.ReadString(3770), EmbeddedResourceReader.ReadString(482) };
                string[] strValues = new string[] { EncryptString(BuildActivationPayload()), Convert.ToBase64String(GetLocalMachineCode()), ProxyPassword };

                QueryWebService(EmbeddedResourceReader.ReadString(4027), strParams, strValues);
            }
            catch (Exception e)
            {
                ErrorsByStatus[LicenseStatus.Deactivated] = e;
            }
        }

        /// <summary>
        /// BeginGetLicenseFromSerial method initiates the serial number validation and license retrieval process asynchronously and returns immediately.
        /// </summary>
        /// <param name="serial">Serial number you want to validate and from which you want to retrieve a license.</param>
        /// <param name="userData">The user defined custom data associated with the serial number and the license.</param>
        /// <param name="callback">The callback method to call when the process is done. </param>
        public void BeginGetLicenseFromSerial(string serial, string userData, ValidationCompleteCallback callback)
        {
            onSerialValidation = callback;

            CodeDetailHolder holder = new CodeDetailHolder();
            holder.Code = serial;
            holder.Detail = userData;

            ParameterizedThreadStart pts = new ParameterizedThreadStart(GetLicenseFromSerialWorker);

            Thread t = new Thread(pts);
            t.Start(holder);
        }

        /// <summary>
        /// EndGetLicenseFromSerial method finishes the license retrieval from serial number process and returns the status.
        /// </summary>
        /// <returns>Result of the license retrievel</returns>
        public SerialValidationResult EndGetLicenseFromSerial()
        {
            return serialResult;
        }

        private void GetLicenseFromSerialWorker(Object obj)
        {
            serialResult = SerialValidationResult.Failed;

            try
            {
                CodeDetailHolder holder = obj as CodeDetailHolder;

                serialResult = GetLicenseFromSerial(holder.Code, holder.Detail);

                if (onSerialValidation != null)
                {
                    Deployment.Current.Dispatcher.BeginInvoke(onSerialValidation, new object[0]);
                    onSerialValidation = null;
                }
            }
            catch
            {
            }

        }


        /// <summary>
        /// GetLicenseFromSerial method validates the serial number and retrieves a license.
        /// </summary>
        /// <param name="serial">Serial number you want to validate and from which you want to retrieve a license.</param>
        /// <returns>Success if the license was retrieved successfully. Use LicenseCode property to get the license.</returns>
        public SerialValidationResult GetLicenseFromSerial(string serial)
        {
            return GetLicenseFromSerial(serial, String.Empty);
        }

        /// <summary>
        /// GetLicenseFromSerial method validates the serial number with user defined custom data and retrieves a license.
        /// </summary>
        /// <param name="serial">Serial number you want to validate and from which you want to retrieve a license.</param>
        /// <param name="userData">The user defined custom data associated with the serial number and the license.</param>
        /// <returns>Success if the license was retrieved successfully. Use LicenseCode property to get the license.</returns>
        public SerialValidationResult GetLicenseFromSerial(string serial, string userData)
        {
            try
            {
                if (!IsSerial(serial))
                    return SerialValidationResult.NotASerial;

                string[] strParams = new string[] { EmbeddedResourceReader.ReadString(4048), EmbeddedResourceReader.ReadString(3770), EmbeddedResourceReader.ReadString(4061), EmbeddedResourceReader.ReadString(482) };
                string[] strValues = new string[] { EncryptString(serial), Convert.ToBase64String(GetLocalMachineCode()), EncryptString(userData), ProxyPassword };

                string str = QueryWebService(EmbeddedResourceReader.ReadString(4078), strParams, strValues);

                str = DecryptString(str);

                if (str != null && str.Length > 0)
                {
                    LicenseCode = str;

                    return SerialValidationResult.Success;
                }
            }
            catch (Exception e)
            {
                ErrorsByStatus[LicenseStatus.SerialCodeInvalid] = e;
            }

            return SerialValidationResult.Failed;
        }

        public bool RetrieveLicenseCodeFromCustomerDeployedLicenseService(string filename)
        {
            try
            {
                string[] strParams = new string[] { EmbeddedResourceReader.ReadString(4107), EmbeddedResourceReader.ReadString(482) };
                string[] strValues = new string[] { EncryptString(filename), ProxyPassword };

                string str = QueryWebService(EmbeddedResourceReader.ReadString(4124), strParams, strValues);

                str = DecryptString(str);

                if (str != null && str.Length > 0)
                {
                    LicenseCode = str;

                    return true;
                }
            }
            catch (Exception e)
            {
                ErrorsByStatus[LicenseStatus.NotValidated] = e;
            }

            return false;
        }

        /// <summary>
        /// OnInitWebRequest event is raised when the License library is about to make a web request.  
        /// </summary>
        public event InitWebRequestEventHandler OnInitWebRequest
        {
            add { initWebRequestHandler += value; }
            remove { initWebRequestHandler -= value; }
        }

        /// <summary>
        /// OnInitWebRequest virtual method gets called when the License library is about to make a web request.  
        /// This method raises OnInitWebRequest event. Those who want to use custom client functionalities which 
        /// is not supported by OnInitWebRequest event can override this method for extented functionalities.
        /// </summary>
        virtual public void InitWebRequest(HttpWebRequest request)
        {
            if (initWebRequestHandler != null)
            {
                InitWebRequestEventArgs e = new InitWebRequestEventArgs(request);
                initWebRequestHandler(this, e);
            }
        }

        /// <summary>
        /// Queries the service for the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string QueryWebService(string methodName, string[] paramNames, string[] paramValues)
        {
            if (ServiceUrl == null || ServiceUrl.Length == 0)
                throw new InvalidOperationException(EmbeddedResourceReader.ReadString(4231));

            string url = Base64Codec.AppendMethodToUrl(ServiceUrl, methodName);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            InitWebRequest(request);

            request.Method = EmbeddedResourceReader.ReadString(4433);
            request.ContentType = EmbeddedResourceReader.ReadString(4442);

            string strPostData = Base64Codec.BuildPostData(paramNames, paramValues);

            requestBytes = Encoding.UTF8.GetBytes(strPostData);

            requestCompleted.Reset();
            responseText = null;

            request.BeginGetRequestStream(new AsyncCallback(OnRequestStreamReady), request);

            requestCompleted.WaitOne();

            return responseText;
        }

        private void OnRequestStreamReady(IAsyncResult asynchronousResult)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;

                Stream postStream = request.EndGetRequestStream(asynchronousResult);
                postStream.Write(requestBytes, 0, requestBytes.Length);
                postStream.Close();

                request.BeginGetResponse(new AsyncCallback(OnLicenseResponse), request);
            }
            catch
            {
                requestCompleted.Set();
            }
        }
    }
}
