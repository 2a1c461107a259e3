using System;
using System.Runtime.CompilerServices;
using System.Xml;
using System.IO;
using System.Text;
using System.Reflection;
using System.Net;
using App.Support;

namespace LogicNP.CryptoLicensing {

	public partial class CryptoLicense {

		/// <summary>
		/// Tries to acquire the license data from the web service and stores it as the LicenseCode.
		/// </summary>
    /// <param name="serial">The serial number used to acquire the license.</param>
    /// <param name="userData">The custom data sent along with the serial number.</param>
		/// <returns>Returns Success if a license code was received, NotASerial if the serial is not valid, otherwise Failed.</returns>
		public SerialValidationResult GetLicenseFromSerial(string serial, string userData) {

			try {
				// An invalid serial returns before any network call.
				if (!IsSerial(serial))
					return SerialValidationResult.NotASerial;

				// Names and values pair up by index, so both arrays must keep the same order.
				string[] paramNames = new string[]{StringTable.GetString(2559), StringTable.GetString(2455), StringTable.GetString(2572), StringTable.GetString(479)};
				string[] paramValues = new string[] {EncryptString(serial),
					Convert.ToBase64String(GetLocalMachineCode()), EncryptString(userData), ConfigFileName};

        string responseString = QueryWebService(StringTable.GetString(2589), paramNames, paramValues);
				// The reply is decrypted before the empty check, so only a non-empty decrypted
				// code counts as success.
				responseString = DecryptString(responseString);

				if (responseString != null && responseString.Length > 0) {
					LicenseCode = responseString;
					return SerialValidationResult.Success;
				}
			} catch (Exception e) {
        // The cause is kept under SerialCodeInvalid, while the caller only sees Failed.
        this.Errors[LicenseStatus.SerialCodeInvalid] = e;
				return SerialValidationResult.Failed;
			}

			return SerialValidationResult.Failed;
		}

    /// <summary>
    /// Hook for subclasses, called before Method and ContentType are set, so setting those here has
    /// no effect.
    /// </summary>
    public virtual void InitWebRequest(HttpWebRequest request) {
      
    }

		/// <summary>
		/// Posts the parameters to the given web method and returns the inner text of the response document.
		/// </summary>
		/// <param name="methodName">The name of the web methods.</param>
		/// <param name="paramNames">The parameter names of the methods.</param>
		/// <param name="paramValues">The parameter values of the methods.</param>
		/// <returns>Returns the response text.</returns>
		[MethodImpl(MethodImplOptions.PreserveSig)]
    public string QueryWebService(string methodName, string[] paramNames, string[] paramValues) {
			// Fails before any request is built when no service URL is set.
			if (LicenseServiceUrlValue == null || LicenseServiceUrlValue.Length == 0)
				throw new InvalidOperationException(StringTable.GetString(2618));

      string serviceUrl = StringUtil.QueryUrl(LicenseServiceUrlValue, methodName);

      // Create the Web request object.
      HttpWebRequest request = (HttpWebRequest)WebRequest.Create(serviceUrl);
      InitWebRequest(request);

      // Setup request options.
      request.Method = StringTable.GetString(2820);
      request.ContentType = StringTable.GetString(2829);
      string urlParams = StringUtil.QueryParam(paramNames, paramValues);
      byte[] bytes = Encoding.ASCII.GetBytes(urlParams);
      // ContentLength must equal the bytes written. ASCII turns any non-ASCII character into '?',
      // so the parameter string must already be ASCII.
      request.ContentLength = bytes.Length;

      // Write the parameters to the request stream.
      Stream requestStream;
      // An empty body never opens the request stream.
      if (bytes.Length > 0) {
        requestStream = request.GetRequestStream();
        requestStream.Write(bytes, 0, bytes.Length);
        requestStream.Close();
      }

      WebResponse response = request.GetResponse();
      StreamReader reader = new StreamReader(response.GetResponseStream());

      // Read back the response.
      string responseStr = reader.ReadToEnd();
      if (responseStr.Length > 0) {

          try {
              XmlDocument doc = new XmlDocument();
              // With no resolver, the reply cannot make the parser fetch external DTDs or
              // entities.
              doc.XmlResolver = null;
              doc.LoadXml(responseStr);
              // InnerText joins all text under the root element.
              responseStr = doc.DocumentElement.InnerText;
          }
          catch {
              throw new Exception(StringTable.GetString(2896));
          }
      }
  
      // A reply with this prefix is an error, and the rest of the text becomes the exception
      // message. An empty reply skips parsing and is returned as an empty string.
      if (responseStr.StartsWith(StringTable.GetString(2929)))
        throw new Exception(responseStr.Substring(StringTable.GetString(2929).Length));

      return responseStr;
		}

    /// <summary>
    /// Returns true if the license contains a separate run-time license.
    /// </summary>
    public bool HasSeparateRuntimeLicense {
      get {
        ValidateOnce();

        return !((features & LicenseFlags.FlagC) == 0);
      }
      set {
        if (!IsInitialized)
          throw new InvalidOperationException(StringTable.GetString(1560));

        // Clearing ANDs with every named flag except FlagC. A flag added to LicenseFlags must be
        // added to this mask, or this line clears it.
        if (value)
          features |= LicenseFlags.FlagC;
        else
          features &= LicenseFlags.FlagA|
            LicenseFlags.FlagB|
            LicenseFlags.ValidAtRunTime|
            LicenseFlags.FlagD|
            LicenseFlags.FlagE|
            LicenseFlags.FlagF|
            LicenseFlags.FlagG|
            LicenseFlags.FlagH|
            LicenseFlags.FlagI|
            LicenseFlags.FlagJ|
            LicenseFlags.FlagK|
            LicenseFlags.ActivationsAreFloating|
            LicenseFlags.FlagL|
            LicenseFlags.FlagM|
            LicenseFlags.FlagN|
            LicenseFlags.FlagO|
            LicenseFlags.NotifyServiceOnValidation|
            LicenseFlags.EnableTamperChecking|
            LicenseFlags.FlagP|
            LicenseFlags.FlagQ|
            LicenseFlags.EnableAntiDebuggerProtection|
            LicenseFlags.FlagR|
            LicenseFlags.SignatureInvalid2|
            LicenseFlags.FlagS|
            LicenseFlags.FlagT|
            LicenseFlags.FlagU|
            LicenseFlags.FlagV|
            LicenseFlags.FlagW|
            LicenseFlags.FlagX|
            LicenseFlags.FlagY|
            LicenseFlags.FlagZ;
      }
    }

    /// <summary>
    /// Reads the license record in a fixed order. Each field after the leading 4-byte flags is
    /// present only when its flag is set, and end advances by that field's width. The writer must
    /// use the same order, and absent fields get the defaults set here. A buffer shorter than the
    /// flags require makes BitConverter or BlockCopy throw.
    /// </summary>
    internal void DeserializeLicenseData(byte[] b) {
      int end = 0;

      // flags
      features = (LicenseFlags)BitConverter.ToUInt32(b, end);
      end += 4;

      // feature set
      FeatureSet = LicenseFeatures.DoesNotMatter;
      if ((features & LicenseFlags.FlagA) != 0) {
        FeatureSet = (LicenseFeatures)BitConverter.ToUInt32(b, end);
        end += 4;
      }

      // generated time
      GeneratedTime = DateTime.MinValue;
      if ((features & LicenseFlags.FlagD) != 0) {
        long k1 = BitConverter.ToInt64(b, end);
        // File time is 100-ns ticks since 1601 UTC, converted to local time.
        GeneratedTime = DateTime.FromFileTime(k1);
        end += 8;
      }

      // expiry date
      ExpiryDate = DateTime.MaxValue;
      if ((features & LicenseFlags.FlagE) != 0) {
        long k2 = BitConverter.ToInt64(b, end);
        ExpiryDate = DateTime.FromFileTime(k2);
        end += 8;
      }

      // machine code
      MachineCodeBytes = null;
      if ((features & LicenseFlags.FlagF) != 0) {
        int len = BitConverter.ToInt16(b, end);
        end += 2;
        MachineCodeBytes = new byte[len];
        Buffer.BlockCopy(b, end, MachineCodeBytes, 0, len);
        end += len;
      }

      // limits
      RuntimeUnitsLimit = 32767;
      if ((features & LicenseFlags.FlagH) != 0) {
        RuntimeUnitsLimit = BitConverter.ToInt16(b, end);
        end += 2;
      }

      TrialDaysLimit = 32767;
      if ((features & LicenseFlags.FlagI) != 0) {
        TrialDaysLimit = BitConverter.ToInt16(b, end);
        end += 2;
      }

      GracePeriodLimit = 32767;
      if ((features & LicenseFlags.FlagJ) != 0) {
        GracePeriodLimit = BitConverter.ToInt16(b, end);
        end += 2;
      }

      ReleaseLimit = 32767;
      if ((features & LicenseFlags.FlagK) != 0) {
        ReleaseLimit = BitConverter.ToInt16(b, end);
        end += 2;
      }

      InstanceLimit = 32767;
      if ((features & LicenseFlags.FlagL) != 0) {
        // This limit is a single byte (0 to 255), unlike the 2-byte limits around it.
        InstanceLimit = b[end];
        end++;
      }

      RuntimeLimit = 32767;
      if ((features & LicenseFlags.FlagM) != 0) {
        RuntimeLimit = BitConverter.ToInt16(b, end);
        end += 2;
      }

      CumulativeRuntimeLimit = 32767;
      if ((features & LicenseFlags.FlagN) != 0) {
        CumulativeRuntimeLimit = BitConverter.ToInt16(b, end);
        end += 2;
      }

      // Unlike the other limits, the user count defaults to 1.
      UserCountLimit = 1;
      if ((features & LicenseFlags.FlagO) != 0) {
        UserCountLimit = BitConverter.ToInt16(b, end);
        end += 2;
      }

      // user data
      DataPayload = string.Empty;
      if ((features & LicenseFlags.FlagG) != 0) {
        int len = BitConverter.ToUInt16(b, end);
        end += 2;
        if (len > 0) {
          DataPayload = Encoding.UTF8.GetString(b, end, len);
          end += len;
        }
      }

      // separate run-time license data
      licenseBlob = null;
      // The run-time blob is read only when FlagC is set and FlagV is not. Its length comes from
      // the public key length divided by 8; for example, n = 1024 gives 128 bytes.
      if ((features & LicenseFlags.FlagC) != 0 && (features & LicenseFlags.FlagV) == 0) {
        int n = LicenseCrypto.GetPublicKeyLength(publicKeyData);
        licenseBlob = new byte[n / 8];

        Buffer.BlockCopy(b, end, licenseBlob, 0, n / 8);
        end += n / 8;
      }

      // assembly name
      ProductAssemblyName = null;
      if ((features & LicenseFlags.FlagP) != 0) {
        ProductAssemblyName = new AssemblyName();

        // The sub-stream starts at end, so ww.Position after reading is the number of bytes used,
        // and it is added back to end below.
        MemoryStream ww = new MemoryStream(b, end, b.Length-end, false);
        BinaryReader subR = new BinaryReader(ww, Encoding.UTF8);

        Provider = (App.Support.AssemblyNameFlags)subR.ReadByte();

        if ((Provider & App.Support.AssemblyNameFlags.HasName) != 0)
          ProductAssemblyName.Name = subR.ReadString();

        // Version parts that are not in the record stay int.MaxValue, which Version accepts.
        int major = int.MaxValue;
        int minor = int.MaxValue;
        int build = int.MaxValue;
        int revision = int.MaxValue;
        if ((Provider & App.Support.AssemblyNameFlags.HasMajor) != 0) major = subR.ReadInt32();
        if ((Provider & App.Support.AssemblyNameFlags.HasMinor) != 0) minor = subR.ReadInt32();
        if ((Provider & App.Support.AssemblyNameFlags.HasBuild) != 0) build = subR.ReadInt32();
        if ((Provider & App.Support.AssemblyNameFlags.HasRevision) != 0) revision = subR.ReadInt32();
        ProductAssemblyName.Version = new Version(major, minor, build, revision);

        if ((Provider & App.Support.AssemblyNameFlags.HasPublicKeyToken) != 0) {
          // ReadBytes returns fewer than 8 bytes if the stream ends early.
          byte[] token = subR.ReadBytes(8);
          if (token != null)
            ProductAssemblyName.SetPublicKeyToken(token);
        }

        end += (int)ww.Position;
      }

      // allowed domains
      allowedDomains = null;
      if ((features & LicenseFlags.FlagR) != 0) {
        int len = BitConverter.ToUInt16(b, end);
        end += 2;
        if (len > 0) {
          allowedDomains = Encoding.UTF8.GetString(b, end, len);
          end += len;
        }
      }

      // encrypted payload
      EncryptedPayload = null;
      if ((features & LicenseFlags.SignatureInvalid2) != 0) {
        // The length prefix is one byte, so the payload is at most 255 bytes.
        int len = b[end];
        end++;

        EncryptedPayload = new byte[len];
        Array.Copy(b, end, EncryptedPayload, 0, len);

        end += len;

        // Without FlagA the feature set is decoded from the payload. Without a payload, a nonzero
        // FeatureSet is turned into its 4 bytes in platform byte order.
        if ((features & LicenseFlags.FlagA) == 0)
          FeatureSet = StringUtil.DecodeAttributes(EncryptedPayload);
      }
      else if (FeatureSet != 0)
        EncryptedPayload = BitConverter.GetBytes((uint)FeatureSet);

      // lease span
      LeaseSpan = new TimeSpan();
      if ((features & LicenseFlags.FlagU) != 0) {
        // TimeSpan ticks are 100 ns; for example, 864000000000 is one day.
        LeaseSpan = new TimeSpan(BitConverter.ToInt64(b, end));
        end += 8;
      }

      // explicit run-time license code
      cachedRunTimeCode = null;
      if ((features & LicenseFlags.FlagV) != 0) {
        int len = BitConverter.ToUInt16(b, end);
        end += 2;
        if (len > 0) {
          cachedRunTimeCode = Encoding.UTF8.GetString(b, end, len);
          end += len;
        }
      }

      // heart beat
      HeartBeatMinutes = 0;
      if ((features & LicenseFlags.FlagX) != 0) {
        HeartBeatMinutes = BitConverter.ToInt32(b, end);
        end += 4;
      }

      // service level
      ServiceLevelValue = LicenseScope.None;
      if ((features & LicenseFlags.FlagY) != 0) {
        ServiceLevelValue = (LicenseScope)b[end];
        end++;
      }

      StatusFlags = ExtraFieldFlags.None;
      if ((features & LicenseFlags.FlagZ) != 0) {
        StatusFlags = (ExtraFieldFlags)b[end];
        end++;
      }

      leaseExpiry = DateTime.MaxValue;
      // These last two fields are gated by the StatusFlags byte, not by features, so they can only
      // exist after a FlagZ byte.
      if ((StatusFlags & ExtraFieldFlags.HasLeaseExpiry) != 0) {
        long k1 = BitConverter.ToInt64(b, end);
        leaseExpiry = DateTime.FromFileTime(k1);
        end += 8;
      }

      // license server machine code
      LicenseServerMachineCodeBytes = null;
      if ((StatusFlags & ExtraFieldFlags.HasServerMachineCode) != 0) {
        int len = BitConverter.ToInt16(b, end);
        end += 2;
        LicenseServerMachineCodeBytes = new byte[len];
        Buffer.BlockCopy(b, end, LicenseServerMachineCodeBytes, 0, len);
        end += len;
      }

      rawLicenseData = b;
    }

    /// <summary>
    /// Gets or sets the explicit run-time license code.
    /// </summary>
    public string ExplicitRunTimeLicenseCode {
      get {
        ValidateOnce();

        return cachedRunTimeCode;
      }
      set {
        if (!IsInitialized)
          throw new InvalidOperationException(StringTable.GetString(1560));

        cachedRunTimeCode = value;

        // An empty string clears FlagV but is still stored as given. The mask below must list
        // every flag except FlagV.
        if (cachedRunTimeCode != null && cachedRunTimeCode.Length > 0)
          features |= LicenseFlags.FlagV;
        else
          features &= LicenseFlags.FlagA|
            LicenseFlags.FlagB|
            LicenseFlags.ValidAtRunTime|
            LicenseFlags.FlagC|
            LicenseFlags.FlagD|
            LicenseFlags.FlagE|
            LicenseFlags.FlagF|
            LicenseFlags.FlagG|
            LicenseFlags.FlagH|
            LicenseFlags.FlagI|
            LicenseFlags.FlagJ|
            LicenseFlags.FlagK|
            LicenseFlags.ActivationsAreFloating|
            LicenseFlags.FlagL|
            LicenseFlags.FlagM|
            LicenseFlags.FlagN|
            LicenseFlags.FlagO|
            LicenseFlags.NotifyServiceOnValidation|
            LicenseFlags.EnableTamperChecking|
            LicenseFlags.FlagP|
            LicenseFlags.FlagQ|
            LicenseFlags.EnableAntiDebuggerProtection|
            LicenseFlags.FlagR|
            LicenseFlags.SignatureInvalid2|
            LicenseFlags.FlagS|
            LicenseFlags.FlagT|
            LicenseFlags.FlagU|
            LicenseFlags.FlagW|
            LicenseFlags.FlagX|
            LicenseFlags.FlagY|
            LicenseFlags.FlagZ;
      }
    }
  }
}
