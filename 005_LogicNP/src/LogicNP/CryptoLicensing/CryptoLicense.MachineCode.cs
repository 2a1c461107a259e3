namespace LogicNP.CryptoLicensing {
	using System;
 
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using App.Support;

	public partial class CryptoLicense {
		#region Public Properties
		/// <summary> 
		/// Gets or sets licensed features (bit-flag property) for the current <see cref="CryptoLicense"/>. 
		/// </summary>
		/// <value> 
		/// Licensed features for the current <see cref="CryptoLicense"/> instance represented by bit-flags 
		/// defined in <see cref="LicenseFeatures"/> enumeration. 
		/// </value>
		/// <seealso cref="HasFeatures"/>
		public LicenseFeatures Features	{
			get	{
				bool res = PreCheckIntegrity();
				return FeatureSet;
			}
			set	{
				if(IsInitialized == false)	{
					throw new InvalidOperationException(StringTable.GetString(1560));
				}
				FeatureSet = value;
				if(FeatureSet != 0) {
					features |= LicenseFlags.FeaturesPresent;
				}
				else features &= LicenseFlags.ExpPresent |
					LicenseFlags.DateGenerated | 
					LicenseFlags.SubDaysPresent | 
					LicenseFlags.ReqSerNumPresent |
					LicenseFlags.DateExpiresPresent |
					LicenseFlags.MachineCodePresent |
					LicenseFlags.UserDataPresent |
					LicenseFlags.ZeroTicksIndReqData1 |
					LicenseFlags.ZeroTicksIndReqData2 | 
					LicenseFlags.ToDaysPresent | 
					LicenseFlags.SubTriesPresent |
					LicenseFlags.CompTypePresent |
					LicenseFlags.DescriptionPresent |
					LicenseFlags.CompNamePresent |
					LicenseFlags.UsedMachineCountPresent |
					LicenseFlags.CompanyPresent |
					LicenseFlags.CustomerIDPresent |
					LicenseFlags.ProductTextIdentifierPresent |
					LicenseFlags.ProductNumericIdentifierPresent |
					LicenseFlags.RequestCodePresent |
					LicenseFlags.TrialIdentifierPresent | 
					LicenseFlags.TrialDescriptionPresent |
					LicenseFlags.MaxUniqueUsageDaysPresent |
					LicenseFlags.MaxExecutionsPresent |
					LicenseFlags.MaxInstancesPresent |
					LicenseFlags.FloatingLeasePeriodPRESET |
					LicenseFlags.RemarksPresent |
					LicenseFlags.MaxBuildDatePresent |
					LicenseFlags.EvaluationInfoPresent |
					LicenseFlags.ServerUrlPresent |
					LicenseFlags.SessionInfoPresent;
			}
		} // Features

		/// <summary> 
		/// Determines whether the current <see cref="CryptoLicense"/> has licensed features. 
		/// </summary>
		public bool HasFeatures	{
			get	{
				bool res = PreCheckIntegrity();
				return (FeatureSet != LicenseFeatures.DoesNotMatter);
			}
		} // HasFeatures


		/// <summary> 
		/// Gets the value specifying when the current <see cref="CryptoLicense"/> instance was generated. 
		/// </summary>
		public DateTime DateGenerated {
			get {
				bool res = PreCheckIntegrity();
				return GeneratedTime;
			}
		}

		/// <summary> 
		/// Gets or sets the value uniquely identifying the current <see cref="CryptoLicense"/> instance. 
		/// It is represented by the <see cref="DateTime.ToFileTime"/> value of
		/// <see cref="CryptoLicense.DateGenerated"/>. 
		/// </summary>
		public long ID {
			get	{
				PreCheckIntegrity();
				if(GeneratedTime == DateTime.MinValue) {
					return 0;
				}
				return GeneratedTime.ToFileTime();
			}			
			set {
				if(IsInitialized == false)	{
					throw new InvalidOperationException(StringTable.GetString(1560));
				}
				GeneratedTime = DateTime.FromFileTime(value);
			}
		}

		/// <summary> 
		/// Gets or sets the value specifying when the current <see cref="CryptoLicense"/> expires. 
		/// </summary>
		public DateTime DateExpires	{
			get	{
				PreCheckIntegrity();
				return ExpiryDate;
			}
			set	{
				if(IsInitialized == false)	{
					throw new InvalidOperationException(StringTable.GetString(1560));
				}
				ExpiryDate = value;
				if(ExpiryDate < DateTime.MaxValue) {					
					features = features | LicenseFlags.DateExpiresPresent;					
				}
				else features &=  LicenseFlags.FeaturesPresent | 
					LicenseFlags.ExpPresent |
					LicenseFlags.DateGenerated | 
					LicenseFlags.SubDaysPresent | 
					LicenseFlags.ReqSerNumPresent |
					LicenseFlags.MachineCodePresent |
					LicenseFlags.UserDataPresent |
					LicenseFlags.ZeroTicksIndReqData1 |
					LicenseFlags.ZeroTicksIndReqData2 | 
					LicenseFlags.ToDaysPresent | 
					LicenseFlags.SubTriesPresent |
					LicenseFlags.CompTypePresent |
					LicenseFlags.DescriptionPresent |
					LicenseFlags.CompNamePresent |	
					LicenseFlags.UsedMachineCountPresent |
					LicenseFlags.CompanyPresent |
					LicenseFlags.CustomerIDPresent |
					LicenseFlags.ProductTextIdentifierPresent |
					LicenseFlags.ProductNumericIdentifierPresent |
					LicenseFlags.RequestCodePresent |
					LicenseFlags.TrialIdentifierPresent | 
					LicenseFlags.TrialDescriptionPresent |
					LicenseFlags.MaxUniqueUsageDaysPresent |
					LicenseFlags.MaxExecutionsPresent |
					LicenseFlags.MaxInstancesPresent |
					LicenseFlags.FloatingLeasePeriodPRESET |
					LicenseFlags.RemarksPresent |
					LicenseFlags.MaxBuildDatePresent |
					LicenseFlags.EvaluationInfoPresent |
					LicenseFlags.ServerUrlPresent |
					LicenseFlags.SessionInfoPresent;
			}
		} // DateExpires
		
		/// <summary> 
		/// Gets or sets the floating lease period of the current <see cref="CryptoLicense"/>. 
		/// </summary>
		public TimeSpan FloatingLeasePeriod	{
			get	{
				PreCheckIntegrity();
				return LeaseSpan;
			}
			set	{
				if(IsInitialized == false)	{
					throw new InvalidOperationException(StringTable.GetString(1560));
				}
				LeaseSpan = value;
				if(LeaseSpan.Ticks == 0L) {					
					features &= LicenseFlags.FeaturesPresent | 
						LicenseFlags.ExpPresent |
						LicenseFlags.DateGenerated | 
						LicenseFlags.SubDaysPresent | 
						LicenseFlags.ReqSerNumPresent |
						LicenseFlags.DateExpiresPresent |
						LicenseFlags.MachineCodePresent |
						LicenseFlags.UserDataPresent |
						LicenseFlags.ZeroTicksIndReqData1 |
						LicenseFlags.ZeroTicksIndReqData2 | 
						LicenseFlags.ToDaysPresent | 
						LicenseFlags.SubTriesPresent |
						LicenseFlags.CompTypePresent |
						LicenseFlags.DescriptionPresent |
						LicenseFlags.CompNamePresent |	
						LicenseFlags.UsedMachineCountPresent |
						LicenseFlags.CompanyPresent |
						LicenseFlags.CustomerIDPresent |
						LicenseFlags.ProductTextIdentifierPresent |
						LicenseFlags.ProductNumericIdentifierPresent |
						LicenseFlags.RequestCodePresent |
						LicenseFlags.TrialIdentifierPresent | 
						LicenseFlags.TrialDescriptionPresent |
						LicenseFlags.MaxUniqueUsageDaysPresent |
						LicenseFlags.MaxExecutionsPresent |
						LicenseFlags.MaxInstancesPresent |
						LicenseFlags.RemarksPresent |
						LicenseFlags.MaxBuildDatePresent |
						LicenseFlags.EvaluationInfoPresent |
						LicenseFlags.ServerUrlPresent |
						LicenseFlags.SessionInfoPresent;
				}
				else features = features | LicenseFlags.FloatingLeasePeriodPRESET;
			}
		}  // FloatingLeasePeriod
		
		/// <summary> 
		/// Determines whether the current <see cref="CryptoLicense"/> has a floating lease period. 
		/// </summary>
		public bool HasFloatingLeasePeriod {
			get {
				bool res = PreCheckIntegrity();
				return ((features & LicenseFlags.FloatingLeasePeriodPRESET) != 0);
			}
		}


		/// <summary> 
		/// Gets the value specifying when the current <see cref="CryptoLicense"/> was last used. 
		/// </summary>
		public DateTime DateLastUsed {
			get {
				bool res = PreCheckIntegrity();
				if((features & LicenseFlags.DateLastUsedPresent) != 0) {
					return GetUsageData().GetDateLastUsed();
				}
				return DateTime.MinValue;
			}
		}
		
		/// <summary> 
		/// Determines whether the current <see cref="CryptoLicense"/> has assigned time of expiration. 
		/// </summary>
		public bool HasDateExpires {
			get {
				bool res = PreCheckIntegrity();
				return (features & LicenseFlags.DateExpiresPresent) != 0;
			}
		}

		/// <summary> 
		/// Generic placeholder for storing any string data within the current instance of <see cref="CryptoLicense"/>.
		/// </summary>
		public string UserData {
			get {
				PreCheckIntegrity();
				return DataPayload;
			}
			set {
				if(IsInitialized == false)	{
					throw new InvalidOperationException(StringTable.GetString(1560));
				}
				DataPayload = value;
				if(DataPayload != null && DataPayload.Length > 0) {
					features |= LicenseFlags.UserDataPresent; 
				}
				else features &= LicenseFlags.FeaturesPresent | 
					LicenseFlags.ExpPresent |
					LicenseFlags.DateGenerated | 
					LicenseFlags.SubDaysPresent | 
					LicenseFlags.ReqSerNumPresent |
					LicenseFlags.DateExpiresPresent |
					LicenseFlags.MachineCodePresent |
					LicenseFlags.ZeroTicksIndReqData1 |
					LicenseFlags.ZeroTicksIndReqData2 | 
					LicenseFlags.ToDaysPresent | 
					LicenseFlags.SubTriesPresent |
					LicenseFlags.CompTypePresent |
					LicenseFlags.DescriptionPresent |
					LicenseFlags.CompNamePresent |	
					LicenseFlags.UsedMachineCountPresent |
					LicenseFlags.CompanyPresent |
					LicenseFlags.CustomerIDPresent |
					LicenseFlags.ProductTextIdentifierPresent |
					LicenseFlags.ProductNumericIdentifierPresent |
					LicenseFlags.RequestCodePresent |
					LicenseFlags.TrialIdentifierPresent | 
					LicenseFlags.TrialDescriptionPresent |
					LicenseFlags.MaxUniqueUsageDaysPresent |
					LicenseFlags.MaxExecutionsPresent |
					LicenseFlags.MaxInstancesPresent |
					LicenseFlags.FloatingLeasePeriodPRESET |
					LicenseFlags.RemarksPresent |
					LicenseFlags.MaxBuildDatePresent |
					LicenseFlags.EvaluationInfoPresent |
					LicenseFlags.ServerUrlPresent |
					LicenseFlags.SessionInfoPresent;
			}
		} // UserData

		/// <summary> 
		/// Determines whether the current <see cref="CryptoLicense"/> has assigned 
		/// any data stored via <see cref="UserData"/> property. 
		/// </summary>
		public bool HasUserData {
			get {
				PreCheckIntegrity();
				return (features & LicenseFlags.UserDataPresent) != 0;
			}
		}

		
		/// <summary>  
		/// Gets or sets byte array representing machine code to be embedded in the current  <see cref="CryptoLicense" />. 
		/// </summary>
		public byte[] MachineCode {
			get {
				bool res = PreCheckIntegrity();
				return MachineCodeBytes;
			}
			set {
				if(IsInitialized == false)	{
					throw new InvalidOperationException(StringTable.GetString(1560));
				}
				if(value == null) {
					MachineCodeBytes = null;
					features &= LicenseFlags.FeaturesPresent | 
						LicenseFlags.ExpPresent |
						LicenseFlags.DateGenerated | 
						LicenseFlags.SubDaysPresent | 
						LicenseFlags.ReqSerNumPresent |
						LicenseFlags.DateExpiresPresent |
						LicenseFlags.UserDataPresent |
						LicenseFlags.ZeroTicksIndReqData1 |
						LicenseFlags.ZeroTicksIndReqData2 | 
						LicenseFlags.ToDaysPresent | 
						LicenseFlags.SubTriesPresent |
						LicenseFlags.CompTypePresent |
						LicenseFlags.DescriptionPresent |
						LicenseFlags.CompNamePresent |	
						LicenseFlags.UsedMachineCountPresent |
						LicenseFlags.CompanyPresent |
						LicenseFlags.CustomerIDPresent |
						LicenseFlags.ProductTextIdentifierPresent |
						LicenseFlags.ProductNumericIdentifierPresent |
						LicenseFlags.RequestCodePresent |
						LicenseFlags.TrialIdentifierPresent | 
						LicenseFlags.TrialDescriptionPresent |
						LicenseFlags.MaxUniqueUsageDaysPresent |
						LicenseFlags.MaxExecutionsPresent |
						LicenseFlags.MaxInstancesPresent |
						LicenseFlags.FloatingLeasePeriodPRESET |
						LicenseFlags.RemarksPresent |
						LicenseFlags.MaxBuildDatePresent |
						LicenseFlags.EvaluationInfoPresent |
						LicenseFlags.ServerUrlPresent |
						LicenseFlags.SessionInfoPresent;
				}
				else if(value.Length == 0) {
					MachineCodeBytes = null;
					features &= LicenseFlags.FeaturesPresent | 
						LicenseFlags.ExpPresent |
						LicenseFlags.DateGenerated | 
						LicenseFlags.SubDaysPresent | 
						LicenseFlags.ReqSerNumPresent |
						LicenseFlags.DateExpiresPresent |
						LicenseFlags.UserDataPresent |
						LicenseFlags.ZeroTicksIndReqData1 |
						LicenseFlags.ZeroTicksIndReqData2 | 
						LicenseFlags.ToDaysPresent | 
						LicenseFlags.SubTriesPresent |
						LicenseFlags.CompTypePresent |
						LicenseFlags.DescriptionPresent |
						LicenseFlags.CompNamePresent |	
						LicenseFlags.UsedMachineCountPresent |
						LicenseFlags.CompanyPresent |
						LicenseFlags.CustomerIDPresent |
						LicenseFlags.ProductTextIdentifierPresent |
						LicenseFlags.ProductNumericIdentifierPresent |
						LicenseFlags.RequestCodePresent |
						LicenseFlags.TrialIdentifierPresent | 
						LicenseFlags.TrialDescriptionPresent |
						LicenseFlags.MaxUniqueUsageDaysPresent |
						LicenseFlags.MaxExecutionsPresent |
						LicenseFlags.MaxInstancesPresent |
						LicenseFlags.FloatingLeasePeriodPRESET |
						LicenseFlags.RemarksPresent |
						LicenseFlags.MaxBuildDatePresent |
						LicenseFlags.EvaluationInfoPresent |
						LicenseFlags.ServerUrlPresent |
						LicenseFlags.SessionInfoPresent;
				}
				else {
					MachineCodeBytes = value;
					features |= LicenseFlags.MachineCodePresent;
				}
			}
		} // Machinecode
		
		/// <summary>  
		/// Gets or sets binary data specifying machine code, encoded as Base64 string. 
		/// </summary>
		public string MachineCodeAsString {
			get {
				bool res = PreCheckIntegrity();
				if(HasMachineCode) {
					return Convert.ToBase64String(MachineCodeBytes);
				}
				return string.Empty;				
			}
			set {
				if(IsInitialized == false)	{
					throw new InvalidOperationException(StringTable.GetString(1560));
				}
				if(value == null || value.Length == 0) return;
				byte[] binaryMachineCode = Convert.FromBase64String(value);
				MachineCode = binaryMachineCode;
			}
		} // Machinecode
		
		/// <summary> 
		/// Determines whether the current <see cref="CryptoLicense"/> has MachineCode (key generated 
		/// at machine using <see cref="CryptoLicense.GetLocalMachineCodeAsString"/>). 
		/// </summary>
		public bool HasMachineCode {
			get {
				bool res = PreCheckIntegrity();
				return (features & LicenseFlags.MachineCodePresent) != 0;
			}
		}

		#endregion  // Public properties

		/// <summary>
		/// Determines whether the computer where license instance is used has valid machine code at the time of the method call.
		/// </summary>
		public virtual bool IsMachineCodeValid() {
			try {
				byte[] code = this.GetLocalMachineCode();
				if(MachineCodeBytes.Length != code.Length) return false;
				for(int i=0; i < MachineCodeBytes.Length; i++) {
					if(code[i] != MachineCodeBytes[i]) {
						return false;
					}
				}
				return true;

			} catch(Exception ex) {
				Errors[LicenseStatus.MachineCodeInvalid] = ex;
				return false;
			}
		}

		/// <summary>
		/// Gets or sets whether to hash the machine code of the computer where the license is validated.
		/// </summary>
		public bool UseHashedMachineCode {
			get { 
				return c5109e3f801e004d1a0d498342f14cbab;
			}
			set {
				c5109e3f801e004d1a0d498342f14cbab = value;
			}
		}
		
		/// <summary>
		/// Gets the machine code of the computer where the license is validated.
		/// </summary>
		public virtual byte[] GetLocalMachineCode() {
			string machineCode = string.Empty;
			Microsoft.Win32.RegistryKey lmRegKey;
			try {
				lmRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(StringTable.GetString(1750));
				machineCode = (string) lmRegKey.GetValue(StringTable.GetString(239));
				lmRegKey.Close();
			} catch{}
			if(machineCode == null) machineCode = string.Empty;

			byte[] binaryMachineCode = System.Text.Encoding.UTF8.GetBytes(machineCode);
			
			if(this.c5109e3f801e004d1a0d498342f14cbab) {
				binaryMachineCode = LicenseCrypto.ComputeHash(binaryMachineCode, 32771u);				
			}
			return binaryMachineCode;
		} // GetLocalMachineCode

		/// <summary>
		/// Generates Base64 encoded string value representing computer where the license is validated. 
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		public string GetLocalMachineCodeAsString() {
			string machineCodeAsString = string.Empty;
			byte[] binaryMachineCode = GetLocalMachineCode();
			if(StringUtil.IsNullOrEmpty(binaryMachineCode)) return machineCodeAsString;

			machineCodeAsString = Convert.ToBase64String(binaryMachineCode);
			return machineCodeAsString;
		}

		internal virtual bool CanRunOffline() { return true; }
		internal virtual bool IsClockValid() { return true; }
	}
}
