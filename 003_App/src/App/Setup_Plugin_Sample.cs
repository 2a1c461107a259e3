/*
 * ConfigurablePluginBase adds a settings-control hook and byte-value hooks to the generator plugin
 * base. NumericValuePlugin overrides them to create one NumericValuePanel on first request and
 * return its selected number as a single byte.
 */
using System.Runtime.InteropServices;
using LogicNP.CryptoLicensing;
using System.Windows.Forms;

namespace App {
[ComVisible(false)]
internal class ConfigurablePluginBase : LogicNP.CryptoLicensing.CryptoLicenseGeneratorPlugin { 

	public ConfigurablePluginBase() : base() {
	} 

	public virtual System.Windows.Forms.Control CreateConfigControl() {
		return null;
	} 

	public virtual byte[] GetValueBytes() {
		// The base default is one zero byte.
		return new byte[1];
	} 

	public virtual void SetValueBytes(byte[] projectInfo) {
	} 

}

internal class NumericValuePlugin : ConfigurablePluginBase {
	
	private NumericValuePanel panel;
		
	public NumericValuePlugin() : base() {
	}

	public override System.Windows.Forms.Control CreateConfigControl() {
		if (panel == null) {
			panel = new NumericValuePanel();
			panel.plugin = this;
		}
		return panel;
	}
	
	public override byte[] GetValueBytes() {
		byte[] buf = new byte[1];
		// Needs CreateConfigControl to have run first, since panel is only created there. The
		// 0–255 limit on the panel keeps the cast in byte range.
		buf[0] = (byte)panel.valueInput.Value;
		return buf;
	}
	
	public override string GetName() {
		return "Customer Specific Plugin";
	}

}
	
}
