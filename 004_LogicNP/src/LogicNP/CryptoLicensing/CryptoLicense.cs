using System;

namespace LogicNP.CryptoLicensing {
	public partial class CryptoLicense 
	{
		/// <summary>
		/// Check whether the license is valid at design time.
		/// </summary>
		public bool ValidAtDesignTime
		{
			get
			{
				this.CheckIntegrity();
				return (this.ca11cfb5d29306c411d62f8c6e629f8ae & LicenseFlag.ValidAtDesignTime) != 0;
			}
			set
			{
				if (!this.cb673b8d4aaf005e3116797e40a7d460b)
					throw new System.InvalidOperationException(Strings.cryptoLicenseNotPublic);
				if (value)
					this.ca11cfb5d29306c411d62f8c6e629f8ae |= LicenseFlag.ValidAtDesignTime;
				else
					this.ca11cfb5d29306c411d62f8c6e629f8ae &= ~LicenseFlag.ValidAtDesignTime;
			}
		}

		/// <summary>
		/// Check whether the license is valid at run time.
		/// </summary>
		public bool ValidAtRunTime
		{
			get
			{
				this.CheckIntegrity();
				return (this.ca11cfb5d29306c411d62f8c6e629f8ae & LicenseFlag.ValidAtRunTime) != 0;
			}
			set
			{
				if (!this.cb673b8d4aaf005e3116797e40a7d460b)
					throw new System.InvalidOperationException(Strings.cryptoLicenseNotPublic);
				if (value)
					this.ca11cfb5d29306c411d62f8c6e629f8ae |= LicenseFlag.ValidAtRunTime;
				else
					this.ca11cfb5d29306c411d62f8c6e629f8ae &= ~LicenseFlag.ValidAtRunTime;
			}
		}

		/// <summary>
		/// Check whether the license activations are floating. 
		/// </summary>
		public bool ActivationsAreFloating
		{
			get
			{
				this.CheckIntegrity();
				return (this.ca11cfb5d29306c411d62f8c6e629f8ae & LicenseFlag.ActivationsAreFloating) != 0;
			}
			set
			{
				if (!this.cb673b8d4aaf005e3116797e40a7d460b)
					throw new System.InvalidOperationException(Strings.cryptoLicenseNotPublic);
				if (value)
					this.ca11cfb5d29306c411d62f8c6e629f8ae |= LicenseFlag.ActivationsAreFloating;
				else
					this.ca11cfb5d29306c411d62f8c6e629f8ae &= ~LicenseFlag.ActivationsAreFloating;
			}
		}

		/// <summary>
		/// Check whether the service is notified on validation.
		/// </summary>
		public bool NotifyServiceOnValidation
		{
			get
			{
				this.CheckIntegrity();
				return (this.ca11cfb5d29306c411d62f8c6e629f8ae & LicenseFlag.NotifyServiceOnValidation) != 0;
			}
			set
			{
				if (!this.cb673b8d4aaf005e3116797e40a7d460b)
					throw new System.InvalidOperationException(Strings.cryptoLicenseNotPublic);
				if (value)
					this.ca11cfb5d29306c411d62f8c6e629f8ae |= LicenseFlag.NotifyServiceOnValidation;
				else
					this.ca11cfb5d29306c411d62f8c6e629f8ae &= ~LicenseFlag.NotifyServiceOnValidation;
			}
		}

		/// <summary>
		/// Check whether tamper protection enabled.
		/// </summary>
		public bool EnableTamperChecking
		{
			get
			{
				this.CheckIntegrity();
				return (this.ca11cfb5d29306c411d62f8c6e629f8ae & LicenseFlag.TamperChecking) != 0;
			}
			set
			{
				if (!this.cb673b8d4aaf005e3116797e40a7d460b)
					throw new System.InvalidOperationException(Strings.cryptoLicenseNotPublic);
				if (value)
					this.ca11cfb5d29306c411d62f8c6e629f8ae |= LicenseFlag.TamperChecking;
				else
					this.ca11cfb5d29306c411d62f8c6e629f8ae &= ~LicenseFlag.TamperChecking;
			}
		}

		/// <summary>
		/// Check whether anti-debugger protection enabled.
		/// </summary>
		public bool EnableAntiDebuggerProtection
		{
			get
			{
				this.CheckIntegrity();
				return (this.ca11cfb5d29306c411d62f8c6e629f8ae & LicenseFlag.AntiDebuggerProtection) != 0;
			}
			set
			{
				if (!this.cb673b8d4aaf005e3116797e40a7d460b)
					throw new System.InvalidOperationException(Strings.cryptoLicenseNotPublic);
				if (value)
					this.ca11cfb5d29306c411d62f8c6e629f8ae |= LicenseFlag.AntiDebuggerProtection;
				else
					this.ca11cfb5d29306c411d62f8c6e629f8ae &= ~LicenseFlag.AntiDebuggerProtection;
			}
		}

		internal bool VerifyOnlineValidation(ref string error)
		{
			if (string.IsNullOrEmpty(this.ca47a42cf73227596faea4868d3b92637))
			{
				error = Strings.notOnlineActivationLicense;
				return false;
			}
			if (string.IsNullOrEmpty(this.c20e167182ef4cf69dd8f285e0465d5be) || this.cbe088cd73cc627302403734e5ed36d09 == null || this.cbe088cd73cc627302403734e5ed36d09.Length == 0)
			{
				error = Strings.notValidatedOnline;
				return false;
			}
			return OnlineValidationVerifier.Verify(this, this.cbe088cd73cc627302403734e5ed36d09);
		}
		
		/// <summary>
		/// Releases all resources used by this CryptoLicense.
		/// </summary>
		public void Dispose()
		{
			// Call the Dispose method passing true which tells the method
			// to free all managed resources.
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases resources held by this CryptoLicense object.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					if (this.cd5227e9522a5e73102bd4f4f7691ea9e != LicenseStatus.NotValidated)
					{
						this.EndValidationSession(true);
						this.ReleaseLicenseService();
						this.ReleaseMachineCode();
						this.ReleaseStorage();
						this.StopLicenseMonitoring(true);
						this.ClearEventHandlers();
					}
				}
			}
			catch(Exception e)
			{
				this.c9f21e3fc2029a3208031a12726de7dfb[(object)LicenseStatus.Deactivated] = (object)e;
			}
		}

		internal byte[] ExtraDataBytes
		{
			get
			{
				this.CheckIntegrity();
				return this.c6231ee09915bffd16f029f5fdc3027d3;
			}
			set
			{
				if (!this.cb673b8d4aaf005e3116797e40a7d460b)
					throw new System.InvalidOperationException(Strings.cryptoLicenseNotPublic);
				if (value != null && value.Length > 255)
					throw new System.Exception(Strings.extraDataTooLong);
				this.c6231ee09915bffd16f029f5fdc3027d3 = Crypto.bCopy(value);
				if (this.c6231ee09915bffd16f029f5fdc3027d3 != null && this.c6231ee09915bffd16f029f5fdc3027d3.Length != 0)
					this.ca11cfb5d29306c411d62f8c6e629f8ae |= LicenseFlag.ExtraData;
				else
					this.ca11cfb5d29306c411d62f8c6e629f8ae &= ~LicenseFlag.ExtraData;
			}
		}
    }
}
