using System;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Microsoft.Win32;
using App.Support;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Class used to load and verify license information for an application.
	/// </summary>
	public partial class CryptoLicense
	{
		private RegistryKey GetLicenseKey(bool create) {
			string name = StringUtil.Encode(licenseKey + StringTable.GetString(3868));

			RegistryKey key = null;

			// Try HKCR
			try {
				if (create)
					key = Registry.ClassesRoot.CreateSubKey(StringTable.GetString(3688) + name + StringTable.GetString(3204));
				else
					key = Registry.ClassesRoot.OpenSubKey(StringTable.GetString(3688) + name + StringTable.GetString(3204), false);
			}
			catch {
			}

			if (key == null) {
				// Try regular registry
				try {
					if (create)
						key = Registry.CurrentUser.CreateSubKey(StringTable.GetString(3701) + name + StringTable.GetString(3204));
					else
						key = Registry.CurrentUser.OpenSubKey(StringTable.GetString(3701) + name + StringTable.GetString(3204), false);
				}
				catch {
				}
			}

			return key;
		}

		/// <summary>
		/// Loads evauluatoin information. Default implementation reads data from the Registry.
		/// Override this method to customize storing of evalaution informaiton.
		/// </summary>
		/// <returns>Evaluation information</returns>
		/// <remarks>
		/// Default implementation shows how to store evaluation data with user-specific data under the Registry.
		/// </remarks>
		protected internal virtual byte [] LoadEvaluationInfo() {
			using (RegistryKey key = GetEvaluationKey(false)) {
				if (key != null) {
					object obj = key.GetValue(null);
					return obj as byte[];
				}
			}

			return null;
		}

		/// <summary>
		/// Saves evaluation information. Default implementation saves data under the Registry.
		/// Override this method to customize storing of evalaution informaiton.
		/// </summary>
		/// <param name="info">Evaluation information</param>
		/// <remarks>
		/// Default implementation shows how to store evaluation data with user-specific data under the Registry.
		/// </remarks>
		protected internal virtual void SaveEvaluationInfo(byte [] info) {
			RegistryKey key = GetEvaluationKey(true);
			try {
				if (key != null)
					key.SetValue(null, info);
			}
			finally {
				if (key != null)
					key.Dispose();
			}
		}

		private RegistryKey GetEvaluationKey(bool create) {
			string name = StringUtil.Encode(licenseKey);
			string classesPath = StringTable.GetString(3688) + name + StringTable.GetString(3204);
			string userPath = StringTable.GetString(3701) + name + StringTable.GetString(3204);

			RegistryKey key = null;

			// Try HKCR
			try {
				key = create ? Registry.ClassesRoot.CreateSubKey(classesPath) : Registry.ClassesRoot.OpenSubKey(classesPath, false);
			}
			catch {
			}

			if (key == null) {
				// Try regular registry
				try {
					key = create ? Registry.CurrentUser.CreateSubKey(userPath) : Registry.CurrentUser.OpenSubKey(userPath, false);
				}
				catch {
				}
			}

			return key;
		}

		#region Properties

		/// <summary>
		/// Get or set of list of allowed domains separated by semicolon.
		/// </summary>
		public string AllowedDomains {
			get {
				checkLicense();
				return allowedDomains;
			}
			set {
				if (IsInitialized == false) throw new InvalidOperationException(StringTable.GetString(1560));
				allowedDomains = value;

				if (allowedDomains != null && allowedDomains.Length > 0)
					features = features | LicenseFlags.LockToDomains;
				else
					features = features & (
						LicenseFlags.LockToOS |
						LicenseFlags.LockToOSBuildNumber |
						LicenseFlags.LockToOSPlatform |
						LicenseFlags.LockToOSServicePack |
						LicenseFlags.LockToOSSuiteFlags |
						LicenseFlags.LockToOSVersion |
						LicenseFlags.LockToCOMPlus15Version |
						LicenseFlags.LockToCOMPlus20Version |
						LicenseFlags.LockToCOMPlus30Version |
						LicenseFlags.LockToCOMPlus35Version |
						LicenseFlags.LockToCurrentCulture |
						LicenseFlags.LockToSystemDirectory |
						LicenseFlags.LockToWindowsDirectory |
						LicenseFlags.LockToDotNetFramework10Build |
						LicenseFlags.LockToDotNetFramework10MajorRevision |
						LicenseFlags.LockToDotNetFramework10MinorRevision |
						LicenseFlags.LockToDotNetFramework11Build |
						LicenseFlags.LockToDotNetFramework11MajorRevision |
						LicenseFlags.LockToDotNetFramework11MinorRevision |
						LicenseFlags.LockToDotNetFramework20Build |
						LicenseFlags.LockToDotNetFramework20MajorRevision |
						LicenseFlags.LockToDotNetFramework20MinorRevision |
						LicenseFlags.LockToProcessorArchitecture |
						LicenseFlags.DetectDateRollback |
						LicenseFlags.ValidateLocalTimeWithService |
						LicenseFlags.LockToMacAddress |
						LicenseFlags.LockToDotNetFramework40Build |
						LicenseFlags.PerformCryptoLicensingModuleStrongNameVerification |
						LicenseFlags.Floating |
						LicenseFlags.LockToDotNetFramework40MajorRevision |
						LicenseFlags.LockToDotNetFramework40MinorRevision);
			}
		}

		/// <summary>
		/// Gets value indicating whether the license contains a list of allowed domains
		/// </summary>
		public bool HasAllowedDomains {
			get {
				bool r = checkLicense();
				return ((features & LicenseFlags.LockToDomains) != 0);
			}
		}

		/// <summary>
		/// Get or set value indicating whether date rollback is detected.
		/// </summary>
		public bool DetectDateRollback {
			get {
				checkLicense();

				return ((features & LicenseFlags.DetectDateRollback) != 0);
			}
			set {
				if (IsInitialized == false) throw new InvalidOperationException(StringTable.GetString(1560));

				if (value)
					features = features | LicenseFlags.DetectDateRollback;
				else
					features = features & (
						LicenseFlags.LockToOS |
						LicenseFlags.LockToOSBuildNumber |
						LicenseFlags.LockToOSPlatform |
						LicenseFlags.LockToOSServicePack |
						LicenseFlags.LockToOSSuiteFlags |
						LicenseFlags.LockToOSVersion |
						LicenseFlags.LockToCOMPlus15Version |
						LicenseFlags.LockToCOMPlus20Version |
						LicenseFlags.LockToCOMPlus30Version |
						LicenseFlags.LockToCOMPlus35Version |
						LicenseFlags.LockToCurrentCulture |
						LicenseFlags.LockToSystemDirectory |
						LicenseFlags.LockToWindowsDirectory |
						LicenseFlags.LockToDotNetFramework10Build |
						LicenseFlags.LockToDotNetFramework10MajorRevision |
						LicenseFlags.LockToDotNetFramework10MinorRevision |
						LicenseFlags.LockToDotNetFramework11Build |
						LicenseFlags.LockToDotNetFramework11MajorRevision |
						LicenseFlags.LockToDotNetFramework11MinorRevision |
						LicenseFlags.LockToDotNetFramework20Build |
						LicenseFlags.LockToDotNetFramework20MajorRevision |
						LicenseFlags.LockToDotNetFramework20MinorRevision |
						LicenseFlags.LockToDomains |
						LicenseFlags.LockToProcessorArchitecture |
						LicenseFlags.ValidateLocalTimeWithService |
						LicenseFlags.LockToMacAddress |
						LicenseFlags.LockToDotNetFramework40Build |
						LicenseFlags.PerformCryptoLicensingModuleStrongNameVerification |
						LicenseFlags.Floating |
						LicenseFlags.LockToDotNetFramework40MajorRevision |
						LicenseFlags.LockToDotNetFramework40MinorRevision);
			}
		}

		/// <summary>
		/// Get or set value indicating whether the local time is validaded with a time service.
		/// </summary>
		public bool VerifyLocalTimeWithService {
			get {
				checkLicense();

				return ((features & LicenseFlags.ValidateLocalTimeWithService) != 0);
			}
			set {
				if (IsInitialized == false) throw new InvalidOperationException(StringTable.GetString(1560));

				if (value)
					features = features | LicenseFlags.ValidateLocalTimeWithService;
				else
					features = features & (
						LicenseFlags.LockToOS |
						LicenseFlags.LockToOSBuildNumber |
						LicenseFlags.LockToOSPlatform |
						LicenseFlags.LockToOSServicePack |
						LicenseFlags.LockToOSSuiteFlags |
						LicenseFlags.LockToOSVersion |
						LicenseFlags.LockToCOMPlus15Version |
						LicenseFlags.LockToCOMPlus20Version |
						LicenseFlags.LockToCOMPlus30Version |
						LicenseFlags.LockToCOMPlus35Version |
						LicenseFlags.LockToCurrentCulture |
						LicenseFlags.LockToSystemDirectory |
						LicenseFlags.LockToWindowsDirectory |
						LicenseFlags.LockToDotNetFramework10Build |
						LicenseFlags.LockToDotNetFramework10MajorRevision |
						LicenseFlags.LockToDotNetFramework10MinorRevision |
						LicenseFlags.LockToDotNetFramework11Build |
						LicenseFlags.LockToDotNetFramework11MajorRevision |
						LicenseFlags.LockToDotNetFramework11MinorRevision |
						LicenseFlags.LockToDotNetFramework20Build |
						LicenseFlags.LockToDotNetFramework20MajorRevision |
						LicenseFlags.LockToDotNetFramework20MinorRevision |
						LicenseFlags.LockToDomains |
						LicenseFlags.LockToProcessorArchitecture |
						LicenseFlags.DetectDateRollback |
						LicenseFlags.LockToMacAddress |
						LicenseFlags.LockToDotNetFramework40Build |
						LicenseFlags.PerformCryptoLicensingModuleStrongNameVerification |
						LicenseFlags.Floating |
						LicenseFlags.LockToDotNetFramework40MajorRevision |
						LicenseFlags.LockToDotNetFramework40MinorRevision);
			}
		}

		/// <summary>
		/// Get or set value indicating whether to perform the strong name verification against CryptoLicensing module.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		public bool PerformCryptoLicensingModuleStrongNameVerification {
		    get {
				bool r = checkLicense();
				return ((features & LicenseFlags.PerformCryptoLicensingModuleStrongNameVerification) != 0);
			}
			set {
				if (IsInitialized == false) throw new InvalidOperationException(StringTable.GetString(1560));

				if (value)
					features = features | LicenseFlags.PerformCryptoLicensingModuleStrongNameVerification;
				else
					features = features & (
						LicenseFlags.LockToOS |
						LicenseFlags.LockToOSBuildNumber |
						LicenseFlags.LockToOSPlatform |
						LicenseFlags.LockToOSServicePack |
						LicenseFlags.LockToOSSuiteFlags |
						LicenseFlags.LockToOSVersion |
						LicenseFlags.LockToCOMPlus15Version |
						LicenseFlags.LockToCOMPlus20Version |
						LicenseFlags.LockToCOMPlus30Version |
						LicenseFlags.LockToCOMPlus35Version |
						LicenseFlags.LockToCurrentCulture |
						LicenseFlags.LockToSystemDirectory |
						LicenseFlags.LockToWindowsDirectory |
						LicenseFlags.LockToDotNetFramework10Build |
						LicenseFlags.LockToDotNetFramework10MajorRevision |
						LicenseFlags.LockToDotNetFramework10MinorRevision |
						LicenseFlags.LockToDotNetFramework11Build |
						LicenseFlags.LockToDotNetFramework11MajorRevision |
						LicenseFlags.LockToDotNetFramework11MinorRevision |
						LicenseFlags.LockToDotNetFramework20Build |
						LicenseFlags.LockToDotNetFramework20MajorRevision |
						LicenseFlags.LockToDotNetFramework20MinorRevision |
						LicenseFlags.LockToDomains |
						LicenseFlags.LockToProcessorArchitecture |
						LicenseFlags.DetectDateRollback |
						LicenseFlags.ValidateLocalTimeWithService |
						LicenseFlags.LockToMacAddress |
						LicenseFlags.LockToDotNetFramework40Build |
						LicenseFlags.Floating |
						LicenseFlags.LockToDotNetFramework40MajorRevision |
						LicenseFlags.LockToDotNetFramework40MinorRevision);
			}
		}
		#endregion
		#region SetCustomInfo, TryGetCustomInfo, RemoveCustomInfo, ResetCustomInfo
		/// <summary>
		/// Sets a custom string value identified by key.
		/// Changes are persisted immediately.
		/// </summary>
		/// <param name="key">Key of the custom info</param>
		/// <param name="value">Value</param>
		public void SetCustomInfo(string key, string value) {
			if (key == null) throw new ArgumentNullException(StringTable.GetString(3881));

			getInternalInstance().customValues[key] = value;
			getInternalInstance().saveExtraInfo();
		}

		/// <summary>
		/// Looks for a value in the custom license info.
		/// </summary>
		/// <param name="key">Key of the custom info</param>
		/// <param name="value">Value</param>
		/// <returns>
		/// True if key is found, false otherwise.
		/// </returns>
		public bool TryGetCustomInfo(string key, out string value) {
			if (key == null) throw new ArgumentNullException(StringTable.GetString(3881));

			value = null;
			if (getInternalInstance().customValues.ContainsKey(key)) {
				value = getInternalInstance().customValues[key] as string;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Removes custom info by key
		/// </summary>
		/// <param name="key">Key of the custom info to remove</param>
		public void RemoveCustomInfo(string key) {
			if (key == null) throw new ArgumentNullException(StringTable.GetString(3881));

			getInternalInstance().customValues.Remove(key);
		}

		/// <summary>
		/// Removes all custom info. Changes are persisted immediately.
		/// </summary>
		public void ResetCustomInfo() {
			getInternalInstance().customValues.Clear();
			getInternalInstance().saveExtraInfo();
		}
		#endregion

		#region Heart Beat
		/// <summary>
		/// Occurs when a floating license heart beat is raised.
		/// </summary>
		public event FloatingHeartBeatHandler FloatingHeartBeat {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {
				heartBeatHandlers += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {
				heartBeatHandlers -= value;
			}
		}

		internal void RaiseFloatingHeartBeat(FloatingHeartBeatEventArgs evnt) {
			if (heartBeatHandlers != null) heartBeatHandlers(this, evnt);
		}

		/// <summary>
		/// Gets or sets the heart beat interval of a floating license.
		/// </summary>
		/// <remarks>
		/// Assigning 0 clears the floating flag of the license; any other value sets it.
		/// <codeBlock lang="CS">
		/// license.FloatingHeartBeatInterval = 0;
		/// </codeBlock>
		/// <codeBlock lang="VB">
		/// license.FloatingHeartBeatInterval = 0
		/// </codeBlock>
		/// </remarks>
		/// <exception cref="System.ArgumentOutOfRangeException">Interval must not be greater than 35790</exception>
		public int FloatingHeartBeatInterval {
			get {
				checkLicense();
				return HeartBeatMinutes;
			}
			set {
				if (IsInitialized == false) throw new InvalidOperationException(StringTable.GetString(1560));

				if (value > 35790) throw new ArgumentOutOfRangeException(StringTable.GetString(3888), StringTable.GetString(3899));
				HeartBeatMinutes = value;

				if (HeartBeatMinutes == 0) {
					// Clear the flag
					features = features & (
						LicenseFlags.LockToOS |
						LicenseFlags.LockToOSBuildNumber |
						LicenseFlags.LockToOSPlatform |
						LicenseFlags.LockToOSServicePack |
						LicenseFlags.LockToOSSuiteFlags |
						LicenseFlags.LockToOSVersion |
						LicenseFlags.LockToCOMPlus15Version |
						LicenseFlags.LockToCOMPlus20Version |
						LicenseFlags.LockToCOMPlus30Version |
						LicenseFlags.LockToCOMPlus35Version |
						LicenseFlags.LockToCurrentCulture |
						LicenseFlags.LockToSystemDirectory |
						LicenseFlags.LockToWindowsDirectory |
						LicenseFlags.LockToDotNetFramework10Build |
						LicenseFlags.LockToDotNetFramework10MajorRevision |
						LicenseFlags.LockToDotNetFramework10MinorRevision |
						LicenseFlags.LockToDotNetFramework11Build |
						LicenseFlags.LockToDotNetFramework11MajorRevision |
						LicenseFlags.LockToDotNetFramework11MinorRevision |
						LicenseFlags.LockToDotNetFramework20Build |
						LicenseFlags.LockToDotNetFramework20MajorRevision |
						LicenseFlags.LockToDotNetFramework20MinorRevision |
						LicenseFlags.LockToDomains |
						LicenseFlags.LockToProcessorArchitecture |
						LicenseFlags.DetectDateRollback |
						LicenseFlags.ValidateLocalTimeWithService |
						LicenseFlags.LockToMacAddress |
						LicenseFlags.LockToDotNetFramework40Build |
						LicenseFlags.PerformCryptoLicensingModuleStrongNameVerification |
						LicenseFlags.LockToDotNetFramework40MajorRevision |
						LicenseFlags.LockToDotNetFramework40MinorRevision);
				}
                                else 
                                {
					// Set the flag
					features = features | LicenseFlags.Floating;
				}
			}
		}

		/// <summary>
		/// Gets the value indicating whether the license has a floating heart beat interval
		/// </summary>
		public bool HasFloatingHeartBeatInterval {
			get {
				bool r = checkLicense();
				return ((features & LicenseFlags.Floating) != 0);
			}
		}

		private void StopHeartBeatThread() {
			if (heartBeatStopEvent != null) {
				heartBeatStopEvent.Set();
				heartBeatThread.Join();

				heartBeatStopEvent = null;
				heartBeatThread = null;
			}
		}
		#endregion

	}
}
