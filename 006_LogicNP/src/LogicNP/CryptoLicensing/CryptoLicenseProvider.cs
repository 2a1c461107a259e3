using System;
using System.Reflection;
using System.ComponentModel;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using CC = Licensing;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Provides custom licensing to a control or component.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class CryptoLicenseProvider : LicenseProvider
	{
		internal static Hashtable LicenseTable = new Hashtable();
		internal static ArrayList RuntimeSearchAssemblies = new ArrayList();

		/// <summary>
		/// Initializes a new instance of the CryptoLicenseProvider class.
		/// </summary>
		public CryptoLicenseProvider() : base() {}

		/// <summary>
		/// Adds an assembly for the runtime license search.
		/// </summary>
		/// <param name="a">The assembly to be added.</param>
		public static void AddRuntimeSearchAssembly(Assembly a)
		{
			RuntimeSearchAssemblies.Add(a);
		}

		/// <summary>
		/// Sets the license used for the type.
		/// </summary>
		/// <param name="type">the type to be licensed.</param>
		/// <param name="license">The license used for the type.</param>
		public static void SetLicense(Type type, CryptoLicense license) { LicenseTable[type] = license; }

		/// <summary>
		/// Gets the license for the type.
		/// </summary>
		/// <param name="type">The type to be licensed.</param>
		/// <returns>A CryptoLicense object.</returns>
		public static CryptoLicense GetLicense(Type type)
		{
			return LicenseTable[type] as CryptoLicense;
		}

		/// <summary>
		/// Gets the license for the type.
		/// </summary>
		/// <param name="context">The license context.</param>
		/// <param name="type">The type to be licensed.</param>
		/// <param name="instance">The instance.</param>
		/// <param name="allowExceptions">Whether to allow throwing exceptions.</param>
		/// <returns>A CryptoLicense object.</returns>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			try
			{
				CryptoLicense license = null;

				license = LicenseTable[type] as CryptoLicense;
				if (context.UsageMode == LicenseUsageMode.Designtime)
				{
					if (license == null) return null;
					if (Base64Codec.IsNullOrEmpty(license.LicenseCode)) license.Load();
					string licenseCode = (license.HasSeparateRuntimeLicense ? license.GetRunTimeLicenseCode() : license.LicenseCode);
					context.SetSavedLicenseKey(type, licenseCode);

					return new CryptoLicenseWrapper(license);
				}


				string key = context.GetSavedLicenseKey(type, null);
				if (!Base64Codec.IsNullOrEmpty(key)) license.LicenseCode = key;
				else
				{
					// Try to find runtime license file
					foreach (Assembly a in RuntimeSearchAssemblies)
					{
						string[] names = a.GetManifestResourceNames();
						foreach (string name in names)
						{
							if (name.ToLower().EndsWith(CC::StringTable.ReadString(7246)))
							{
								Stream resourceStream = a.GetManifestResourceStream(name);
								if (resourceStream != null)
								{
									IFormatter formatter = new BinaryFormatter();
									object[] data = formatter.Deserialize(resourceStream) as object[];
									resourceStream.Close();
									if (data != null)
									{
										Hashtable map = (Hashtable)data[1];
										key = map[type.AssemblyQualifiedName] as string;
										if (!Base64Codec.IsNullOrEmpty(key)) license.LicenseCode = key;
									}
								}
							}
						}
					}
				}

				return new CryptoLicenseWrapper(license);
			}
			catch
			{
				return null;
			}
		}
	}
}
