using System.Windows.Forms;
using System.Xml;
using LogicNP.CryptoLicensing;

namespace App
{
	internal enum OutputMode
	{
		InFile,
		InMemory,
	}

	internal enum WriteMode
	{
		DotNet,
		VBPowerPacks,
	}

	/// <summary>
	/// The key file settings that OptionsControl edits: where the private key used for signing and
	/// the public key shipped with the product are kept, and in which form.
	/// </summary>
	internal class LicenseSettingsPlugin : CryptoLicenseGeneratorSettingsPlugin
	{
		private OptionsControl control;
		internal string TemplatePath = string.Empty;
		internal string OutputPath = string.Empty;
		internal OutputMode OutputKind;
		internal WriteMode WriteBehavior;

		public override Control GetSettingsUI()
		{
			if (control == null)
			{
				control = new OptionsControl();
				control.Settings = this;
			}
			return control;
		}

		public override bool SaveSettings(XmlNode node)
		{
			Helpers.SettingsSave(node, "TemplatePath", TemplatePath);
			Helpers.SettingsSave(node, "OutputPath", OutputPath);
			Helpers.SettingsSave(node, "OutputKind", (int)OutputKind);
			Helpers.SettingsSave(node, "WriteBehavior", (int)WriteBehavior);
			return base.SaveSettings(node);
		}

		public override bool LoadSettings(XmlNode node)
		{
			TemplatePath = Helpers.SettingsLoad(node, "TemplatePath", TemplatePath);
			OutputPath = Helpers.SettingsLoad(node, "OutputPath", OutputPath);
			OutputKind = (OutputMode)Helpers.SettingsLoad(node, "OutputKind", (int)OutputKind);
			WriteBehavior = (WriteMode)Helpers.SettingsLoad(node, "WriteBehavior", (int)WriteBehavior);
			return base.LoadSettings(node);
		}
	}

	/// <summary>
	/// Shows the activation request code of this machine (PreviewControl).
	/// </summary>
	internal class PreviewSettings : CryptoLicenseGeneratorSettingsPlugin
	{
		private PreviewControl control;

		public override Control GetSettingsUI()
		{
			if (control == null)
			{
				control = new PreviewControl();
				control.Settings = this;
			}
			return control;
		}

		/// <summary>
		/// The machine code that this machine sends with an activation request.
		/// </summary>
		internal byte[] GetActivationRequestCode()
		{
			return Generator.GetLocalMachineCode();
		}
	}

	/// <summary>
	/// A note typed in NoteEditorControl, which becomes the user data of the licenses generated.
	/// </summary>
	internal class NoteState : CryptoLicenseGeneratorUserDataPlugin
	{
		private NoteEditorControl control;
		internal string Text = string.Empty;

		public override Control GetUserDataUI()
		{
			if (control == null)
			{
				control = new NoteEditorControl();
				control.Note = this;
				control.Editor.Text = Text;
			}
			return control;
		}

		public override string GetUserData()
		{
			return Text;
		}
	}
}
