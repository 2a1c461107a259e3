using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// A plugin class of a project, named by its type and, when picked from a file, its assembly
	/// file.
	/// </summary>
	[ComVisible(false)]
	public class LicenseItem
	{
		public LicenseItem(string fileName, string typeName, CryptoLicenseGenerator generator)
		{
			FileName = fileName;
			TypeName = typeName;
			// A class that cannot be loaded or is not a plugin leaves Plugin null.
			try
			{
				Type type = fileName == null ? Type.GetType(typeName, true) : Assembly.LoadFrom(fileName).GetType(typeName, true);
				Plugin = generator.CreatePlugin(type);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// A class given by its (assembly-qualified) type name alone.
		/// </summary>
		public LicenseItem(string typeName, CryptoLicenseGenerator generator)
			: this(null, typeName, generator)
		{
		}

		public string FileName { get; private set; }
		public string TypeName { get; private set; }
		public CryptoLicenseGeneratorPlugin Plugin { get; private set; }

		/// <summary>
		/// A class whose plugin could not be made is kept but not shown.
		/// </summary>
		public bool IsHidden()
		{
			return Plugin == null;
		}

		public string GetLongName()
		{
			return FileName == null ? TypeName : TypeName + " (" + FileName + ")";
		}

		public override string ToString()
		{
			return Plugin != null ? Plugin.GetName() : TypeName;
		}
	}
}
