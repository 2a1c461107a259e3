/*
 * Windows Forms window that makes license codes from its settings through a CryptoLicensing
 * generator and checks a typed serial or license code against that generator's keys. For
 * generation, the form's values are copied into Generator, the requested number of codes is made,
 * the result is shown, and the codes can be stored through a database worker. For validation, a
 * new LicenseValidator is set up from Generator's validation key and service settings. It tries
 * the text as a serial first and then as a license code, checks the signature, and writes the
 * outcome to resultLabel before filling the form from the license. Generator must be assigned
 * before either click handler runs, because both use it without a null check.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace App
{
	internal partial class LicenseGeneratorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds the constructor's argument; nothing in the shown code reads it.
		/// </summary>
		internal string InitialSerial;
		/// <summary>
		/// Shared by both handlers: generation writes settings into it, and validation reads its
		/// key, service URL, settings file path, encryption mode and user-data plugin.
		/// </summary>
		internal LogicNP.CryptoLicensing.CryptoLicenseGenerator Generator;
		/// <summary>
		/// Holds the validator from the most recent validate click, so at most one is kept alive;
		/// each click disposes the old one before making a new one.
		/// </summary>
		private LicenseValidator licenseValidator;
		/// <summary>
		/// Static, so one value is shared by every instance of this form.
		/// </summary>
		internal static System.Windows.Forms.ToolTip HelpTips;
		private bool initialized;
		internal bool ShowWarnings;
		internal ControlTheme MachineCodeFormat;
		internal ControlTheme ServerMachineCodeFormat;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button generateButton;
		private System.Windows.Forms.TextBox serialTextBox;
		private System.Windows.Forms.DateTimePicker expiryPicker;
		private System.Windows.Forms.MenuStrip mainMenu;
		private System.Windows.Forms.ToolStripMenuItem fileMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsMenuItem;
		private System.Windows.Forms.CheckBox autoSaveCheckBox;
		private System.Windows.Forms.CheckBox showHintsCheckBox;
		private System.Windows.Forms.Panel optionsPanel;
		private System.Windows.Forms.ComboBox formatComboBox;
		private System.Windows.Forms.Panel detailsPanel;
		private System.Windows.Forms.ComboBox codeTypeComboBox;
		private System.Windows.Forms.NumericUpDown codesCountUpDown;
		private System.Windows.Forms.CheckBox useDashesCheckBox;
		private System.Windows.Forms.NumericUpDown groupLengthUpDown;
		private System.Windows.Forms.CheckBox groupSeparatorCheckBox;
		private System.Windows.Forms.NumericUpDown minLengthUpDown;
		private System.Windows.Forms.NumericUpDown maxLengthUpDown;
		private System.Windows.Forms.CheckBox uppercaseCheckBox;
		private System.Windows.Forms.NumericUpDown prefixLengthUpDown;
		private System.Windows.Forms.CheckBox includeDigitsCheckBox;
		private System.Windows.Forms.CheckBox includeLettersCheckBox;
		private System.Windows.Forms.CheckedListBox productsList;
		private System.Windows.Forms.ComboBox productComboBox;
		private System.Windows.Forms.Button copyButton;
		private System.Windows.Forms.ContextMenuStrip listContextMenu;
		private System.Windows.Forms.ToolStripMenuItem copyItem;
		private System.Windows.Forms.ToolStripMenuItem pasteItem;
		private System.Windows.Forms.ToolStripMenuItem selectAllItem;
		private System.Windows.Forms.ToolStripMenuItem clearItem;
		private System.Windows.Forms.ToolStripMenuItem deleteItem;
		private System.Windows.Forms.ContextMenuStrip resultContextMenu;
		private System.Windows.Forms.ToolStripMenuItem copyResultItem;
		private System.Windows.Forms.ToolStripMenuItem saveResultItem;
		private System.Windows.Forms.TabControl mainTabs;
		private System.Windows.Forms.TabPage generateTab;
		private System.Windows.Forms.TabPage validateTab;
		private System.Windows.Forms.TabPage settingsTab;
		private System.Windows.Forms.Button validateButton;
		private System.Windows.Forms.ContextMenuStrip keyContextMenu;
		private System.Windows.Forms.ToolStripMenuItem keyCopyItem;
		private System.Windows.Forms.ToolStripMenuItem keyPasteItem;
		private System.Windows.Forms.ToolStripMenuItem keyClearItem;
		private System.Windows.Forms.ToolStripMenuItem keyFormatItem;
		private System.Windows.Forms.ToolStripMenuItem keyUpperItem;
		private System.Windows.Forms.ToolStripMenuItem keyLowerItem;
		private System.Windows.Forms.Label resultLabel;
		private System.Windows.Forms.Button activateButton;
		private System.Windows.Forms.ContextMenuStrip activationContextMenu;
		private System.Windows.Forms.ToolStripMenuItem activateItem;
		private System.Windows.Forms.ToolStripMenuItem deactivateItem;
		private System.Windows.Forms.ToolStripMenuItem offlineItem;
		private System.Windows.Forms.ToolStripMenuItem statusItem;
		private System.Windows.Forms.CheckBox offlineCheckBox;
		private System.Windows.Forms.NumericUpDown offlineDaysUpDown;
		private System.Windows.Forms.CheckBox trialCheckBox;
		private System.Windows.Forms.NumericUpDown trialDaysUpDown;
		private System.Windows.Forms.CheckBox expiryCheckBox;
		private System.Windows.Forms.NumericUpDown expiryDaysUpDown;
		private System.Windows.Forms.CheckBox maxUsersCheckBox;
		private System.Windows.Forms.NumericUpDown maxUsersUpDown;
		private System.Windows.Forms.Label trialLabel;
		private System.Windows.Forms.Label expiryLabel;
		private System.Windows.Forms.ToolStripMenuItem exportItem;
		private System.Windows.Forms.ToolStripMenuItem importItem;
		private System.Windows.Forms.ToolStripMenuItem printItem;
		private System.Windows.Forms.ToolStripSeparator exportSeparator;
		private System.Windows.Forms.ToolStripMenuItem printDirectItem;
		private System.Windows.Forms.ToolStripMenuItem printSetupItem;
		private System.Windows.Forms.ToolStripMenuItem printPreviewItem;
		private System.Windows.Forms.ToolStripMenuItem importFromItem;
		private System.Windows.Forms.Label signatureLabel;
		private System.Windows.Forms.ToolStripMenuItem reportsItem;
		private System.Windows.Forms.CheckBox reportCheckBox;
		private System.Windows.Forms.ToolStripMenuItem sendItem;
		private System.Windows.Forms.ToolStripSeparator mailSeparator;
		private System.Windows.Forms.ToolStripMenuItem mailItem;
		private System.Windows.Forms.ToolStripSeparator printSeparator;
		private System.Windows.Forms.ToolStripMenuItem exportAsItem;
		private System.Windows.Forms.ToolStripSeparator reportSeparator;
		private System.Windows.Forms.ToolStripSeparator helpSeparator;
		private System.Windows.Forms.GroupBox productGroup;
		private System.Windows.Forms.GroupBox pricingGroup;
		private System.Windows.Forms.GroupBox regionGroup;
		private System.Windows.Forms.ImageList iconList;
		private System.Windows.Forms.ToolStripMenuItem iconItem;
		private System.Windows.Forms.ToolStripMenuItem testAllItem;
		private System.Windows.Forms.Label testLabel;
		private System.Windows.Forms.ToolStripMenuItem testItem;
		private System.Windows.Forms.Button testButton;
		private System.Windows.Forms.ToolTip hintTips;
		private System.Windows.Forms.ToolStripMenuItem closeItem;
		private System.Windows.Forms.ToolStripMenuItem exitItem;
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.ContextMenuStrip closeContextMenu;
		private System.Windows.Forms.ToolStripMenuItem closeOneItem;
		private System.Windows.Forms.ToolStripMenuItem closeAllItem;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Button backButton;
		private System.Windows.Forms.GroupBox serialGroup;
		private System.Windows.Forms.TextBox serialEntryBox;
		private System.Windows.Forms.CheckBox serialCheckBox;
		private System.Windows.Forms.GroupBox trialGroup;
		private System.Windows.Forms.ToolStripMenuItem detailsItem;
		private System.Windows.Forms.ToolStripSeparator detailsSeparator;
		private System.Windows.Forms.ToolStripMenuItem aboutItem;
		private System.Windows.Forms.TabPage optionsTab;
		private System.Windows.Forms.GroupBox ownerGroup;
		private System.Windows.Forms.CheckBox ownerCheckBox;
		private System.Windows.Forms.CheckBox mailCheckBox;
		private System.Windows.Forms.CheckBox printCheckBox;
		private System.Windows.Forms.GroupBox hardwareGroup;
		private System.Windows.Forms.CheckBox netCheckBox;
		private System.Windows.Forms.CheckBox debugCheckBox;
		private System.Windows.Forms.CheckBox logCheckBox;
		private System.Windows.Forms.CheckBox silentCheckBox;
		private System.Windows.Forms.CheckBox proxyCheckBox;
		private System.Windows.Forms.CheckBox fallbackCheckBox;
		private System.Windows.Forms.TextBox addressTextBox;
		private System.Windows.Forms.TextBox phoneTextBox;
		private System.Windows.Forms.TextBox emailTextBox;
		private System.Windows.Forms.TextBox hardwareTextBox;
		private System.Windows.Forms.TextBox ownerTextBox;
		private System.Windows.Forms.TextBox productIdTextBox;
		private System.Windows.Forms.CheckBox lockCheckBox;
		private System.Windows.Forms.Button signButton;
		private System.Windows.Forms.Label signatureStatusLabel;
		private System.Windows.Forms.CheckBox signatureCheckBox;
		private System.Windows.Forms.ToolStripMenuItem reportItem;
		internal System.Windows.Forms.TextBox OutputBox;
		private System.Windows.Forms.GroupBox exportGroup;
		private System.Windows.Forms.CheckBox exportCheckBox;
		private System.Windows.Forms.GroupBox logGroup;
		private System.Windows.Forms.Label logLabel;
		private System.Windows.Forms.TextBox logTextBox;
		private System.Windows.Forms.TabPage aboutTab;
		private System.Windows.Forms.Panel aboutPanel;
		private System.Windows.Forms.Label aboutLabel;
		internal System.Windows.Forms.ComboBox ModeComboBox;
		private System.Windows.Forms.ToolStripSeparator activationSeparator;
		private System.Windows.Forms.ToolStripMenuItem registerItem;
		private System.Windows.Forms.ToolStripMenuItem unregisterItem;
		private System.Windows.Forms.CheckBox autoRenewCheckBox;
		private System.Windows.Forms.CheckBox emailCheckBox;
		private System.Windows.Forms.ComboBox regionComboBox;
		private System.Windows.Forms.CheckBox strictCheckBox;
		private System.Windows.Forms.NumericUpDown retryUpDown;
		private System.Windows.Forms.CheckBox cacheCheckBox;
		private System.Windows.Forms.TextBox userNameTextBox;
		private System.Windows.Forms.TabPage advancedTab;
		private System.Windows.Forms.Button resetButton;
		private System.Windows.Forms.Button refreshButton;
		private System.Windows.Forms.TreeView featureTree;
		private System.Windows.Forms.Button applyButton;
		private System.Windows.Forms.TextBox companyTextBox;
		private System.Windows.Forms.CheckBox rememberCheckBox;
		private System.Windows.Forms.Label companyLabel;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.Label userLabel;
		private System.Windows.Forms.Label emailLabel;
		private System.Windows.Forms.Label regionLabel;
		private System.Windows.Forms.Label strictLabel;
		private System.Windows.Forms.Label retryLabel;
		private System.Windows.Forms.Label cacheLabel;
		private System.Windows.Forms.Label featureLabel;
		private System.Windows.Forms.TextBox notesTextBox;
		private System.Windows.Forms.CheckBox notesCheckBox;
		private System.Windows.Forms.GroupBox notesGroup;
		private System.Windows.Forms.CheckBox historyCheckBox;
		private System.Windows.Forms.NumericUpDown historyUpDown;
		private System.Windows.Forms.Label historyLabel;
		private System.Windows.Forms.CheckBox backupCheckBox;
		private System.Windows.Forms.ComboBox backupComboBox;
		private System.Windows.Forms.Label backupLabel;
		internal System.Windows.Forms.TextBox InputBox;
		private System.Windows.Forms.Button exitButton;
		private System.Windows.Forms.CheckBox startupCheckBox;
		private System.Windows.Forms.ContextMenuStrip startupContextMenu;
		private System.Windows.Forms.ToolStripMenuItem startupAddItem;
		private System.Windows.Forms.ToolStripMenuItem startupRemoveItem;
		private System.Windows.Forms.ToolStripSeparator startupSeparator;
		private System.Windows.Forms.ToolStripMenuItem startupToggleItem;
		private System.Windows.Forms.Button installButton;
		private System.Windows.Forms.Button uninstallButton;
		private System.Windows.Forms.Button updateButton;
		private System.Windows.Forms.ToolStripMenuItem updateItem;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.Label buildLabel;
		private System.Windows.Forms.Label platformLabel;
		private System.Windows.Forms.Label licenseTypeLabel;
		private System.Windows.Forms.Label serialLabel;
		private System.Windows.Forms.Label keyLabel;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.ToolStripSeparator statusSeparator;
		private System.Windows.Forms.ToolStripMenuItem refreshItem;
		private System.Windows.Forms.ToolStripSeparator refreshSeparator;
		private System.Windows.Forms.GroupBox serverGroup;
		private System.Windows.Forms.GroupBox clientGroup;
		private System.Windows.Forms.ToolStripMenuItem logItem;
		private System.Windows.Forms.ToolStripMenuItem clearLogItem;
		private System.Windows.Forms.CheckBox verboseCheckBox;
		/// <summary>
		/// A new store is made for each form instance when it is constructed.
		/// </summary>
		internal RecentItemStore Settings = new RecentItemStore();
		private LicenseMode licenseMode = LicenseMode.Standard;
		private ValidationLevel validationLevel = ValidationLevel.Normal;
		/// <summary>
		/// Builds the controls through InitializeComponent, then keeps the given serial; no other
		/// state is set here.
		/// </summary>
		internal LicenseGeneratorForm(string initialSerial)
		{
			InitializeComponent ();
			InitialSerial = initialSerial;
		}

		/// <summary>
		/// Static and starting as true, so its value is shared by all forms in the process until
		/// something changes it.
		/// </summary>
		internal static bool IsEvaluation = true;

		/// <summary>
		/// Generates codes from the current form settings, optionally stores them, and reports any
		/// warning; every exception from these steps ends in one error box.
		/// </summary>
		private void OnGenerateClick (object sender, System.EventArgs e)
		{
			try {
				// The form is copied in first, so the count set next and the Generate call work
				// from what the user currently sees rather than from earlier settings.
				CopyFormToLicense (Generator);
				// NumericUpDown.Value is a decimal, and the cast to int drops any fractional part.
				Generator.CodesToGenerate = (int) codesCountUpDown.Value;
				// The codes come back as one string; AddToDatabase later splits it on
				// ErrorMessages.NewLine to get the separate codes.
				string codes = Generator.Generate ();
				ShowGenerationResult ();
				// The worker is non-null only when the user fields ask for database storage, the
				// active plugin is a CryptoLicenseGeneratorDBWorkerPlugin, and its GetDBWorker
				// result is a PrimaryDBWorker. Because of the "as" cast, any other worker type
				// leaves it null and the database step is skipped with no message.
				PrimaryDBWorker worker = Generator.UserFields.AddToDatabase && Generator.ActiveDBWorkerPlugin is LogicNP.CryptoLicensing.CryptoLicenseGeneratorDBWorkerPlugin ? ((LogicNP.CryptoLicensing.CryptoLicenseGeneratorDBWorkerPlugin)Generator.ActiveDBWorkerPlugin).GetDBWorker () as PrimaryDBWorker : null;
				if (worker != null)
					AddToDatabase (worker, codes);
				// This check runs even if storing to the database failed, because AddToDatabase
				// handles its own exceptions and returns normally.
				if (Generator.LastGenerationState.Warning != null) {
					System.Windows.Forms.MessageBox.Show (string.Format (StringLookup.GetString (1), Generator.LastGenerationState.Warning.Message), StringLookup.GetString (211), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
			} catch (System.Exception ex) {
				// The exception message is shown after string 242 with the Hand icon; database
				// errors never reach here because they are caught inside AddToDatabase.
				System.Windows.Forms.MessageBox.Show (StringLookup.GetString (242) + ex.Message, StringLookup.GetString (211), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				// The full exception text, including the stack trace, goes to the clipboard; the
				// empty catch keeps a clipboard failure from escaping the handler.
				try {
					System.Windows.Forms.Clipboard.SetText (ex.ToString ());
				} catch {
				}
			}
		}

		/// <summary>
		/// Adds each generated code, with the company and notes, to the worker's database; a
		/// database without the table is initialized first.
		/// </summary>
		private void AddToDatabase (PrimaryDBWorker worker, string codes)
		{
			// Initialization is checked once before any code is added, so a fresh database gets
			// its table before the first insert.
			try {
				if (!worker.IsDatabaseInitialized ())
					worker.InitializeDatabase ();
				// StringSplitOptions.None keeps empty pieces, so each piece, empty or not, is
				// passed to AddLicense with the same Company and Notes. For example, two codes
				// joined by one separator give two AddLicense calls. If one insert throws, the
				// loop stops and the codes already added stay.
				foreach (string code in codes.Split (new string[] { ErrorMessages.NewLine }, System.StringSplitOptions.None)) worker.AddLicense (code, Generator.UserFields.Company, Generator.UserFields.Notes);
			} catch (System.Exception ex) {
				// The error is shown but not rethrown, so the caller goes on to its warning check
				// as if storing had succeeded.
				System.Windows.Forms.MessageBox.Show (string.Format (ErrorMessages.LicenseDatabaseAddError, ex.Message), ErrorMessages.ProductCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Checks the text in serialTextBox and reports the outcome in resultLabel, then fills the
		/// form from a license whose signature checks out.
		/// </summary>
		private void OnValidateClick (object sender, System.EventArgs e)
		{
			try {
				// Blank input returns early with a message; resultLabel.Visible is not set on this
				// path, unlike the normal path at the end.
				if (Helpers.IsNullOrBlank (serialTextBox.Text)) {
					resultLabel.Text = StringLookup.GetString (329);
					return;
				}
				// DoEvents lets the interim text paint before the validation work below blocks the
				// UI thread.
				resultLabel.Text = StringLookup.GetString (543);
				System.Windows.Forms.Application.DoEvents ();
				// The previous validator is disposed before it is replaced, so repeated clicks do
				// not leave old instances undisposed.
				if (licenseValidator != null) {
					licenseValidator.Dispose ();
				}
				licenseValidator = new LicenseValidator (this);
				// These four settings are copied so the check uses the same key and service
				// configuration that Generator uses when it makes codes.
				licenseValidator.ValidationKey = Generator.GetValidationKey ();
				licenseValidator.LicenseServiceURL = Generator.LicenseServiceURL;
				licenseValidator.LicenseServiceSettingsFilePath = Generator.LicenseServiceSettingsFilePath;
				licenseValidator.ServiceParamEncryptionMode = Generator.ServiceParamEncryptionMode;
				// User data defaults to an empty string; if the plugin throws, the error is
				// swallowed and validation goes on with the empty string.
				string userData = string.Empty;
				try {
					if (Generator.ActiveUserDataPlugin != null) userData = Generator.ActiveUserDataPlugin.GetUserData ();
				} catch {
				}
				// The result is handled in three ways: Failed reports an error, NotASerial retries
				// the text as a license code, and any other value goes straight to the signature
				// check.
				LogicNP.CryptoLicensing.SerialValidationResult result = licenseValidator.GetLicenseFromSerial (serialTextBox.Text, userData);
				// The message is string 570 followed by the SerialCodeInvalid exception's message,
				// or by string 623 when there is no exception or its message is empty.
				if (result == LogicNP.CryptoLicensing.SerialValidationResult.Failed) {
					string message = StringLookup.GetString (570);
					System.Exception statusException = licenseValidator.GetStatusException (LogicNP.CryptoLicensing.LicenseStatus.SerialCodeInvalid);
					if (statusException != null && !string.IsNullOrEmpty (statusException.Message)) {
						message = message + statusException.Message;
					} else {
						message = message + StringLookup.GetString (623);
					}
					resultLabel.Text = message;
				} else {
					// For a serial, initialCode stays empty and isSerial stays true; only the
					// NotASerial branch changes them.
					string initialCode = string.Empty;
					bool isSerial = true;
					if (result == LogicNP.CryptoLicensing.SerialValidationResult.NotASerial) {
						isSerial = false;
						// A NotASerial result means the text is not a serial, so it is fed in
						// directly as a license code. initialCode records the resolved code right after that
						// assignment, and the check below uses it to tell whether validation
						// changed the code.
						licenseValidator.LicenseCode = serialTextBox.Text;
						initialCode = licenseValidator.ResolvedCode;
					}
					if (licenseValidator.ValidateSignature ()) {
						// The status name is shown first and may be replaced later by the full
						// exception list when the status is not Valid.
						resultLabel.Text = licenseValidator.Status.ToString ();
						// The three nested ifs share one else, which pairs with the innermost
						// test. So the resolved code is appended only when the status is Valid and
						// the resolved code differs from initialCode. String 678 is the separator when the
						// input was a license code, and 803 when it was a serial. For a serial,
						// initialCode stays empty, so any non-empty resolved code counts as different.
						if (licenseValidator.Status == LogicNP.CryptoLicensing.LicenseStatus.Valid) if (initialCode != licenseValidator.ResolvedCode) if (!isSerial) {
							serialTextBox.Text = serialTextBox.Text + StringLookup.GetString (678) + licenseValidator.ResolvedCode;
						} else {
							serialTextBox.Text = serialTextBox.Text + StringLookup.GetString (803) + licenseValidator.ResolvedCode;
						}
						// Once the signature checks out, this runs whatever the status is, so a
						// non-Valid license still fills the form.
						PopulateFromLicense (licenseValidator);
						try {
							// The plugin gets the license's user data; any exception it throws is
							// ignored, so the status display below still runs.
							if (Generator.ActiveUserDataPlugin != null) Generator.ActiveUserDataPlugin.SetUserData (licenseValidator.UserData);
						} catch {
						}
						// A non-Valid status replaces the bare status name with every status
						// exception as one string.
						if (licenseValidator.Status != LogicNP.CryptoLicensing.LicenseStatus.Valid) {
							resultLabel.Text = licenseValidator.GetAllStatusExceptionsAsString ();
						}
						// String 898 is appended to whichever text is current, whether the status
						// name or the exception list.
						if (licenseValidator.HasNotice) resultLabel.Text = resultLabel.Text + StringLookup.GetString (898);
					} else {
						// The message starts with string 1120; string 1155 and the exception
						// message are added only when a SignatureInvalid exception exists and its
						// message is not empty.
						string message = StringLookup.GetString (1120);
						System.Exception statusException = licenseValidator.GetStatusException (LogicNP.CryptoLicensing.LicenseStatus.SignatureInvalid);
						if (statusException != null) if (!string.IsNullOrEmpty (statusException.Message)) message = message + StringLookup.GetString (1155) + statusException.Message;
						resultLabel.Text = message;
					}
				}
				// Reached after the Failed, valid-signature and invalid-signature paths alike, so
				// the label is shown in each of those cases.
				resultLabel.Visible = true;
			} catch (System.Exception ex) {
				// Unexpected errors show a message box with the Hand icon; unlike the generate
				// handler, nothing is copied to the clipboard.
				System.Windows.Forms.MessageBox.Show (StringLookup.GetString (1162) + ex.Message, StringLookup.GetString (211), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}
	}
}
