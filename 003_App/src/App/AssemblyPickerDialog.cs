using System;
using System.Collections.Generic;
using System.Reflection;
using LogicNP.CryptoLicensing;

namespace App
{
	/// <summary>
	/// Lists the plugin types of an assembly: SelectPluginsForm, which gives the types checked
	/// when it closes.
	/// </summary>
	internal class AssemblyPickerDialog : SelectPluginsForm
	{
		internal AssemblyPickerDialog(Assembly assembly) : base(assembly)
		{
		}

		internal List<Type> SelectedPlugins
		{
			get { return selectedPluginTypes; }
		}
	}
}
