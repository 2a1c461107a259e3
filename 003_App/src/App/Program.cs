using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using LogicNP.CryptoLicensing;

[assembly: InternalsVisibleTo("Tests")]

namespace App
{
	internal static class Program
	{
		/// <summary>
		/// Opens the main window on a new generator. A first argument is a license code to show
		/// in the window.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			LicenseGeneratorForm form = new LicenseGeneratorForm(args.Length > 0 ? args[0] : null);
			form.Generator = new CryptoLicenseGenerator();
			Application.Run(form);
		}
	}
}
