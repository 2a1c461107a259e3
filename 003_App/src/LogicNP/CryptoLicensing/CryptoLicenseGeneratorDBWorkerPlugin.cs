/*
 * Defines a plugin base whose GetDBWorker returns null unless it is overridden, plus two app
 * plugins that override it. Each app plugin gets its display name from a StringLookup table entry.
 * Each app plugin also builds a new worker of its own kind on every call, so no worker instance is
 * shared between callers.
 */
using System.Runtime.InteropServices;
using System.Data.SqlClient;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// The class you need to override in database plugin to interact with your customer database.
	/// </summary>
	[ComVisible(false)]
	public class CryptoLicenseGeneratorDBWorkerPlugin : CryptoLicenseGeneratorPlugin
	{
		public CryptoLicenseGeneratorDBWorkerPlugin()
		{
		}

		public virtual DBWorker GetDBWorker()
		{
			// A plugin that does not override this method supplies no worker.
			return null;
		}
	}
}

namespace App
{
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class PrimaryDBWorkerPlugin : LogicNP.CryptoLicensing.CryptoLicenseGeneratorDBWorkerPlugin
	{
		public PrimaryDBWorkerPlugin() : base()
		{
		}

		public override string GetName()
		{
			return StringLookup.GetString(70248);
		}

		public override LogicNP.CryptoLicensing.DBWorker GetDBWorker()
		{
			return new PrimaryDBWorker();
		}
	}

	[System.Runtime.InteropServices.ComVisible(false)]
	internal class SecondaryDBWorkerPlugin : LogicNP.CryptoLicensing.CryptoLicenseGeneratorDBWorkerPlugin
	{
		public SecondaryDBWorkerPlugin() : base()
		{
		}

		public override string GetName()
		{
			return StringLookup.GetString(70261);
		}

		public override LogicNP.CryptoLicensing.DBWorker GetDBWorker()
		{
			return new SecondaryDBWorker();
		}
	}
}
