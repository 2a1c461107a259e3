/*
 * Connects a license object to a remote license service over HTTP POST and exposes status and
 * helper objects that are built on first use. Activation, validation notice, deactivation, serial
 * lookup and license-code retrieval each build matching arrays of parameter names and values and
 * encrypt the sensitive values. Each sends them through QueryWebService and decrypts the reply,
 * then either adopts it as the license code or folds the outcome into StatusValue flags. Most of
 * these methods catch failures and record them in Errors under a status key, where
 * GetStatusException returns them; Status runs validation on its first read.
 */
using System;
using System.Xml;
using System.Text;
using System.Net;
using System.IO;
using Licensing;

namespace LogicNP.CryptoLicensing
{
	public partial class CryptoLicense
	{
		/// <summary>
		/// Subscriptions are forwarded to the CumulativeRunTimeExceededHandler delegate field.
		/// </summary>
		public event EventHandler CumulativeRunTimeExceeded
		{
			add
			{
				CumulativeRunTimeExceededHandler += value;
			}
			remove
			{
				CumulativeRunTimeExceededHandler -= value;
			}
		}

		/// <summary>
		/// Errors from Stop are swallowed; if Stop throws, the null assignment is skipped and the
		/// field keeps its reference.
		/// </summary>
		private void ReleaseFloatingHeartbeatLease()
		{
			try
			{
				if (floatingHeartbeatLease != null)
				{
					floatingHeartbeatLease.Stop ();
					floatingHeartbeatLease = null;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// With reInit true, Release(1) runs before Close; any exception skips the later steps,
		/// including clearing the field.
		/// </summary>
		private void CloseLicenseFile(bool reInit)
		{
			try
			{
				if (licenseFile != null)
				{
					if (reInit)
						licenseFile.Release (1);

					licenseFile.Close ();
					licenseFile = null;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Reading Status validates only while StatusValue is still NotValidated; later reads
		/// return the stored value.
		/// </summary>
		public virtual LicenseStatus Status
		{
			get 
			{
				EnsureValidated();
				return StatusValue;
			}
		}

		/// <summary>
		/// Returns the exception last recorded under that status key, or null when none was
		/// recorded.
		/// </summary>
		public Exception GetStatusException(LicenseStatus status)
		{
			if (Errors.ContainsKey(status))
			{
				return Errors[status];
			}

			return null;
		}

		internal void EnsureValidated()
		{
			if (StatusValue == LicenseStatus.NotValidated)
			{
				ValidateLicense();
			}
		}

		/// <summary>
		/// Created on first access through the virtual CreateActivation, so a subclass can supply
		/// its own tracker.
		/// </summary>
		internal TrialTracker Activation
		{
			get 
			{
				if (activation == null)
					activation = CreateActivation();

				return activation;
			}
		}

		internal virtual TrialTracker CreateActivation()
		{
			return new TrialTracker(this);
		}

		/// <summary>
		/// Built on first access through the virtual CreateLeaseManager, as with Activation.
		/// </summary>
		internal CustomInfoStore LeaseManager
		{
			get
			{
				if (leaseManager == null)
					leaseManager = CreateLeaseManager();

				return leaseManager;
			}
		}

		internal virtual CustomInfoStore CreateLeaseManager()
		{
			return new CustomInfoStore(this);
		}

		/// <summary>
		/// A null or empty context yields MaxActivations. Otherwise the user-data field named by
		/// the context is read with "#" and parsed, so "5" gives 5. A missing field, unparsable
		/// text such as "abc", or any exception gives 0.
		/// </summary>
		public virtual int GetActivationContextLimit(string activationContext)
		{
			if (LicenseUtilities.IsNullOrEmpty(activationContext))
				return MaxActivations;

			try
			{
				string sl = GetUserDataFieldValue(activationContext, "#");
				if (sl != null)
					return int.Parse(sl);
			}
			catch
			{
			}

			return 0;
		}

		public string ActivationContext
		{
			get
			{
				return ActivationContextValue;
			}
			set
			{
				ActivationContextValue = value;
			}
		}
		public string AdditionalData
		{
			get
			{
				return AdditionalDataValue;
			}
			set
			{
				AdditionalDataValue = value;
			}
		}

		/// <summary>
		/// Joins code, context and extra data with '#'; with code "X", context "A" and null data,
		/// string concatenation gives "X#A#".
		/// </summary>
		private string BuildActivationKey()
		{
			return LicenseCodeValue + '#' + ActivationContextValue + '#' + AdditionalDataValue;
		}

		/// <summary>
		/// ActivationFailed is set first so that every early exit or exception leaves it set. Only
		/// full success assigns Valid, which replaces all earlier flags. A reply equal to the name
		/// of LicenseServerMachineCodeInvalid adds that flag instead of being parsed as a license.
		/// </summary>
		private void ActivateOnline()
		{
			StatusValue |= LicenseStatus.ActivationFailed;
			try
			{
				string[] pn = { "licenseCode", "machineCodeString", "settingsFilePath" };
				string[] pv = { EncryptString (BuildActivationKey ()), Convert.ToBase64String (GetLocalMachineCode ()), SettingsFilePath };
				string resp = QueryWebService ("Activate", pn, pv);
				if (!LicenseUtilities.IsNullOrEmpty (resp))
				{
					resp = DecryptString (resp);
					if (!LicenseUtilities.IsNullOrEmpty (resp))
					{
						if (resp == LicenseStatus.LicenseServerMachineCodeInvalid.ToString ())
							StatusValue |= LicenseStatus.LicenseServerMachineCodeInvalid;
						else
						{
							CryptoLicense license = new CryptoLicense (resp, RuntimeLicenseKey);
							if (license != null)
							{
								if (license.VerifyLocalKey ())
								{
									// While isCopyingSettings is true, DeactivateOnline returns at
									// once, so copying settings cannot trigger a deactivation
									// request.
									isCopyingSettings = true;
									CopySettingsFrom (license);
									isCopyingSettings = false;
									StatusValue = LicenseStatus.Valid;
									bool shallSave = false;
									// Floating activations are saved only when a floating lease
									// period exists; non-floating ones are always saved.
									if (ActivationsAreFloating)
									{
										if (HasFloatingLeasePeriod)
											shallSave = true;
									}
									else
										shallSave = true;

									if (shallSave && !Save ())
									{
										throw new Exception ("Error occurred while saving the machine-locked license returned by the license service", Errors [LicenseStatus.NotValidated]);
									}

									DeleteDeactivationRecord ();
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The failure is stored under ActivationFailed, and the flag set at entry stays in
				// StatusValue.
				Errors[LicenseStatus.ActivationFailed] = ex;
			}
		}

		/// <summary>
		/// Sends the same request as ActivateOnline but changes no state. It returns true only when
		/// the reply decrypts into a license whose local key verifies, and exceptions reach the
		/// caller.
		/// </summary>
		private bool TryActivate()
		{
			string[] pn = { "licenseCode", "machineCodeString", "settingsFilePath" };
			string[] pv = { EncryptString(BuildActivationKey()), Convert.ToBase64String (GetLocalMachineCode ()), SettingsFilePath };
			string resp = QueryWebService("Activate", pn, pv);
			if (!LicenseUtilities.IsNullOrEmpty (resp))
			{ 
				resp = DecryptString (resp);
				if (!LicenseUtilities.IsNullOrEmpty (resp))
				{
					CryptoLicense license = new CryptoLicense (resp, RuntimeLicenseKey);
					if (license != null)
					{
						if (license.VerifyLocalKey ())
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The failure flag is set up front and cleared only when the decrypted reply parses as
		/// true. Other text makes bool.Parse throw, and the exception is recorded under
		/// ServiceNotificationFailed.
		/// </summary>
		private void NotifyServiceValidated()
		{
			StatusValue |= LicenseStatus.ServiceNotificationFailed;
			try
			{
				string[] pn = { "licenseCode", "machineCodeString", "settingsFilePath" };
				// Only the bare license code is sent here, not the composite key from
				// BuildActivationKey.
				string[] pv = { EncryptString (LicenseCodeValue), Convert.ToBase64String (GetLocalMachineCode ()), SettingsFilePath };
				string resp = QueryWebService ("NotifyValidated", pn, pv);
				if (!LicenseUtilities.IsNullOrEmpty (resp))
				{ 
					resp = DecryptString (resp);
					if (!LicenseUtilities.IsNullOrEmpty (resp))
					{
						if (bool.Parse(resp))
							StatusValue &= ~LicenseStatus.ServiceNotificationFailed;
					}
				}
			}
			catch (Exception ex)
			{
				Errors[LicenseStatus.ServiceNotificationFailed] = ex;
			}
		}

		public bool ReleaseFloatingHeartbeatLicenseSlotOnDispose
		{
			get
			{ 
				return releaseFloatingSlotOnDispose;
			}
			set
			{
				releaseFloatingSlotOnDispose = value;
			}
		}

		internal void DeactivateOnline()
		{
			if (isCopyingSettings)
				return;

			try
			{
				// Deactivation proceeds only when both the License and ActivationsAreFloating
				// flags are set.
				if ((LicenseFeatureFlags & (LicenseFlags.License | LicenseFlags.ActivationsAreFloating))
					!= (LicenseFlags.License | LicenseFlags.ActivationsAreFloating))
					return;

				// For issuer-protected deployments, the slot is released only once the floating
				// lease has lapsed.
				if ((LicenseFeatureFlags & LicenseFlags.DeploymentIsIssuerProtected) != 0)
				{
					if (!floatingLeaseLapsed)
						return;
				}

				// For a client-server template that is not issuer-protected, the slot is released
				// only if ReleaseFloatingHeartbeatLicenseSlotOnDispose is true.
				if ((LicenseFeatureFlags & LicenseFlags.DeploymentIsIssuerProtected) == 0
					&& (LicenseFeatureFlags & LicenseFlags.IsClientServerTemplate) != 0
					&& !releaseFloatingSlotOnDispose)
					return;

				if ((StatusValue & LicenseStatus.ActivationFailed) != 0)
					return;

				string[] pn = { "licenseCode", "machineCodeString", "settingsFilePath" };
				string[] pv = { EncryptString (BuildActivationKey ()), Convert.ToBase64String (GetLocalMachineCode ()), SettingsFilePath };
				// The service reply is ignored; only exceptions are recorded, under Deactivated.
				QueryWebService ("Deactivate", pn, pv);

			}
			catch (Exception ex)
			{
				Errors[LicenseStatus.Deactivated] = ex;
			}
		}

		public SerialValidationResult GetLicenseFromSerial(string serial)
		{
			return GetLicenseFromSerial (serial, string.Empty);
		}

		/// <summary>
		/// Text that IsSerial rejects returns NotASerial without contacting the service. An empty
		/// reply or any exception returns Failed, and the exception is stored under
		/// SerialCodeInvalid. A non-empty reply becomes the new LicenseCode.
		/// </summary>
		public SerialValidationResult GetLicenseFromSerial(string serial, string userData)
		{
			try
			{
				if (!IsSerial (serial))
					return SerialValidationResult.NotASerial;

				string[] pn = { "serial", "machineCodeString", "userData", "settingsFilePath" };
				string[] pv = { EncryptString (serial), Convert.ToBase64String (GetLocalMachineCode ()), EncryptString (userData), SettingsFilePath };
				string resp = QueryWebService ("ValidateSerial", pn, pv);
				resp = DecryptString (resp);
				if (resp != null && resp.Length > 0)
				{
					LicenseCode = resp;
					return SerialValidationResult.Success;
				}
			}
			catch (Exception ex)
			{
				Errors [LicenseStatus.SerialCodeInvalid] = ex;
			}

			return SerialValidationResult.Failed;
		}

		/// <summary>
		/// On success the decrypted reply becomes LicenseCode. An empty reply returns false, and
		/// exceptions are recorded under NotValidated.
		/// </summary>
		public bool RetrieveLicenseCodeFromCustomerDeployedLicenseService(string filename)
		{
			try
			{
				string[] pn = { "filename", "settingsFilePath" };
				string[] pv = { EncryptString (filename), SettingsFilePath };
				string resp = QueryWebService ("RetrieveLicenseCodeFromCustomerDeployedLicenseService", pn, pv);
				resp = DecryptString (resp);
				if (resp != null && resp.Length > 0)
				{
					LicenseCode = resp;
					return true;
				}
			}
			catch (Exception ex)
			{
				Errors [LicenseStatus.NotValidated] = ex;
			}

			return false;
		}

		public event InitWebRequestEventHandler OnInitWebRequest
		{
			add
			{
				InitWebRequestHandler += value;
			} 
			remove
			{
				InitWebRequestHandler -= value;
			}
		}

		/// <summary>
		/// QueryWebService calls this before it sets Method and ContentType, so a handler's changes
		/// to those two are overwritten.
		/// </summary>
		public virtual void InitWebRequest(HttpWebRequest request)
		{
			if (InitWebRequestHandler != null)
			{
				InitWebRequestEventArgs e = new InitWebRequestEventArgs (request);
				InitWebRequestHandler(this, e);
			}
		}

		/// <summary>
		/// The method name is appended to the service URL, and the parameters are posted as an
		/// ASCII form body. A non-empty reply must be XML whose root element's inner text becomes
		/// the result; anything else throws "Invalid response". A reply of "##exception:Bad code"
		/// becomes a LicenseServiceException with the message "Bad code".
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		public string QueryWebService(string methodName, string[] paramNames, string[] paramValues)
		{
			if (LicenseServiceUrlValue == null || LicenseServiceUrlValue.Length == 0)
				throw new InvalidOperationException ("License server URL not specified. Use CryptoLicense.LicenseServiceURL to specify the license server.");
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create (LicenseUtilities.CombineUrl (LicenseServiceUrlValue, methodName));
			InitWebRequest (request);
			request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";
			string paramStr = LicenseUtilities.BuildQueryString (paramNames, paramValues);
			byte[] data = Encoding.ASCII.GetBytes (paramStr);
			request.ContentLength = data.Length;
			// An empty body skips writing the request stream, and ContentLength 0 is still sent.
			if (data.Length > 0)
			{
				Stream stream = request.GetRequestStream ();
				stream.Write (data, 0, data.Length);
				stream.Close ();
			}

			WebResponse response = null;
			string result = null;
			StreamReader sr = null;
			try
			{
				response = request.GetResponse ();
				sr = new StreamReader (response.GetResponseStream ());
				result = sr.ReadToEnd ();
				if (result.Length > 0)
				{
					try
					{
						XmlDocument doc = new XmlDocument ();
						doc.LoadXml (result);
						result = doc.DocumentElement.InnerText;
					}
					catch
					{
						throw new Exception ("Invalid response");
					}
				}
			}
			finally
			{
				if (sr != null)
					sr.Close ();
				if (response != null)
					response.Close ();
			}

			if (result.StartsWith ("##exception:"))
			{
				throw new LicenseServiceException (result.Substring ("##exception:".Length));
			}

			return result;
		}

		public bool HasSeparateRuntimeLicense
		{
			get
			{
				// VerifyLocalKey runs first so that the flags reflect the decoded license before
				// they are tested.
				VerifyLocalKey ();
				return (LicenseFeatureFlags & LicenseFlags.HasSeparateRuntimeLicense) != 0;
			}
			set
			{
				// The flag can be changed only while IsEditable is true.
				if (!IsEditable)
					throw new InvalidOperationException ("Setting a license property is not allowed.");

				if (value)
					LicenseFeatureFlags |= LicenseFlags.HasSeparateRuntimeLicense;
				else
					LicenseFeatureFlags &= LicenseFlags.LockToDeveloper 
						| LicenseFlags.Blacklisted
						| LicenseFlags.NoFutureRuntimeVersion
						| LicenseFlags.MaxLibBuildMajorVersion
						| LicenseFlags.MaxLibBuildMinorVersion
						| LicenseFlags.IsClientServerTemplate
						| LicenseFlags.License
						| LicenseFlags.HasUserData
						| LicenseFlags.HasMaxUsageDays
						| LicenseFlags.LicenseServiceUrl
						| LicenseFlags.RequireLicenseServiceRedundancy
						| LicenseFlags.RuntimeExceededEvent
						| LicenseFlags.RuntimeExecutionQuantity
						| LicenseFlags.RuntimeExpiredEvent
						| LicenseFlags.RuntimeExpirationDate
						| LicenseFlags.HeartbeatInterval
						| LicenseFlags.RequireHeartbeat
						| LicenseFlags.CumulativeRunTimeAllowed
						| LicenseFlags.CumulativeRunTimeEnforced
						| LicenseFlags.CumulativeRunTimeAllowedOffline
						| LicenseFlags.IsFloatingPackage
						| LicenseFlags.ActivationsAreFloating
						| LicenseFlags.FloatingLeasePeriodMax
						| LicenseFlags.FloatingLeasePeriodRemoteMin
						| LicenseFlags.DeploymentIsIssuerProtected
						| LicenseFlags.ServiceAttestationRequired
						| LicenseFlags.ValidateHeartbeatCumulativeRunTime
						| LicenseFlags.GracePeriodLockHours
						| LicenseFlags.CheckedAndCorrectLicenseExists
						| LicenseFlags.NoLicenseOnActivationFail
						| LicenseFlags.LicenseIsReleased;
			}
		}
	}
}
