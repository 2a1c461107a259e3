using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Net;
using Licensing;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Represents a crypto license. This class provides the methods necessary
	/// to activate and deactivate as well as all the access methods needed to 
	/// retrieve data from and edit license information.
	/// </summary>
	public partial class CryptoLicense
	{
		#region validation/activation methods

		/// <summary>
		/// Attempts to determine if the license is valid. 
		/// </summary>
		/// <returns>The license status.</returns>
		public virtual LicenseStatus Status
		{
			get
			{
				EnsureValidated();
				return Status2;
			}
		}

		/// <summary>
		/// Gets the exception thrown as a result of the specified status.
		/// </summary>
		/// <param name="status">The license status.</param>
		/// <returns>The exception thrown as a result of the activation 
		/// method called.</returns>
		public Exception GetStatusException(LicenseStatus status)
		{
			if (this.StatusExceptions.ContainsKey(status))
				return this.StatusExceptions[status] as Exception;
			return null;
		}

		internal void EnsureValidated()
		{
			// if no status is determined check if license is valid locally
			if (Status2 == LicenseStatus.NotValidated)
			{
				DetermineStatus();
			}
		}

		internal UsageTracker Activation
		{
			get
			{
				if (activation == null)
				{
					activation = CreateActivation();
				}
				return activation;
			}
		}

		internal virtual UsageTracker CreateActivation() => new UsageTracker(this);

		internal CustomInfoStore Lease
		{
			get
			{
				if (lease == null)
				{
					lease = CreateLease();
				}
				return lease;
			}
		}

		internal virtual CustomInfoStore CreateLease() => new CustomInfoStore(this);

		public virtual int GetActivationContextLimit(string activationContext)
		{
			if (CryptoUtil.IsNullOrEmpty(activationContext))
				return MaxActivations;

			try
			{
				var context = GetUserDataFieldValue(activationContext, StringTable.ReadString(1756));

				if (context != null)
					return Int32.Parse(context);
			}
			catch (Exception)
			{
			}

			return 0;
		}

		/// <summary>
		/// Gets or sets the activation context data for this license.
		///  The activation context data is recorded during the activation process
		///  to aid in the identification of multiple activations that occur on the same license.
		/// </summary>
		public string ActivationContext
		{
			get { return ActivationContextValue; }
			set { ActivationContextValue = value; }
		}

		/// <summary>
		/// Gets or Sets the additional data associated with this license.
		/// </summary>
		public string AdditionalData
		{
			get { return AdditionalDataValue; }
			set { AdditionalDataValue = value; }
		}

		private string BuildRequestData()
		{
			// custom data
			return LicenseKey + StringTable.ReadString(1756) + ActivationContextValue + StringTable.ReadString(1756) + AdditionalDataValue;
		}

		private void ActivateOnline()
		{
			Status2 |= LicenseStatus.ActivationFailed;

			try
			{
				string[] paramNames = 
                {
					StringTable.ReadString(2989),
					StringTable.ReadString(3012),
					StringTable.ReadString(3047)
                };

				string[] paramValues = 
                {
					EncryptString ( BuildRequestData() ),
					Convert.ToBase64String(GetLocalMachineCode()),
					ClientToken
                };

				// activate license
				string result = QueryWebService( StringTable.ReadString(3080), paramNames, paramValues );
				if ( !CryptoUtil.IsNullOrEmpty( result ) )
				{
					result = DecryptString( result );

					if ( !CryptoUtil.IsNullOrEmpty( result ) )
					{
						if ( result == LicenseStatus.LicenseServerMachineCodeInvalid.ToString() )
						{
							Status2 |= LicenseStatus.LicenseServerMachineCodeInvalid;
						}
						else
						{
							// deserialize license 
							CryptoLicense tempLicense = new CryptoLicense( result, RuntimeLicenseKey );

							if ( tempLicense != null )
							{
								if ( tempLicense.Validate() )
								{
									copyingSettings = true;
									CopySettingsFrom( tempLicense );
									copyingSettings = false;

									Status2 = LicenseStatus.Valid;

                                    bool saveRequired = false;

                                    if (ActivationsAreFloating)
                                    {
                                        if (HasFloatingLeasePeriod)
                                        {
                                            saveRequired = true;
                                        }
                                    }
                                    else
                                    {
                                        saveRequired = true;
                                    }

                                    if (saveRequired)
                                    {
                                        // save the license to the local machine
                                        if (!Save())
                                            throw new Exception(StringTable.ReadString(3097), StatusExceptions[LicenseStatus.NotValidated] as Exception);
                                    }

					                DeleteDeactivationRecord();
                                }
							}
						}
					}
				}
			}
			catch ( Exception exc )
			{
				StatusExceptions[LicenseStatus.ActivationFailed] = exc;
			}
		}

        private bool VerifyOnline()
        {
            string[] paramNames = 
            {
				StringTable.ReadString(2989),
				StringTable.ReadString(3012),
				StringTable.ReadString(3047)
            };

            string[] paramValues = 
            {
				EncryptString ( BuildRequestData() ),
				System.Convert.ToBase64String(GetLocalMachineCode()),
				ClientToken
            };

            // activate license
            string result = QueryWebService( StringTable.ReadString(3080), paramNames, paramValues );
            if ( !CryptoUtil.IsNullOrEmpty( result ) )
            {
                result = DecryptString( result );

                if ( !CryptoUtil.IsNullOrEmpty( result ) )
                {
                    CryptoLicense tempLicense = new CryptoLicense( result, RuntimeLicenseKey );

                    if ( ( tempLicense != null ) && tempLicense.Validate() )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

		private void CheckServiceNotification()
		{
			Status2 |= LicenseStatus.ServiceNotificationFailed;

			try
			{
				string[] paramNames = 
                {
					StringTable.ReadString(2989),
					StringTable.ReadString(3012),
					StringTable.ReadString(3047)
                };

				string[] paramValues = 
                {
					EncryptString(LicenseKey), 
					Convert.ToBase64String(GetLocalMachineCode()),
					ClientToken
                };

				// notify license service
				string result = QueryWebService(StringTable.ReadString(3271), paramNames, paramValues);

				if (!CryptoUtil.IsNullOrEmpty(result))
				{
					result = DecryptString(result);

					if (!CryptoUtil.IsNullOrEmpty(result))
					{
						if (bool.Parse(result))
							Status2 &= ~LicenseStatus.ServiceNotificationFailed;
					}
				}
			}
			catch (Exception exc)
			{
				StatusExceptions[LicenseStatus.ServiceNotificationFailed] = exc;
			}
		}

		public bool ReleaseFloatingHeartbeatLicenseSlotOnDispose
		{
			get { return releaseFloatingSlotOnDispose; }
			set { releaseFloatingSlotOnDispose = value; }
		}

		internal void SendDeactivation()
		{
			if (copyingSettings)
				return;

			try
			{
				if ((Flags & (LicenseFlags.HasActivations | LicenseFlags.FloatingActivations)) != (LicenseFlags.HasActivations | LicenseFlags.FloatingActivations))
					return;

				if ((Flags & LicenseFlags.IsRuntimeLicense) != 0 && !runtimeValidated)
					return;

				if ((Flags & LicenseFlags.IsRuntimeLicense) == 0
					&& (Flags & LicenseFlags.ReleaseSlotOnDisposeOnly) != 0
					&& !releaseFloatingSlotOnDispose)
				{
					return;
				}

				// check to see if activation failed
				if ((Status2 & LicenseStatus.ActivationFailed) != 0)
					return;

				string[] paramNames = {
					StringTable.ReadString(2989),
					StringTable.ReadString(3012),
					StringTable.ReadString(3047) };

				string[] paramValues = 
                {
					EncryptString ( BuildRequestData() ),
					System.Convert.ToBase64String(GetLocalMachineCode()),
					ClientToken
                };

				QueryWebService(StringTable.ReadString(3302), paramNames, paramValues);
			}
			catch (Exception exc)
			{
				StatusExceptions[LicenseStatus.Deactivated] = exc;
			}
		}

		#endregion

		#region serial validation methods

		/// <summary>
        /// Gets a license from a serial code whose license has been pre-created on the license server.
		/// </summary>
		/// <param name="serial">The serial code.</param>
		/// <returns>The SerialValidationResult.</returns>
		public SerialValidationResult GetLicenseFromSerial(string serial)
        {
            return GetLicenseFromSerial(serial, string.Empty);
        }

		/// <summary>
        /// Gets a license from a serial code whose license has been pre-created on the license server.
		/// </summary>
		/// <param name="serial">The serial code.</param>
		/// <param name="userData">UserData that was assigned to this license.</param>
		/// <returns>The SerialValidationResult.</returns>
		public SerialValidationResult GetLicenseFromSerial(string serial, string userData)
		{
			try
			{
				if (!IsSerial(serial))
				{
					return SerialValidationResult.NotASerial;
				}

				string[] paramNames = 
                {
					StringTable.ReadString(3323),
					StringTable.ReadString(3012),
					StringTable.ReadString(3336),
					StringTable.ReadString(3047)
                };

				string[] paramValues = 
                {
					EncryptString ( serial ),
					System.Convert.ToBase64String(GetLocalMachineCode()),
					EncryptString ( userData ),
					ClientToken
                };

				string result = QueryWebService( StringTable.ReadString(3353), paramNames, paramValues );
				result = DecryptString( result );

				if ( result != null && result.Length > 0 )
				{
					// this is a license code
					LicenseCode = result;
					return SerialValidationResult.Success;
				}
			}
			catch ( Exception exc )
			{
				StatusExceptions[LicenseStatus.SerialCodeInvalid] = exc;
			}

			return SerialValidationResult.Failed;
		}

		/// <summary>
		/// Retrieves a license code from a license service deployed by the customer.
		/// </summary>
		/// <param name="filename">The value sent to the license service.</param>
		/// <returns>True if a license code was retrieved, False otherwise.
		/// </returns>
		public bool RetrieveLicenseCodeFromCustomerDeployedLicenseService( string filename )
		{
			try
			{
				string[] paramNames = 
                {
					StringTable.ReadString(3382),
					StringTable.ReadString(3047)
                };

				string[] paramValues = 
                {
					EncryptString ( filename ), 
					ClientToken
                };

				string result = QueryWebService( StringTable.ReadString(3399), paramNames, paramValues );
				result = DecryptString( result );

				if ( result != null && result.Length > 0 )
				{
					// this is a license code
					LicenseCode = result;
					return true;
				}
			}
			catch (Exception exc)
			{
				StatusExceptions[LicenseStatus.NotValidated] = exc;
			}

			return false;
		}

		#endregion

		#region web service support

		/// <summary>
		/// This event fires prior to calling any web services on the license server and 
		/// allows a subscriber to modify the HttpWebRequest object as may be required.
		/// </summary>
		public event InitWebRequestEventHandler OnInitWebRequest
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				initWebRequestHandler += value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				initWebRequestHandler -= value;
			}
		}

		/// <summary>
		/// Raises the InitWebRequest event.
		/// </summary>
		/// <param name="request">The web request about to be sent.</param>
		public virtual void InitWebRequest(HttpWebRequest request)
		{
			if (initWebRequestHandler != null)
			{
				InitWebRequestEventArgs e = new InitWebRequestEventArgs(request);
				initWebRequestHandler(this, e);
			}
		}

		/// <summary>
		/// Queries the web service.
		/// </summary>
		/// <param name="methodName">The method name.</param>
		/// <param name="paramNames">The param names.</param>
		/// <param name="paramValues">The param values.</param>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		public string QueryWebService( string methodName, string[] paramNames, string[] paramValues )
		{
			if (ServiceUrl == null || ServiceUrl.Length == 0)
				throw new InvalidOperationException( StringTable.ReadString(3506) );

			string requestUri = CryptoUtil.CombineUrl( ServiceUrl, methodName );
			HttpWebRequest request = (HttpWebRequest) WebRequest.Create(requestUri);

			InitWebRequest(request);

			// put together the URL to go with the request and work out the other stuff about the request
			request.Method = StringTable.ReadString(3708);
			request.ContentType = StringTable.ReadString(3717);

			string query = CryptoUtil.BuildQueryString( paramNames, paramValues );
			byte[] requestData = Encoding.ASCII.GetBytes(query);
			request.ContentLength = requestData.Length;

			// get the Stream through which to write out request
			Stream requestOut;
			if (requestData.Length > 0)
			{
				requestOut = request.GetRequestStream();
				requestOut.Write(requestData, 0, requestData.Length);
				requestOut.Close();
			}

			// go get the response
			WebResponse response = null;
			string result = null;

			System.IO.StreamReader reader = null;

			try
			{
				response = request.GetResponse();

				reader = new StreamReader(response.GetResponseStream());
				result = reader.ReadToEnd();

				if ( result.Length > 0 )
				{
				    try
				    {
					    XmlDocument doc = new XmlDocument();
					    doc.XmlResolver = null;
					    doc.LoadXml( result );
					    result = doc.DocumentElement.InnerText;
				    }
				    catch
				    {
					    throw new Exception( StringTable.ReadString(3784) );
				    }
				}
			}
			finally
			{
				if (reader != null) 
					reader.Close();

				if (response != null) 
					response.Close();
			}

			if (result.StartsWith( StringTable.ReadString(3817) ))
				throw new LicenseServiceException( result.Substring( StringTable.ReadString(3817).Length ) );
			else
				return result;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Determines whether the license has a separate runtime license.
		/// </summary>
		public bool HasSeparateRuntimeLicense
		{
			get
			{
				Validate();

				return ((Flags & LicenseFlags.HasSeparateRuntimeLicense) != 0);
			}
			set
			{
				if (!IsConfigurable) throw new System.InvalidOperationException( StringTable.ReadString(913) );

				// set on the license options flag
				if (value)
					Flags |= LicenseFlags.HasSeparateRuntimeLicense;
				else
					Flags &= ~LicenseFlags.HasSeparateRuntimeLicense;
			}
		}

		/// <summary>
		/// Gets and Sets the runtime license code.
		/// </summary>
		public string ExplicitRunTimeLicenseCode
		{
			get
			{
				// force a validate to make sure the runtime license code is set
				Validate();

				return ExplicitRuntimeCode;
			}
			set
			{
				if (!IsConfigurable) throw new System.InvalidOperationException( StringTable.ReadString(913) );

				ExplicitRuntimeCode = value;
				if (ExplicitRuntimeCode != null && ExplicitRuntimeCode.Length > 0)
					Flags |= LicenseFlags.UseExplicitRuntimeLicensing;
				else
					Flags &= ~LicenseFlags.UseExplicitRuntimeLicensing;
			}
		}

		#endregion
	}
}
