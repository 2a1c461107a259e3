/*
 * Creates the window's controls, menus and context menus, lays them out and attaches their event
 * handlers.
 */
using System;
using System.Windows.Forms;
namespace App
{
	internal partial class LicenseGeneratorForm : Form
	{
		/// <summary>
		/// Layout stays suspended until every control is configured, then resumes once.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseGeneratorForm));
			this.serialTextBox = new System.Windows.Forms.TextBox();
			this.expiryPicker = new System.Windows.Forms.DateTimePicker();
			this.mainMenu = new System.Windows.Forms.MenuStrip();
			this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.statusSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.viewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.refreshItem = new System.Windows.Forms.ToolStripMenuItem();
			this.refreshSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.printSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.exportAsItem = new System.Windows.Forms.ToolStripMenuItem();
			this.printSetupItem = new System.Windows.Forms.ToolStripMenuItem();
			this.importFromItem = new System.Windows.Forms.ToolStripMenuItem();
			this.reportsItem = new System.Windows.Forms.ToolStripMenuItem();
			this.reportSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.printPreviewItem = new System.Windows.Forms.ToolStripMenuItem();
			this.aboutItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mailItem = new System.Windows.Forms.ToolStripMenuItem();
			this.closeItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.importItem = new System.Windows.Forms.ToolStripMenuItem();
			this.printItem = new System.Windows.Forms.ToolStripMenuItem();
			this.updateItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.iconItem = new System.Windows.Forms.ToolStripMenuItem();
			this.testAllItem = new System.Windows.Forms.ToolStripMenuItem();
			this.printDirectItem = new System.Windows.Forms.ToolStripMenuItem();
			this.reportItem = new System.Windows.Forms.ToolStripMenuItem();
			this.testItem = new System.Windows.Forms.ToolStripMenuItem();
			this.autoSaveCheckBox = new System.Windows.Forms.CheckBox();
			this.showHintsCheckBox = new System.Windows.Forms.CheckBox();
			this.OutputBox = new System.Windows.Forms.TextBox();
			this.optionsPanel = new System.Windows.Forms.Panel();
			this.formatComboBox = new System.Windows.Forms.ComboBox();
			this.detailsPanel = new System.Windows.Forms.Panel();
			this.codeTypeComboBox = new System.Windows.Forms.ComboBox();
			this.codesCountUpDown = new System.Windows.Forms.NumericUpDown();
			this.useDashesCheckBox = new System.Windows.Forms.CheckBox();
			this.groupLengthUpDown = new System.Windows.Forms.NumericUpDown();
			this.groupSeparatorCheckBox = new System.Windows.Forms.CheckBox();
			this.minLengthUpDown = new System.Windows.Forms.NumericUpDown();
			this.maxLengthUpDown = new System.Windows.Forms.NumericUpDown();
			this.uppercaseCheckBox = new System.Windows.Forms.CheckBox();
			this.prefixLengthUpDown = new System.Windows.Forms.NumericUpDown();
			this.includeDigitsCheckBox = new System.Windows.Forms.CheckBox();
			this.includeLettersCheckBox = new System.Windows.Forms.CheckBox();
			this.productsList = new System.Windows.Forms.CheckedListBox();
			this.productComboBox = new System.Windows.Forms.ComboBox();
			this.listContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.copyItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mailSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.pasteItem = new System.Windows.Forms.ToolStripMenuItem();
			this.selectAllItem = new System.Windows.Forms.ToolStripMenuItem();
			this.clearItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sendItem = new System.Windows.Forms.ToolStripMenuItem();
			this.resultContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.exitItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copyResultItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveResultItem = new System.Windows.Forms.ToolStripMenuItem();
			this.activationSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.registerItem = new System.Windows.Forms.ToolStripMenuItem();
			this.unregisterItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mainTabs = new System.Windows.Forms.TabControl();
			this.generateTab = new System.Windows.Forms.TabPage();
			this.clientGroup = new System.Windows.Forms.GroupBox();
			this.emailCheckBox = new System.Windows.Forms.CheckBox();
			this.reportCheckBox = new System.Windows.Forms.CheckBox();
			this.serverGroup = new System.Windows.Forms.GroupBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.notesGroup = new System.Windows.Forms.GroupBox();
			this.maxUsersUpDown = new System.Windows.Forms.NumericUpDown();
			this.maxUsersCheckBox = new System.Windows.Forms.CheckBox();
			this.exportGroup = new System.Windows.Forms.GroupBox();
			this.verboseCheckBox = new System.Windows.Forms.CheckBox();
			this.backupCheckBox = new System.Windows.Forms.CheckBox();
			this.autoRenewCheckBox = new System.Windows.Forms.CheckBox();
			this.exportCheckBox = new System.Windows.Forms.CheckBox();
			this.trialGroup = new System.Windows.Forms.GroupBox();
			this.serialEntryBox = new System.Windows.Forms.TextBox();
			this.serialCheckBox = new System.Windows.Forms.CheckBox();
			this.serialGroup = new System.Windows.Forms.GroupBox();
			this.validateButton = new System.Windows.Forms.Button();
			this.pricingGroup = new System.Windows.Forms.GroupBox();
			this.InputBox = new System.Windows.Forms.TextBox();
			this.exitButton = new System.Windows.Forms.Button();
			this.startupCheckBox = new System.Windows.Forms.CheckBox();
			this.historyLabel = new System.Windows.Forms.Label();
			this.historyUpDown = new System.Windows.Forms.NumericUpDown();
			this.historyCheckBox = new System.Windows.Forms.CheckBox();
			this.retryUpDown = new System.Windows.Forms.NumericUpDown();
			this.regionComboBox = new System.Windows.Forms.ComboBox();
			this.strictCheckBox = new System.Windows.Forms.CheckBox();
			this.regionGroup = new System.Windows.Forms.GroupBox();
			this.offlineDaysUpDown = new System.Windows.Forms.NumericUpDown();
			this.trialDaysUpDown = new System.Windows.Forms.NumericUpDown();
			this.expiryDaysUpDown = new System.Windows.Forms.NumericUpDown();
			this.signatureCheckBox = new System.Windows.Forms.CheckBox();
			this.offlineCheckBox = new System.Windows.Forms.CheckBox();
			this.trialCheckBox = new System.Windows.Forms.CheckBox();
			this.expiryCheckBox = new System.Windows.Forms.CheckBox();
			this.productGroup = new System.Windows.Forms.GroupBox();
			this.testButton = new System.Windows.Forms.Button();
			this.optionsTab = new System.Windows.Forms.TabPage();
			this.notesCheckBox = new System.Windows.Forms.CheckBox();
			this.logGroup = new System.Windows.Forms.GroupBox();
			this.logLabel = new System.Windows.Forms.Label();
			this.logTextBox = new System.Windows.Forms.TextBox();
			this.hardwareGroup = new System.Windows.Forms.GroupBox();
			this.signatureStatusLabel = new System.Windows.Forms.Label();
			this.signButton = new System.Windows.Forms.Button();
			this.addressTextBox = new System.Windows.Forms.TextBox();
			this.phoneTextBox = new System.Windows.Forms.TextBox();
			this.emailTextBox = new System.Windows.Forms.TextBox();
			this.hardwareTextBox = new System.Windows.Forms.TextBox();
			this.ownerTextBox = new System.Windows.Forms.TextBox();
			this.productIdTextBox = new System.Windows.Forms.TextBox();
			this.lockCheckBox = new System.Windows.Forms.CheckBox();
			this.netCheckBox = new System.Windows.Forms.CheckBox();
			this.debugCheckBox = new System.Windows.Forms.CheckBox();
			this.logCheckBox = new System.Windows.Forms.CheckBox();
			this.silentCheckBox = new System.Windows.Forms.CheckBox();
			this.proxyCheckBox = new System.Windows.Forms.CheckBox();
			this.fallbackCheckBox = new System.Windows.Forms.CheckBox();
			this.ownerGroup = new System.Windows.Forms.GroupBox();
			this.userNameTextBox = new System.Windows.Forms.TextBox();
			this.ownerCheckBox = new System.Windows.Forms.CheckBox();
			this.mailCheckBox = new System.Windows.Forms.CheckBox();
			this.cacheCheckBox = new System.Windows.Forms.CheckBox();
			this.printCheckBox = new System.Windows.Forms.CheckBox();
			this.validateTab = new System.Windows.Forms.TabPage();
			this.licenseTypeLabel = new System.Windows.Forms.Label();
			this.versionLabel = new System.Windows.Forms.Label();
			this.trialLabel = new System.Windows.Forms.Label();
			this.settingsTab = new System.Windows.Forms.TabPage();
			this.platformLabel = new System.Windows.Forms.Label();
			this.expiryLabel = new System.Windows.Forms.Label();
			this.aboutTab = new System.Windows.Forms.TabPage();
			this.buildLabel = new System.Windows.Forms.Label();
			this.aboutPanel = new System.Windows.Forms.Panel();
			this.aboutLabel = new System.Windows.Forms.Label();
			this.ModeComboBox = new System.Windows.Forms.ComboBox();
			this.advancedTab = new System.Windows.Forms.TabPage();
			this.backupLabel = new System.Windows.Forms.Label();
			this.backupComboBox = new System.Windows.Forms.ComboBox();
			this.retryLabel = new System.Windows.Forms.Label();
			this.emailLabel = new System.Windows.Forms.Label();
			this.regionLabel = new System.Windows.Forms.Label();
			this.strictLabel = new System.Windows.Forms.Label();
			this.cacheLabel = new System.Windows.Forms.Label();
			this.userLabel = new System.Windows.Forms.Label();
			this.featureLabel = new System.Windows.Forms.Label();
			this.companyLabel = new System.Windows.Forms.Label();
			this.rememberCheckBox = new System.Windows.Forms.CheckBox();
			this.applyButton = new System.Windows.Forms.Button();
			this.notesTextBox = new System.Windows.Forms.TextBox();
			this.companyTextBox = new System.Windows.Forms.TextBox();
			this.featureTree = new System.Windows.Forms.TreeView();
			this.iconList = new System.Windows.Forms.ImageList(this.components);
			this.refreshButton = new System.Windows.Forms.Button();
			this.browseButton = new System.Windows.Forms.Button();
			this.resetButton = new System.Windows.Forms.Button();
			this.copyButton = new System.Windows.Forms.Button();
			this.closeContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.closeOneItem = new System.Windows.Forms.ToolStripMenuItem();
			this.closeAllItem = new System.Windows.Forms.ToolStripMenuItem();
			this.logItem = new System.Windows.Forms.ToolStripMenuItem();
			this.detailsSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.detailsItem = new System.Windows.Forms.ToolStripMenuItem();
			this.keyContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.keyCopyItem = new System.Windows.Forms.ToolStripMenuItem();
			this.keyPasteItem = new System.Windows.Forms.ToolStripMenuItem();
			this.keyClearItem = new System.Windows.Forms.ToolStripMenuItem();
			this.keyFormatItem = new System.Windows.Forms.ToolStripMenuItem();
			this.keyUpperItem = new System.Windows.Forms.ToolStripMenuItem();
			this.keyLowerItem = new System.Windows.Forms.ToolStripMenuItem();
			this.resultLabel = new System.Windows.Forms.Label();
			this.activationContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.activateItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deactivateItem = new System.Windows.Forms.ToolStripMenuItem();
			this.offlineItem = new System.Windows.Forms.ToolStripMenuItem();
			this.statusItem = new System.Windows.Forms.ToolStripMenuItem();
			this.signatureLabel = new System.Windows.Forms.Label();
			this.generateButton = new System.Windows.Forms.Button();
			this.activateButton = new System.Windows.Forms.Button();
			this.testLabel = new System.Windows.Forms.Label();
			this.hintTips = new System.Windows.Forms.ToolTip(this.components);
			this.nextButton = new System.Windows.Forms.Button();
			this.backButton = new System.Windows.Forms.Button();
			this.closeButton = new System.Windows.Forms.Button();
			this.startupContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.startupAddItem = new System.Windows.Forms.ToolStripMenuItem();
			this.startupRemoveItem = new System.Windows.Forms.ToolStripMenuItem();
			this.clearLogItem = new System.Windows.Forms.ToolStripMenuItem();
			this.startupSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.startupToggleItem = new System.Windows.Forms.ToolStripMenuItem();
			this.installButton = new System.Windows.Forms.Button();
			this.uninstallButton = new System.Windows.Forms.Button();
			this.updateButton = new System.Windows.Forms.Button();
			this.serialLabel = new System.Windows.Forms.Label();
			this.keyLabel = new System.Windows.Forms.Label();
			this.statusLabel = new System.Windows.Forms.Label();
			this.mainMenu.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.codesCountUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupLengthUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.minLengthUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.maxLengthUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.prefixLengthUpDown)).BeginInit();
			this.listContextMenu.SuspendLayout();
			this.resultContextMenu.SuspendLayout();
			this.mainTabs.SuspendLayout();
			this.generateTab.SuspendLayout();
			this.clientGroup.SuspendLayout();
			this.serverGroup.SuspendLayout();
			this.notesGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.maxUsersUpDown)).BeginInit();
			this.exportGroup.SuspendLayout();
			this.trialGroup.SuspendLayout();
			this.serialGroup.SuspendLayout();
			this.pricingGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.historyUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.retryUpDown)).BeginInit();
			this.regionGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.offlineDaysUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trialDaysUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.expiryDaysUpDown)).BeginInit();
			this.productGroup.SuspendLayout();
			this.optionsTab.SuspendLayout();
			this.logGroup.SuspendLayout();
			this.hardwareGroup.SuspendLayout();
			this.ownerGroup.SuspendLayout();
			this.validateTab.SuspendLayout();
			this.settingsTab.SuspendLayout();
			this.aboutTab.SuspendLayout();
			this.advancedTab.SuspendLayout();
			this.closeContextMenu.SuspendLayout();
			this.keyContextMenu.SuspendLayout();
			this.activationContextMenu.SuspendLayout();
			this.startupContextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// serialTextBox
			// 
			this.serialTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.serialTextBox.Location = new System.Drawing.Point(12, 537);
			this.serialTextBox.Multiline = true;
			this.serialTextBox.Name = "o47527o47527o47527";
			this.serialTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.serialTextBox.Size = new System.Drawing.Size(886, 83);
			this.serialTextBox.TabIndex = 14;
			this.serialTextBox.TextChanged += new System.EventHandler(this.OnSerialTextChanged);
			this.serialTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnSerialKeyDown);
			// 
			// expiryPicker
			// 
			this.expiryPicker.CustomFormat = "o47562";
			this.expiryPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.expiryPicker.Location = new System.Drawing.Point(20, 46);
			this.expiryPicker.Name = "o47589";
			this.expiryPicker.Size = new System.Drawing.Size(140, 20);
			this.expiryPicker.TabIndex = 1;
			// 
			// mainMenu
			// 
			this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.printSetupItem,
            this.exportItem,
            this.reportItem,
            this.testItem});
			this.mainMenu.Location = new System.Drawing.Point(0, 0);
			this.mainMenu.Name = "o47610";
			this.mainMenu.Size = new System.Drawing.Size(909, 24);
			this.mainMenu.TabIndex = 0;
			this.mainMenu.Text = "o47610";
			// 
			// fileMenuItem
			// 
			this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editMenuItem,
            this.statusSeparator,
            this.viewMenuItem,
            this.refreshItem,
            this.refreshSeparator,
            this.helpMenuItem,
            this.toolsMenuItem,
            this.printSeparator,
            this.exportAsItem});
			this.fileMenuItem.Name = "o47631";
			this.fileMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileMenuItem.Text = "o47674";
			this.fileMenuItem.DropDownOpening += new System.EventHandler(this.UpdateLicenseSettingsState);
			// 
			// editMenuItem
			// 
			this.editMenuItem.Image = ((System.Drawing.Image)(IconResources.NewDocumentHS));
			this.editMenuItem.Name = "o47683";
			this.editMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
			this.editMenuItem.Size = new System.Drawing.Size(308, 22);
			this.editMenuItem.Text = "o47738";
			this.editMenuItem.Click += new System.EventHandler(this.OnEditMenuItemClick);
			// 
			// statusSeparator
			// 
			this.statusSeparator.Name = "o47783";
			this.statusSeparator.Size = new System.Drawing.Size(305, 6);
			// 
			// viewMenuItem
			// 
			this.viewMenuItem.Image = ((System.Drawing.Image)(IconResources.openHS));
			this.viewMenuItem.Name = "o47824";
			this.viewMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
			this.viewMenuItem.Size = new System.Drawing.Size(308, 22);
			this.viewMenuItem.Text = "o47881";
			this.viewMenuItem.Click += new System.EventHandler(this.OnViewMenuItemClick);
			// 
			// refreshItem
			// 
			this.refreshItem.Image = ((System.Drawing.Image)(IconResources.openHS));
			this.refreshItem.Name = "o47928";
			this.refreshItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.O) 
            | System.Windows.Forms.Keys.Control)));
			this.refreshItem.Size = new System.Drawing.Size(308, 22);
			this.refreshItem.Text = "o47971";
			this.refreshItem.Click += new System.EventHandler(this.OnRefreshItemClick);
			// 
			// refreshSeparator
			// 
			this.refreshSeparator.Name = "o48032";
			this.refreshSeparator.Size = new System.Drawing.Size(305, 6);
			// 
			// helpMenuItem
			// 
			this.helpMenuItem.Image = ((System.Drawing.Image)(IconResources.saveHS));
			this.helpMenuItem.Name = "o48071";
			this.helpMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
			this.helpMenuItem.Size = new System.Drawing.Size(308, 22);
			this.helpMenuItem.Text = "o48128";
			this.helpMenuItem.Click += new System.EventHandler(this.OnHelpMenuItemClick);
			// 
			// toolsMenuItem
			// 
			this.toolsMenuItem.Name = "o48169";
			this.toolsMenuItem.Size = new System.Drawing.Size(308, 22);
			this.toolsMenuItem.Text = "o48230";
			this.toolsMenuItem.Click += new System.EventHandler(this.ExportLicenseFile);
			// 
			// printSeparator
			// 
			this.printSeparator.Name = "o48283";
			this.printSeparator.Size = new System.Drawing.Size(305, 6);
			// 
			// exportAsItem
			// 
			this.exportAsItem.Name = "o48322";
			this.exportAsItem.Size = new System.Drawing.Size(308, 22);
			this.exportAsItem.Text = "o48365";
			this.exportAsItem.Click += new System.EventHandler(this.OnExportAsItemClick);
			// 
			// printSetupItem
			// 
			this.printSetupItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importFromItem,
            this.reportsItem,
            this.reportSeparator,
            this.printPreviewItem,
            this.aboutItem});
			this.printSetupItem.Name = "o48374";
			this.printSetupItem.Size = new System.Drawing.Size(56, 20);
			this.printSetupItem.Text = "o48411";
			this.printSetupItem.DropDownOpening += new System.EventHandler(this.OnPrintSetupDropDownOpening);
			// 
			// importFromItem
			// 
			this.importFromItem.Image = ((System.Drawing.Image)(IconResources.server));
			this.importFromItem.Name = "o48426";
			this.importFromItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.L)));
			this.importFromItem.Size = new System.Drawing.Size(452, 22);
			this.importFromItem.Text = "o48501";
			this.importFromItem.Click += new System.EventHandler(this.OnImportFromItemClick);
			// 
			// reportsItem
			// 
			this.reportsItem.Image = ((System.Drawing.Image)(IconResources.page_white_code_red));
			this.reportsItem.Name = "o48628";
			this.reportsItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.K)));
			this.reportsItem.Size = new System.Drawing.Size(452, 22);
			this.reportsItem.Text = "o48713";
			this.reportsItem.Click += new System.EventHandler(this.OnReportsItemClick);
			// 
			// reportSeparator
			// 
			this.reportSeparator.Name = "o48774";
			this.reportSeparator.Size = new System.Drawing.Size(449, 6);
			// 
			// printPreviewItem
			// 
			this.printPreviewItem.Image = ((System.Drawing.Image)(IconResources.PropertiesHS));
			this.printPreviewItem.Name = "o48813";
			this.printPreviewItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
			this.printPreviewItem.Size = new System.Drawing.Size(452, 22);
			this.printPreviewItem.Text = "o48868";
			this.printPreviewItem.Click += new System.EventHandler(this.OnPrintPreviewItemClick);
			// 
			// aboutItem
			// 
			this.aboutItem.Name = "o48895";
			this.aboutItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.A) 
            | System.Windows.Forms.Keys.Control)));
			this.aboutItem.Size = new System.Drawing.Size(452, 22);
			this.aboutItem.Text = "o48974";
			this.aboutItem.Visible = false;
			this.aboutItem.Click += new System.EventHandler(this.OnAboutItemClick);
			// 
			// exportItem
			// 
			this.exportItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mailItem,
            this.closeItem,
            this.helpSeparator,
            this.importItem,
            this.printItem,
            this.updateItem,
            this.exportSeparator,
            this.iconItem,
            this.testAllItem,
            this.printDirectItem});
			this.exportItem.Name = "o49025";
			this.exportItem.Size = new System.Drawing.Size(44, 20);
			this.exportItem.Text = "o49068";
			this.exportItem.DropDownOpening += new System.EventHandler(this.OnExportDropDownOpening);
			// 
			// mailItem
			// 
			this.mailItem.Image = ((System.Drawing.Image)(IconResources.help));
			this.mailItem.Name = "o49077";
			this.mailItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
			this.mailItem.Size = new System.Drawing.Size(193, 22);
			this.mailItem.Text = "o49114";
			this.mailItem.Click += new System.EventHandler(this.OnMailItemClick);
			// 
			// closeItem
			// 
			this.closeItem.Checked = true;
			this.closeItem.CheckOnClick = true;
			this.closeItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.closeItem.Name = "o49129";
			this.closeItem.Size = new System.Drawing.Size(193, 22);
			this.closeItem.Text = "o49166";
			this.closeItem.Click += new System.EventHandler(this.OnCloseItemClick);
			// 
			// helpSeparator
			// 
			this.helpSeparator.Name = "o49193";
			this.helpSeparator.Size = new System.Drawing.Size(190, 6);
			// 
			// importItem
			// 
			this.importItem.Image = ((System.Drawing.Image)(IconResources.cart));
			this.importItem.Name = "o49232";
			this.importItem.Size = new System.Drawing.Size(193, 22);
			this.importItem.Text = "o49283";
			this.importItem.Click += new System.EventHandler(this.OnImportItemClick);
			// 
			// printItem
			// 
			this.printItem.Image = ((System.Drawing.Image)(IconResources.key));
			this.printItem.Name = "o49306";
			this.printItem.Size = new System.Drawing.Size(193, 22);
			this.printItem.Text = "o49365";
			this.printItem.Click += new System.EventHandler(this.OnPrintItemClick);
			// 
			// updateItem
			// 
			this.updateItem.Image = ((System.Drawing.Image)(IconResources.key));
			this.updateItem.Name = "o49398";
			this.updateItem.Size = new System.Drawing.Size(193, 22);
			this.updateItem.Text = "o49443";
			this.updateItem.Click += new System.EventHandler(this.OnUpdateItemClick);
			// 
			// exportSeparator
			// 
			this.exportSeparator.Name = "o49490";
			this.exportSeparator.Size = new System.Drawing.Size(190, 6);
			// 
			// iconItem
			// 
			this.iconItem.Image = ((System.Drawing.Image)(IconResources.HomeHS));
			this.iconItem.Name = "o49529";
			this.iconItem.Size = new System.Drawing.Size(193, 22);
			this.iconItem.Text = "o49566";
			this.iconItem.Click += new System.EventHandler(this.OnIconItemClick);
			// 
			// testAllItem
			// 
			this.testAllItem.Image = ((System.Drawing.Image)(IconResources.help));
			this.testAllItem.Name = "o49589";
			this.testAllItem.Size = new System.Drawing.Size(193, 22);
			this.testAllItem.Text = "o49626";
			this.testAllItem.Click += new System.EventHandler(this.OnTestAllItemClick);
			// 
			// printDirectItem
			// 
			this.printDirectItem.Image = ((System.Drawing.Image)(IconResources.information));
			this.printDirectItem.Name = "o49667";
			this.printDirectItem.Size = new System.Drawing.Size(193, 22);
			this.printDirectItem.Text = "o49712";
			this.printDirectItem.Click += new System.EventHandler(this.OnPrintDirectItemClick);
			// 
			// reportItem
			// 
			this.reportItem.Image = ((System.Drawing.Image)(IconResources.film));
			this.reportItem.Name = "o49729";
			this.reportItem.Size = new System.Drawing.Size(152, 20);
			this.reportItem.Text = "o49766";
			this.reportItem.Click += new System.EventHandler(this.OnReportItemClick);
			// 
			// testItem
			// 
			this.testItem.Image = ((System.Drawing.Image)(IconResources.cart));
			this.testItem.Name = "o49811";
			this.testItem.Size = new System.Drawing.Size(92, 20);
			this.testItem.Text = "o49283";
			this.testItem.Click += new System.EventHandler(this.OnImportItemClick);
			// 
			// autoSaveCheckBox
			// 
			this.autoSaveCheckBox.AutoSize = true;
			this.autoSaveCheckBox.Location = new System.Drawing.Point(15, 23);
			this.autoSaveCheckBox.Name = "o49864";
			this.autoSaveCheckBox.Size = new System.Drawing.Size(86, 17);
			this.autoSaveCheckBox.TabIndex = 0;
			this.autoSaveCheckBox.Text = "o45582";
			this.autoSaveCheckBox.UseVisualStyleBackColor = true;
			this.autoSaveCheckBox.CheckedChanged += new System.EventHandler(this.OnExpiryEnabledChanged);
			// 
			// showHintsCheckBox
			// 
			this.showHintsCheckBox.AutoSize = true;
			this.showHintsCheckBox.Location = new System.Drawing.Point(12, 25);
			this.showHintsCheckBox.Name = "o49885";
			this.showHintsCheckBox.Size = new System.Drawing.Size(110, 17);
			this.showHintsCheckBox.TabIndex = 0;
			this.showHintsCheckBox.Text = "o49918";
			this.showHintsCheckBox.UseVisualStyleBackColor = true;
			this.showHintsCheckBox.CheckedChanged += new System.EventHandler(this.OnFloatingCheckedChanged);
			// 
			// OutputBox
			// 
			this.OutputBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.OutputBox.Location = new System.Drawing.Point(128, 23);
			this.OutputBox.Name = "o49949";
			this.OutputBox.Size = new System.Drawing.Size(258, 20);
			this.OutputBox.TabIndex = 1;
			// 
			// optionsPanel
			// 
			this.optionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.optionsPanel.Location = new System.Drawing.Point(6, 104);
			this.optionsPanel.Name = "o49978";
			this.optionsPanel.Size = new System.Drawing.Size(859, 269);
			this.optionsPanel.TabIndex = 4;
			// 
			// formatComboBox
			// 
			this.formatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.formatComboBox.FormattingEnabled = true;
			this.formatComboBox.Location = new System.Drawing.Point(16, 44);
			this.formatComboBox.Name = "o50009";
			this.formatComboBox.Size = new System.Drawing.Size(176, 21);
			this.formatComboBox.TabIndex = 1;
			this.formatComboBox.SelectedIndexChanged += new System.EventHandler(this.OnUserDataPluginSelected);
			// 
			// detailsPanel
			// 
			this.detailsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.detailsPanel.Location = new System.Drawing.Point(7, 78);
			this.detailsPanel.Name = "o50036";
			this.detailsPanel.Size = new System.Drawing.Size(860, 298);
			this.detailsPanel.TabIndex = 3;
			// 
			// codeTypeComboBox
			// 
			this.codeTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.codeTypeComboBox.FormattingEnabled = true;
			this.codeTypeComboBox.Location = new System.Drawing.Point(16, 51);
			this.codeTypeComboBox.Name = "o50087";
			this.codeTypeComboBox.Size = new System.Drawing.Size(208, 21);
			this.codeTypeComboBox.TabIndex = 1;
			this.codeTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.OnSettingsPluginSelected);
			// 
			// codesCountUpDown
			// 
			this.codesCountUpDown.Location = new System.Drawing.Point(186, 509);
			this.codesCountUpDown.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
			this.codesCountUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.codesCountUpDown.Name = "o50132";
			this.codesCountUpDown.Size = new System.Drawing.Size(53, 20);
			this.codesCountUpDown.TabIndex = 8;
			this.codesCountUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// useDashesCheckBox
			// 
			this.useDashesCheckBox.AutoSize = true;
			this.useDashesCheckBox.Location = new System.Drawing.Point(12, 22);
			this.useDashesCheckBox.Name = "o50167";
			this.useDashesCheckBox.Size = new System.Drawing.Size(112, 17);
			this.useDashesCheckBox.TabIndex = 0;
			this.useDashesCheckBox.Text = "o50210";
			this.useDashesCheckBox.UseVisualStyleBackColor = true;
			this.useDashesCheckBox.CheckedChanged += new System.EventHandler(this.UpdateActivationLimitState);
			// 
			// groupLengthUpDown
			// 
			this.groupLengthUpDown.Location = new System.Drawing.Point(136, 21);
			this.groupLengthUpDown.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
			this.groupLengthUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.groupLengthUpDown.Name = "o50245";
			this.groupLengthUpDown.Size = new System.Drawing.Size(47, 20);
			this.groupLengthUpDown.TabIndex = 1;
			this.groupLengthUpDown.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			// 
			// groupSeparatorCheckBox
			// 
			this.groupSeparatorCheckBox.AutoSize = true;
			this.groupSeparatorCheckBox.Location = new System.Drawing.Point(15, 23);
			this.groupSeparatorCheckBox.Name = "o50280";
			this.groupSeparatorCheckBox.Size = new System.Drawing.Size(124, 17);
			this.groupSeparatorCheckBox.TabIndex = 0;
			this.groupSeparatorCheckBox.Text = "o50305";
			this.groupSeparatorCheckBox.UseVisualStyleBackColor = true;
			this.groupSeparatorCheckBox.CheckedChanged += new System.EventHandler(this.UpdateUsageDaysState);
			// 
			// minLengthUpDown
			// 
			this.minLengthUpDown.Location = new System.Drawing.Point(183, 22);
			this.minLengthUpDown.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
			this.minLengthUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.minLengthUpDown.Name = "o50344";
			this.minLengthUpDown.Size = new System.Drawing.Size(45, 20);
			this.minLengthUpDown.TabIndex = 1;
			this.minLengthUpDown.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			// 
			// maxLengthUpDown
			// 
			this.maxLengthUpDown.Location = new System.Drawing.Point(183, 45);
			this.maxLengthUpDown.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
			this.maxLengthUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.maxLengthUpDown.Name = "o50359";
			this.maxLengthUpDown.Size = new System.Drawing.Size(45, 20);
			this.maxLengthUpDown.TabIndex = 4;
			this.maxLengthUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			// 
			// uppercaseCheckBox
			// 
			this.uppercaseCheckBox.AutoSize = true;
			this.uppercaseCheckBox.Location = new System.Drawing.Point(15, 46);
			this.uppercaseCheckBox.Name = "o50384";
			this.uppercaseCheckBox.Size = new System.Drawing.Size(161, 17);
			this.uppercaseCheckBox.TabIndex = 3;
			this.uppercaseCheckBox.Text = "o50417";
			this.uppercaseCheckBox.UseVisualStyleBackColor = true;
			this.uppercaseCheckBox.CheckedChanged += new System.EventHandler(this.UpdateUniqueUsageState);
			// 
			// prefixLengthUpDown
			// 
			this.prefixLengthUpDown.Location = new System.Drawing.Point(374, 45);
			this.prefixLengthUpDown.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
			this.prefixLengthUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.prefixLengthUpDown.Name = "o50470";
			this.prefixLengthUpDown.Size = new System.Drawing.Size(45, 20);
			this.prefixLengthUpDown.TabIndex = 6;
			this.prefixLengthUpDown.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			// 
			// includeDigitsCheckBox
			// 
			this.includeDigitsCheckBox.AutoSize = true;
			this.includeDigitsCheckBox.Location = new System.Drawing.Point(244, 46);
			this.includeDigitsCheckBox.Name = "o50497";
			this.includeDigitsCheckBox.Size = new System.Drawing.Size(118, 17);
			this.includeDigitsCheckBox.TabIndex = 5;
			this.includeDigitsCheckBox.Text = "o50534";
			this.includeDigitsCheckBox.UseVisualStyleBackColor = true;
			this.includeDigitsCheckBox.CheckedChanged += new System.EventHandler(this.UpdateExecutionsState);
			// 
			// includeLettersCheckBox
			// 
			this.includeLettersCheckBox.AutoSize = true;
			this.includeLettersCheckBox.Location = new System.Drawing.Point(28, 45);
			this.includeLettersCheckBox.Name = "o50573";
			this.includeLettersCheckBox.Size = new System.Drawing.Size(63, 17);
			this.includeLettersCheckBox.TabIndex = 2;
			this.includeLettersCheckBox.Text = "o50596";
			this.includeLettersCheckBox.UseVisualStyleBackColor = true;
			this.includeLettersCheckBox.CheckedChanged += new System.EventHandler(this.OnIncludeLettersCheckedChanged);
			this.includeLettersCheckBox.EnabledChanged += new System.EventHandler(this.OnIncludeLettersEnabledChanged);
			// 
			// productsList
			// 
			this.productsList.CheckOnClick = true;
			this.productsList.FormattingEnabled = true;
			this.productsList.HorizontalScrollbar = true;
			this.productsList.Location = new System.Drawing.Point(6, 51);
			this.productsList.Name = "o50613";
			this.productsList.Size = new System.Drawing.Size(182, 304);
			this.productsList.TabIndex = 1;
			this.productsList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FeatureListMouseUp);
			this.productsList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FeatureListMouseMove);
			// 
			// productComboBox
			// 
			this.productComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.productComboBox.FormattingEnabled = true;
			this.productComboBox.Location = new System.Drawing.Point(131, 35);
			this.productComboBox.Name = "o50642";
			this.productComboBox.Size = new System.Drawing.Size(231, 21);
			this.productComboBox.TabIndex = 2;
			this.productComboBox.SelectedIndexChanged += new System.EventHandler(this.RemoveSelectedProfile);
			// 
			// listContextMenu
			// 
			this.listContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyItem,
            this.mailSeparator,
            this.pasteItem,
            this.selectAllItem,
            this.clearItem,
            this.deleteItem,
            this.sendItem});
			this.listContextMenu.Name = "o50665";
			this.listContextMenu.Size = new System.Drawing.Size(319, 142);
			this.listContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.UpdateProfileButtons);
			// 
			// copyItem
			// 
			this.copyItem.Image = ((System.Drawing.Image)(IconResources.NewDocumentHS));
			this.copyItem.Name = "o50696";
			this.copyItem.Size = new System.Drawing.Size(318, 22);
			this.copyItem.Text = "o50737";
			this.copyItem.Click += new System.EventHandler(this.CreateProfile);
			// 
			// mailSeparator
			// 
			this.mailSeparator.Name = "o50780";
			this.mailSeparator.Size = new System.Drawing.Size(315, 6);
			// 
			// pasteItem
			// 
			this.pasteItem.Image = ((System.Drawing.Image)(IconResources.saveHS));
			this.pasteItem.Name = "o50819";
			this.pasteItem.Size = new System.Drawing.Size(318, 22);
			this.pasteItem.Text = "o50892";
			this.pasteItem.Click += new System.EventHandler(this.OnProfileTabEnter);
			// 
			// selectAllItem
			// 
			this.selectAllItem.Name = "o50987";
			this.selectAllItem.Size = new System.Drawing.Size(318, 22);
			this.selectAllItem.Text = "o51064";
			this.selectAllItem.Click += new System.EventHandler(this.RefreshFromSettings);
			// 
			// clearItem
			// 
			this.clearItem.Image = ((System.Drawing.Image)(IconResources.DeleteHS));
			this.clearItem.Name = "o51159";
			this.clearItem.Size = new System.Drawing.Size(318, 22);
			this.clearItem.Text = "o51234";
			this.clearItem.Click += new System.EventHandler(this.DeleteSelectedProfile);
			// 
			// deleteItem
			// 
			this.deleteItem.Image = ((System.Drawing.Image)(IconResources.RenameFolderHS));
			this.deleteItem.Name = "o51283";
			this.deleteItem.Size = new System.Drawing.Size(318, 22);
			this.deleteItem.Text = "o51358";
			this.deleteItem.Click += new System.EventHandler(this.RenameSelectedProfile);
			// 
			// sendItem
			// 
			this.sendItem.Image = ((System.Drawing.Image)(IconResources.PropertiesHS));
			this.sendItem.Name = "o51407";
			this.sendItem.Size = new System.Drawing.Size(318, 22);
			this.sendItem.Text = "o51494";
			this.sendItem.Click += new System.EventHandler(this.OnSendItemClick);
			// 
			// resultContextMenu
			// 
			this.resultContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitItem,
            this.copyResultItem,
            this.saveResultItem,
            this.activationSeparator,
            this.registerItem,
            this.unregisterItem});
			this.resultContextMenu.Name = "o51547";
			this.resultContextMenu.Size = new System.Drawing.Size(174, 142);
			this.resultContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.UpdateFeatureMenuState);
			// 
			// exitItem
			// 
			this.exitItem.Image = ((System.Drawing.Image)(IconResources.NewDocumentHS));
			this.exitItem.Name = "o51578";
			this.exitItem.Size = new System.Drawing.Size(173, 22);
			this.exitItem.Text = "o51615";
			this.exitItem.Visible = false;
			this.exitItem.Click += new System.EventHandler(this.OnExitItemClick);
			// 
			// copyResultItem
			// 
			this.copyResultItem.Image = ((System.Drawing.Image)(IconResources.RenameFolderHS));
			this.copyResultItem.Name = "o51642";
			this.copyResultItem.Size = new System.Drawing.Size(173, 22);
			this.copyResultItem.Text = "o51689";
			this.copyResultItem.Click += new System.EventHandler(this.EditSelectedFeature);
			// 
			// saveResultItem
			// 
			this.saveResultItem.Image = ((System.Drawing.Image)(IconResources.DeleteHS));
			this.saveResultItem.Name = "o51726";
			this.saveResultItem.Size = new System.Drawing.Size(173, 22);
			this.saveResultItem.Text = "o51781";
			this.saveResultItem.Click += new System.EventHandler(this.RemoveSelectedFeature);
			// 
			// activationSeparator
			// 
			this.activationSeparator.Name = "o51812";
			this.activationSeparator.Size = new System.Drawing.Size(170, 6);
			// 
			// registerItem
			// 
			this.registerItem.Name = "o51851";
			this.registerItem.Size = new System.Drawing.Size(173, 22);
			this.registerItem.Text = "o51902";
			this.registerItem.Click += new System.EventHandler(this.OnRegisterItemClick);
			// 
			// unregisterItem
			// 
			this.unregisterItem.Name = "o51921";
			this.unregisterItem.Size = new System.Drawing.Size(173, 22);
			this.unregisterItem.Text = "o51976";
			this.unregisterItem.Click += new System.EventHandler(this.OnUnregisterItemClick);
			// 
			// mainTabs
			// 
			this.mainTabs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mainTabs.Controls.Add(this.generateTab);
			this.mainTabs.Controls.Add(this.optionsTab);
			this.mainTabs.Controls.Add(this.validateTab);
			this.mainTabs.Controls.Add(this.settingsTab);
			this.mainTabs.Controls.Add(this.aboutTab);
			this.mainTabs.Controls.Add(this.advancedTab);
			this.mainTabs.ImageList = this.iconList;
			this.mainTabs.Location = new System.Drawing.Point(12, 92);
			this.mainTabs.Name = "o51999";
			this.mainTabs.SelectedIndex = 0;
			this.mainTabs.Size = new System.Drawing.Size(886, 406);
			this.mainTabs.TabIndex = 5;
			// 
			// generateTab
			// 
			this.generateTab.Controls.Add(this.clientGroup);
			this.generateTab.Controls.Add(this.serverGroup);
			this.generateTab.Controls.Add(this.notesGroup);
			this.generateTab.Controls.Add(this.exportGroup);
			this.generateTab.Controls.Add(this.trialGroup);
			this.generateTab.Controls.Add(this.serialGroup);
			this.generateTab.Controls.Add(this.pricingGroup);
			this.generateTab.Controls.Add(this.regionGroup);
			this.generateTab.Controls.Add(this.productGroup);
			this.generateTab.ImageIndex = 0;
			this.generateTab.Location = new System.Drawing.Point(4, 23);
			this.generateTab.Name = "o52022";
			this.generateTab.Padding = new System.Windows.Forms.Padding(3);
			this.generateTab.Size = new System.Drawing.Size(878, 379);
			this.generateTab.TabIndex = 0;
			this.generateTab.Text = "o52039";
			this.generateTab.UseVisualStyleBackColor = true;
			// 
			// clientGroup
			// 
			this.clientGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.clientGroup.Controls.Add(this.emailCheckBox);
			this.clientGroup.Controls.Add(this.reportCheckBox);
			this.clientGroup.Location = new System.Drawing.Point(435, 323);
			this.clientGroup.Name = "o52072";
			this.clientGroup.Size = new System.Drawing.Size(430, 48);
			this.clientGroup.TabIndex = 8;
			this.clientGroup.TabStop = false;
			this.clientGroup.Text = "o52093";
			// 
			// emailCheckBox
			// 
			this.emailCheckBox.AutoSize = true;
			this.emailCheckBox.Location = new System.Drawing.Point(227, 22);
			this.emailCheckBox.Margin = new System.Windows.Forms.Padding(2);
			this.emailCheckBox.Name = "o52174";
			this.emailCheckBox.Size = new System.Drawing.Size(171, 17);
			this.emailCheckBox.TabIndex = 1;
			this.emailCheckBox.Text = "o44301";
			this.emailCheckBox.UseVisualStyleBackColor = true;
			// 
			// reportCheckBox
			// 
			this.reportCheckBox.AutoSize = true;
			this.reportCheckBox.Location = new System.Drawing.Point(12, 22);
			this.reportCheckBox.Name = "o52211";
			this.reportCheckBox.Size = new System.Drawing.Size(171, 17);
			this.reportCheckBox.TabIndex = 0;
			this.reportCheckBox.Text = "o52244";
			this.reportCheckBox.UseVisualStyleBackColor = true;
			// 
			// serverGroup
			// 
			this.serverGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.serverGroup.Controls.Add(this.OutputBox);
			this.serverGroup.Controls.Add(this.showHintsCheckBox);
			this.serverGroup.Controls.Add(this.cancelButton);
			this.serverGroup.Location = new System.Drawing.Point(434, 131);
			this.serverGroup.Name = "o52303";
			this.serverGroup.Size = new System.Drawing.Size(431, 55);
			this.serverGroup.TabIndex = 6;
			this.serverGroup.TabStop = false;
			this.serverGroup.Text = "o52322";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.Image = ((System.Drawing.Image)(IconResources.Expand_large));
			this.cancelButton.Location = new System.Drawing.Point(392, 23);
			this.cancelButton.Name = "o52355";
			this.cancelButton.Size = new System.Drawing.Size(27, 21);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
			// 
			// notesGroup
			// 
			this.notesGroup.Controls.Add(this.maxUsersUpDown);
			this.notesGroup.Controls.Add(this.maxUsersCheckBox);
			this.notesGroup.Location = new System.Drawing.Point(216, 6);
			this.notesGroup.Margin = new System.Windows.Forms.Padding(2);
			this.notesGroup.Name = "o52400";
			this.notesGroup.Padding = new System.Windows.Forms.Padding(2);
			this.notesGroup.Size = new System.Drawing.Size(202, 56);
			this.notesGroup.TabIndex = 1;
			this.notesGroup.TabStop = false;
			this.notesGroup.Text = "o52419";
			// 
			// maxUsersUpDown
			// 
			this.maxUsersUpDown.Location = new System.Drawing.Point(126, 24);
			this.maxUsersUpDown.Maximum = new decimal(new int[] {
            30000,
            0,
            0,
            0});
			this.maxUsersUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.maxUsersUpDown.Name = "o52452";
			this.maxUsersUpDown.Size = new System.Drawing.Size(45, 20);
			this.maxUsersUpDown.TabIndex = 1;
			this.maxUsersUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// maxUsersCheckBox
			// 
			this.maxUsersCheckBox.AutoSize = true;
			this.maxUsersCheckBox.Location = new System.Drawing.Point(15, 25);
			this.maxUsersCheckBox.Name = "o52481";
			this.maxUsersCheckBox.Size = new System.Drawing.Size(105, 17);
			this.maxUsersCheckBox.TabIndex = 0;
			this.maxUsersCheckBox.Text = "o52514";
			this.hintTips.SetToolTip(this.maxUsersCheckBox, "o52545");
			this.maxUsersCheckBox.UseVisualStyleBackColor = true;
			this.maxUsersCheckBox.CheckedChanged += new System.EventHandler(this.OnMaxUsersCheckedChanged);
			// 
			// exportGroup
			// 
			this.exportGroup.Controls.Add(this.verboseCheckBox);
			this.exportGroup.Controls.Add(this.backupCheckBox);
			this.exportGroup.Controls.Add(this.autoRenewCheckBox);
			this.exportGroup.Controls.Add(this.exportCheckBox);
			this.exportGroup.Location = new System.Drawing.Point(216, 75);
			this.exportGroup.Margin = new System.Windows.Forms.Padding(2);
			this.exportGroup.Name = "o52558";
			this.exportGroup.Padding = new System.Windows.Forms.Padding(2);
			this.exportGroup.Size = new System.Drawing.Size(203, 128);
			this.exportGroup.TabIndex = 2;
			this.exportGroup.TabStop = false;
			this.exportGroup.Text = "o52577";
			// 
			// verboseCheckBox
			// 
			this.verboseCheckBox.AutoSize = true;
			this.verboseCheckBox.Location = new System.Drawing.Point(14, 101);
			this.verboseCheckBox.Margin = new System.Windows.Forms.Padding(2);
			this.verboseCheckBox.Name = "o52622";
			this.verboseCheckBox.Size = new System.Drawing.Size(174, 17);
			this.verboseCheckBox.TabIndex = 2;
			this.verboseCheckBox.Text = "o52657";
			this.verboseCheckBox.UseVisualStyleBackColor = true;
			// 
			// backupCheckBox
			// 
			this.backupCheckBox.AutoSize = true;
			this.backupCheckBox.Location = new System.Drawing.Point(14, 80);
			this.backupCheckBox.Margin = new System.Windows.Forms.Padding(2);
			this.backupCheckBox.Name = "o52716";
			this.backupCheckBox.Size = new System.Drawing.Size(157, 17);
			this.backupCheckBox.TabIndex = 2;
			this.backupCheckBox.Text = "o45754";
			this.backupCheckBox.UseVisualStyleBackColor = true;
			// 
			// autoRenewCheckBox
			// 
			this.autoRenewCheckBox.AutoSize = true;
			this.autoRenewCheckBox.Location = new System.Drawing.Point(15, 24);
			this.autoRenewCheckBox.Margin = new System.Windows.Forms.Padding(2);
			this.autoRenewCheckBox.Name = "o52769";
			this.autoRenewCheckBox.Size = new System.Drawing.Size(129, 17);
			this.autoRenewCheckBox.TabIndex = 0;
			this.autoRenewCheckBox.Text = "o45402";
			this.autoRenewCheckBox.UseVisualStyleBackColor = true;
			// 
			// exportCheckBox
			// 
			this.exportCheckBox.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.exportCheckBox.Location = new System.Drawing.Point(15, 45);
			this.exportCheckBox.Margin = new System.Windows.Forms.Padding(2);
			this.exportCheckBox.Name = "o52812";
			this.exportCheckBox.Size = new System.Drawing.Size(184, 31);
			this.exportCheckBox.TabIndex = 1;
			this.exportCheckBox.Text = "o52849";
			this.exportCheckBox.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.exportCheckBox.UseVisualStyleBackColor = true;
			// 
			// trialGroup
			// 
			this.trialGroup.Controls.Add(this.serialEntryBox);
			this.trialGroup.Controls.Add(this.serialCheckBox);
			this.trialGroup.Location = new System.Drawing.Point(216, 216);
			this.trialGroup.Name = "o52938";
			this.trialGroup.Size = new System.Drawing.Size(203, 74);
			this.trialGroup.TabIndex = 3;
			this.trialGroup.TabStop = false;
			this.trialGroup.Text = "o52957";
			// 
			// serialEntryBox
			// 
			this.serialEntryBox.Location = new System.Drawing.Point(20, 42);
			this.serialEntryBox.Name = "o52992";
			this.serialEntryBox.Size = new System.Drawing.Size(171, 20);
			this.serialEntryBox.TabIndex = 1;
			this.serialEntryBox.TextChanged += new System.EventHandler(this.OnSerialEntryTextChanged);
			// 
			// serialCheckBox
			// 
			this.serialCheckBox.AutoSize = true;
			this.serialCheckBox.Location = new System.Drawing.Point(15, 19);
			this.serialCheckBox.Name = "o53017";
			this.serialCheckBox.Size = new System.Drawing.Size(73, 17);
			this.serialCheckBox.TabIndex = 0;
			this.serialCheckBox.Text = "o53042";
			this.serialCheckBox.UseVisualStyleBackColor = true;
			this.serialCheckBox.CheckedChanged += new System.EventHandler(this.OnSerialCheckedChanged);
			// 
			// serialGroup
			// 
			this.serialGroup.Controls.Add(this.autoSaveCheckBox);
			this.serialGroup.Controls.Add(this.expiryPicker);
			this.serialGroup.Controls.Add(this.validateButton);
			this.serialGroup.Location = new System.Drawing.Point(216, 296);
			this.serialGroup.Name = "o53065";
			this.serialGroup.Size = new System.Drawing.Size(204, 75);
			this.serialGroup.TabIndex = 4;
			this.serialGroup.TabStop = false;
			this.serialGroup.Text = "o53084";
			// 
			// validateButton
			// 
			this.validateButton.Image = ((System.Drawing.Image)(IconResources.Expand_large));
			this.validateButton.Location = new System.Drawing.Point(166, 45);
			this.validateButton.Name = "o53133";
			this.validateButton.Size = new System.Drawing.Size(27, 21);
			this.validateButton.TabIndex = 2;
			this.validateButton.UseVisualStyleBackColor = true;
			this.validateButton.Click += new System.EventHandler(this.ShowFeatureMenu);
			// 
			// pricingGroup
			// 
			this.pricingGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pricingGroup.Controls.Add(this.InputBox);
			this.pricingGroup.Controls.Add(this.exitButton);
			this.pricingGroup.Controls.Add(this.startupCheckBox);
			this.pricingGroup.Controls.Add(this.historyLabel);
			this.pricingGroup.Controls.Add(this.historyUpDown);
			this.pricingGroup.Controls.Add(this.historyCheckBox);
			this.pricingGroup.Controls.Add(this.retryUpDown);
			this.pricingGroup.Controls.Add(this.regionComboBox);
			this.pricingGroup.Controls.Add(this.strictCheckBox);
			this.pricingGroup.Controls.Add(this.includeLettersCheckBox);
			this.pricingGroup.Controls.Add(this.groupLengthUpDown);
			this.pricingGroup.Controls.Add(this.useDashesCheckBox);
			this.pricingGroup.Location = new System.Drawing.Point(434, 191);
			this.pricingGroup.Name = "o53162";
			this.pricingGroup.Size = new System.Drawing.Size(431, 126);
			this.pricingGroup.TabIndex = 7;
			this.pricingGroup.TabStop = false;
			this.pricingGroup.Text = "o53189";
			// 
			// InputBox
			// 
			this.InputBox.Location = new System.Drawing.Point(211, 93);
			this.InputBox.Name = "o53282";
			this.InputBox.Size = new System.Drawing.Size(175, 20);
			this.InputBox.TabIndex = 10;
			// 
			// exitButton
			// 
			this.exitButton.Image = ((System.Drawing.Image)(IconResources.Expand_large));
			this.exitButton.Location = new System.Drawing.Point(392, 92);
			this.exitButton.Name = "o53337";
			this.exitButton.Size = new System.Drawing.Size(27, 21);
			this.exitButton.TabIndex = 11;
			this.exitButton.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.exitButton.UseVisualStyleBackColor = true;
			this.exitButton.Click += new System.EventHandler(this.OnExitButtonClick);
			// 
			// startupCheckBox
			// 
			this.startupCheckBox.Location = new System.Drawing.Point(96, 87);
			this.startupCheckBox.Name = "o53408";
			this.startupCheckBox.Size = new System.Drawing.Size(109, 32);
			this.startupCheckBox.TabIndex = 9;
			this.startupCheckBox.Text = "o53453";
			this.startupCheckBox.UseVisualStyleBackColor = true;
			this.startupCheckBox.CheckedChanged += new System.EventHandler(this.OnStartupCheckedChanged);
			this.startupCheckBox.EnabledChanged += new System.EventHandler(this.OnStartupEnabledChanged);
			// 
			// historyLabel
			// 
			this.historyLabel.AutoSize = true;
			this.historyLabel.Location = new System.Drawing.Point(330, 73);
			this.historyLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.historyLabel.Name = "o53516";
			this.historyLabel.Size = new System.Drawing.Size(44, 13);
			this.historyLabel.TabIndex = 8;
			this.historyLabel.Text = "o53531";
			this.historyLabel.Click += new System.EventHandler(this.OnHistoryLabelClick);
			// 
			// historyUpDown
			// 
			this.historyUpDown.Location = new System.Drawing.Point(274, 68);
			this.historyUpDown.Margin = new System.Windows.Forms.Padding(2);
			this.historyUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.historyUpDown.Name = "o53546";
			this.historyUpDown.Size = new System.Drawing.Size(52, 20);
			this.historyUpDown.TabIndex = 7;
			this.historyUpDown.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.historyUpDown.ValueChanged += new System.EventHandler(this.OnHistoryValueChanged);
			// 
			// historyCheckBox
			// 
			this.historyCheckBox.AutoSize = true;
			this.historyCheckBox.Location = new System.Drawing.Point(96, 69);
			this.historyCheckBox.Margin = new System.Windows.Forms.Padding(2);
			this.historyCheckBox.Name = "o53603";
			this.historyCheckBox.Size = new System.Drawing.Size(155, 17);
			this.historyCheckBox.TabIndex = 6;
			this.historyCheckBox.Text = "o53666";
			this.historyCheckBox.UseVisualStyleBackColor = true;
			this.historyCheckBox.CheckedChanged += new System.EventHandler(this.OnHistoryCheckedChanged);
			this.historyCheckBox.EnabledChanged += new System.EventHandler(this.OnHistoryEnabledChanged);
			// 
			// retryUpDown
			// 
			this.retryUpDown.Location = new System.Drawing.Point(274, 45);
			this.retryUpDown.Margin = new System.Windows.Forms.Padding(2);
			this.retryUpDown.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
			this.retryUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.retryUpDown.Name = "o53723";
			this.retryUpDown.Size = new System.Drawing.Size(52, 20);
			this.retryUpDown.TabIndex = 4;
			this.retryUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.retryUpDown.ValueChanged += new System.EventHandler(this.OnRetryValueChanged);
			// 
			// regionComboBox
			// 
			this.regionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.regionComboBox.FormattingEnabled = true;
			this.regionComboBox.Items.AddRange(new object[] {
            "o53531",
            "o53768",
            "o53779"});
			this.regionComboBox.Location = new System.Drawing.Point(341, 42);
			this.regionComboBox.Margin = new System.Windows.Forms.Padding(2);
			this.regionComboBox.Name = "o53788";
			this.regionComboBox.Size = new System.Drawing.Size(78, 21);
			this.regionComboBox.TabIndex = 5;
			this.regionComboBox.SelectedIndexChanged += new System.EventHandler(this.OnRegionSelected);
			// 
			// strictCheckBox
			// 
			this.strictCheckBox.AutoSize = true;
			this.strictCheckBox.Location = new System.Drawing.Point(96, 46);
			this.strictCheckBox.Margin = new System.Windows.Forms.Padding(2);
			this.strictCheckBox.Name = "o53831";
			this.strictCheckBox.Size = new System.Drawing.Size(171, 17);
			this.strictCheckBox.TabIndex = 3;
			this.strictCheckBox.Text = "o53882";
			this.strictCheckBox.UseVisualStyleBackColor = true;
			this.strictCheckBox.CheckedChanged += new System.EventHandler(this.OnStrictCheckedChanged);
			this.strictCheckBox.EnabledChanged += new System.EventHandler(this.OnStrictEnabledChanged);
			// 
			// regionGroup
			// 
			this.regionGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.regionGroup.Controls.Add(this.offlineDaysUpDown);
			this.regionGroup.Controls.Add(this.trialDaysUpDown);
			this.regionGroup.Controls.Add(this.expiryDaysUpDown);
			this.regionGroup.Controls.Add(this.prefixLengthUpDown);
			this.regionGroup.Controls.Add(this.maxLengthUpDown);
			this.regionGroup.Controls.Add(this.minLengthUpDown);
			this.regionGroup.Controls.Add(this.signatureCheckBox);
			this.regionGroup.Controls.Add(this.groupSeparatorCheckBox);
			this.regionGroup.Controls.Add(this.uppercaseCheckBox);
			this.regionGroup.Controls.Add(this.includeDigitsCheckBox);
			this.regionGroup.Controls.Add(this.offlineCheckBox);
			this.regionGroup.Controls.Add(this.trialCheckBox);
			this.regionGroup.Controls.Add(this.expiryCheckBox);
			this.regionGroup.Location = new System.Drawing.Point(434, 6);
			this.regionGroup.Name = "o53945";
			this.regionGroup.Size = new System.Drawing.Size(431, 121);
			this.regionGroup.TabIndex = 5;
			this.regionGroup.TabStop = false;
			this.regionGroup.Text = "o43257";
			// 
			// offlineDaysUpDown
			// 
			this.offlineDaysUpDown.Location = new System.Drawing.Point(183, 92);
			this.offlineDaysUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.offlineDaysUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.offlineDaysUpDown.Name = "o53964";
			this.offlineDaysUpDown.Size = new System.Drawing.Size(45, 20);
			this.offlineDaysUpDown.TabIndex = 12;
			this.offlineDaysUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// trialDaysUpDown
			// 
			this.trialDaysUpDown.Location = new System.Drawing.Point(374, 68);
			this.trialDaysUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.trialDaysUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.trialDaysUpDown.Name = "o53989";
			this.trialDaysUpDown.Size = new System.Drawing.Size(45, 20);
			this.trialDaysUpDown.TabIndex = 10;
			this.trialDaysUpDown.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			// 
			// expiryDaysUpDown
			// 
			this.expiryDaysUpDown.Location = new System.Drawing.Point(183, 68);
			this.expiryDaysUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.expiryDaysUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.expiryDaysUpDown.Name = "o54016";
			this.expiryDaysUpDown.Size = new System.Drawing.Size(45, 20);
			this.expiryDaysUpDown.TabIndex = 8;
			this.expiryDaysUpDown.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			// 
			// signatureCheckBox
			// 
			this.signatureCheckBox.AutoSize = true;
			this.signatureCheckBox.Location = new System.Drawing.Point(244, 23);
			this.signatureCheckBox.Name = "o54057";
			this.signatureCheckBox.Size = new System.Drawing.Size(146, 17);
			this.signatureCheckBox.TabIndex = 2;
			this.signatureCheckBox.Text = "o43668";
			this.signatureCheckBox.UseVisualStyleBackColor = true;
			// 
			// offlineCheckBox
			// 
			this.offlineCheckBox.AutoSize = true;
			this.offlineCheckBox.Location = new System.Drawing.Point(15, 93);
			this.offlineCheckBox.Name = "o54104";
			this.offlineCheckBox.Size = new System.Drawing.Size(112, 17);
			this.offlineCheckBox.TabIndex = 11;
			this.offlineCheckBox.Text = "o54139";
			this.offlineCheckBox.UseVisualStyleBackColor = true;
			this.offlineCheckBox.CheckedChanged += new System.EventHandler(this.OnOfflineCheckedChanged);
			// 
			// trialCheckBox
			// 
			this.trialCheckBox.AutoSize = true;
			this.trialCheckBox.Location = new System.Drawing.Point(244, 69);
			this.trialCheckBox.Name = "o54176";
			this.trialCheckBox.Size = new System.Drawing.Size(105, 17);
			this.trialCheckBox.TabIndex = 9;
			this.trialCheckBox.Text = "o54207";
			this.trialCheckBox.UseVisualStyleBackColor = true;
			this.trialCheckBox.CheckedChanged += new System.EventHandler(this.OnTrialCheckedChanged);
			// 
			// expiryCheckBox
			// 
			this.expiryCheckBox.AutoSize = true;
			this.expiryCheckBox.Location = new System.Drawing.Point(15, 69);
			this.expiryCheckBox.Name = "o54240";
			this.expiryCheckBox.Size = new System.Drawing.Size(160, 17);
			this.expiryCheckBox.TabIndex = 7;
			this.expiryCheckBox.Text = "o54291";
			this.expiryCheckBox.UseVisualStyleBackColor = true;
			this.expiryCheckBox.CheckedChanged += new System.EventHandler(this.OnExpiryCheckedChanged);
			// 
			// productGroup
			// 
			this.productGroup.Controls.Add(this.testButton);
			this.productGroup.Controls.Add(this.productsList);
			this.productGroup.Location = new System.Drawing.Point(6, 6);
			this.productGroup.Name = "o54346";
			this.productGroup.Size = new System.Drawing.Size(201, 367);
			this.productGroup.TabIndex = 0;
			this.productGroup.TabStop = false;
			this.productGroup.Text = "o46041";
			// 
			// testButton
			// 
			this.testButton.Image = ((System.Drawing.Image)(IconResources.Expand_large));
			this.testButton.Location = new System.Drawing.Point(6, 24);
			this.testButton.Name = "o54365";
			this.testButton.Size = new System.Drawing.Size(80, 22);
			this.testButton.TabIndex = 0;
			this.testButton.Text = "o54388";
			this.testButton.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.testButton.UseVisualStyleBackColor = true;
			this.testButton.Click += new System.EventHandler(this.OnTestButtonClick);
			// 
			// optionsTab
			// 
			this.optionsTab.Controls.Add(this.notesCheckBox);
			this.optionsTab.Controls.Add(this.logGroup);
			this.optionsTab.Controls.Add(this.hardwareGroup);
			this.optionsTab.Controls.Add(this.ownerGroup);
			this.optionsTab.ImageIndex = 0;
			this.optionsTab.Location = new System.Drawing.Point(4, 23);
			this.optionsTab.Name = "o54405";
			this.optionsTab.Padding = new System.Windows.Forms.Padding(3);
			this.optionsTab.Size = new System.Drawing.Size(878, 379);
			this.optionsTab.TabIndex = 3;
			this.optionsTab.Text = "o54422";
			this.optionsTab.UseVisualStyleBackColor = true;
			// 
			// notesCheckBox
			// 
			this.notesCheckBox.AutoSize = true;
			this.notesCheckBox.Location = new System.Drawing.Point(17, 298);
			this.notesCheckBox.Margin = new System.Windows.Forms.Padding(2);
			this.notesCheckBox.Name = "o54487";
			this.notesCheckBox.Size = new System.Drawing.Size(369, 17);
			this.notesCheckBox.TabIndex = 3;
			this.notesCheckBox.Text = "o54536";
			this.notesCheckBox.UseVisualStyleBackColor = true;
			// 
			// logGroup
			// 
			this.logGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.logGroup.Controls.Add(this.logLabel);
			this.logGroup.Controls.Add(this.logTextBox);
			this.logGroup.Location = new System.Drawing.Point(393, 164);
			this.logGroup.Margin = new System.Windows.Forms.Padding(2);
			this.logGroup.Name = "o54678";
			this.logGroup.Padding = new System.Windows.Forms.Padding(2);
			this.logGroup.Size = new System.Drawing.Size(463, 124);
			this.logGroup.TabIndex = 2;
			this.logGroup.TabStop = false;
			this.logGroup.Text = "o45184";
			// 
			// logLabel
			// 
			this.logLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.logLabel.Location = new System.Drawing.Point(13, 19);
			this.logLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.logLabel.Name = "o54697";
			this.logLabel.Size = new System.Drawing.Size(435, 61);
			this.logLabel.TabIndex = 0;
			this.logLabel.Text = "o54710";
			this.logLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// logTextBox
			// 
			this.logTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.logTextBox.Location = new System.Drawing.Point(13, 84);
			this.logTextBox.Margin = new System.Windows.Forms.Padding(2);
			this.logTextBox.Name = "o55086";
			this.logTextBox.Size = new System.Drawing.Size(435, 20);
			this.logTextBox.TabIndex = 1;
			// 
			// hardwareGroup
			// 
			this.hardwareGroup.Controls.Add(this.signatureStatusLabel);
			this.hardwareGroup.Controls.Add(this.signButton);
			this.hardwareGroup.Controls.Add(this.addressTextBox);
			this.hardwareGroup.Controls.Add(this.phoneTextBox);
			this.hardwareGroup.Controls.Add(this.emailTextBox);
			this.hardwareGroup.Controls.Add(this.hardwareTextBox);
			this.hardwareGroup.Controls.Add(this.ownerTextBox);
			this.hardwareGroup.Controls.Add(this.productIdTextBox);
			this.hardwareGroup.Controls.Add(this.lockCheckBox);
			this.hardwareGroup.Controls.Add(this.netCheckBox);
			this.hardwareGroup.Controls.Add(this.debugCheckBox);
			this.hardwareGroup.Controls.Add(this.logCheckBox);
			this.hardwareGroup.Controls.Add(this.silentCheckBox);
			this.hardwareGroup.Controls.Add(this.proxyCheckBox);
			this.hardwareGroup.Controls.Add(this.fallbackCheckBox);
			this.hardwareGroup.Location = new System.Drawing.Point(17, 6);
			this.hardwareGroup.Name = "o55121";
			this.hardwareGroup.Size = new System.Drawing.Size(370, 283);
			this.hardwareGroup.TabIndex = 0;
			this.hardwareGroup.TabStop = false;
			this.hardwareGroup.Text = "o55140";
			// 
			// signatureStatusLabel
			// 
			this.signatureStatusLabel.Location = new System.Drawing.Point(12, 169);
			this.signatureStatusLabel.Name = "o55181";
			this.signatureStatusLabel.Size = new System.Drawing.Size(347, 101);
			this.signatureStatusLabel.TabIndex = 14;
			this.signatureStatusLabel.Text = "o55220";
			// 
			// signButton
			// 
			this.signButton.Location = new System.Drawing.Point(15, 143);
			this.signButton.Name = "o55251";
			this.signButton.Size = new System.Drawing.Size(133, 23);
			this.signButton.TabIndex = 13;
			this.signButton.Text = "o55306";
			this.signButton.UseVisualStyleBackColor = true;
			this.signButton.Click += new System.EventHandler(this.OnSignButtonClick);
			// 
			// addressTextBox
			// 
			this.addressTextBox.Location = new System.Drawing.Point(135, 49);
			this.addressTextBox.Name = "o55341";
			this.addressTextBox.Size = new System.Drawing.Size(225, 20);
			this.addressTextBox.TabIndex = 3;
			// 
			// phoneTextBox
			// 
			this.phoneTextBox.Location = new System.Drawing.Point(310, 95);
			this.phoneTextBox.Name = "o55400";
			this.phoneTextBox.Size = new System.Drawing.Size(50, 20);
			this.phoneTextBox.TabIndex = 11;
			// 
			// emailTextBox
			// 
			this.emailTextBox.Location = new System.Drawing.Point(135, 95);
			this.emailTextBox.Name = "o55447";
			this.emailTextBox.Size = new System.Drawing.Size(50, 20);
			this.emailTextBox.TabIndex = 9;
			// 
			// hardwareTextBox
			// 
			this.hardwareTextBox.Location = new System.Drawing.Point(310, 72);
			this.hardwareTextBox.Name = "o55500";
			this.hardwareTextBox.Size = new System.Drawing.Size(50, 20);
			this.hardwareTextBox.TabIndex = 7;
			// 
			// ownerTextBox
			// 
			this.ownerTextBox.Location = new System.Drawing.Point(135, 72);
			this.ownerTextBox.Name = "o55555";
			this.ownerTextBox.Size = new System.Drawing.Size(50, 20);
			this.ownerTextBox.TabIndex = 5;
			// 
			// productIdTextBox
			// 
			this.productIdTextBox.Location = new System.Drawing.Point(135, 26);
			this.productIdTextBox.Name = "o55610";
			this.productIdTextBox.Size = new System.Drawing.Size(225, 20);
			this.productIdTextBox.TabIndex = 1;
			// 
			// lockCheckBox
			// 
			this.lockCheckBox.AutoSize = true;
			this.lockCheckBox.Location = new System.Drawing.Point(15, 120);
			this.lockCheckBox.Name = "o55649";
			this.lockCheckBox.Size = new System.Drawing.Size(182, 17);
			this.lockCheckBox.TabIndex = 12;
			this.lockCheckBox.Text = "o55738";
			this.lockCheckBox.UseVisualStyleBackColor = true;
			// 
			// netCheckBox
			// 
			this.netCheckBox.AutoSize = true;
			this.netCheckBox.Location = new System.Drawing.Point(15, 51);
			this.netCheckBox.Name = "o55803";
			this.netCheckBox.Size = new System.Drawing.Size(110, 17);
			this.netCheckBox.TabIndex = 2;
			this.netCheckBox.Text = "o55862";
			this.netCheckBox.UseVisualStyleBackColor = true;
			this.netCheckBox.CheckedChanged += new System.EventHandler(this.OnNetCheckedChanged);
			// 
			// debugCheckBox
			// 
			this.debugCheckBox.AutoSize = true;
			this.debugCheckBox.Location = new System.Drawing.Point(191, 97);
			this.debugCheckBox.Name = "o55895";
			this.debugCheckBox.Size = new System.Drawing.Size(67, 17);
			this.debugCheckBox.TabIndex = 10;
			this.debugCheckBox.Text = "o55942";
			this.debugCheckBox.UseVisualStyleBackColor = true;
			this.debugCheckBox.CheckedChanged += new System.EventHandler(this.OnDebugCheckedChanged);
			// 
			// logCheckBox
			// 
			this.logCheckBox.AutoSize = true;
			this.logCheckBox.Location = new System.Drawing.Point(15, 97);
			this.logCheckBox.Name = "o55959";
			this.logCheckBox.Size = new System.Drawing.Size(89, 17);
			this.logCheckBox.TabIndex = 8;
			this.logCheckBox.Text = "o56012";
			this.logCheckBox.UseVisualStyleBackColor = true;
			this.logCheckBox.CheckedChanged += new System.EventHandler(this.OnLogCheckedChanged);
			// 
			// silentCheckBox
			// 
			this.silentCheckBox.AutoSize = true;
			this.silentCheckBox.Location = new System.Drawing.Point(191, 74);
			this.silentCheckBox.Name = "o56037";
			this.silentCheckBox.Size = new System.Drawing.Size(90, 17);
			this.silentCheckBox.TabIndex = 6;
			this.silentCheckBox.Text = "o56092";
			this.silentCheckBox.UseVisualStyleBackColor = true;
			this.silentCheckBox.CheckedChanged += new System.EventHandler(this.OnSilentCheckedChanged);
			// 
			// proxyCheckBox
			// 
			this.proxyCheckBox.AutoSize = true;
			this.proxyCheckBox.Location = new System.Drawing.Point(15, 74);
			this.proxyCheckBox.Name = "o56119";
			this.proxyCheckBox.Size = new System.Drawing.Size(90, 17);
			this.proxyCheckBox.TabIndex = 4;
			this.proxyCheckBox.Text = "o56174";
			this.proxyCheckBox.UseVisualStyleBackColor = true;
			this.proxyCheckBox.CheckedChanged += new System.EventHandler(this.OnProxyCheckedChanged);
			// 
			// fallbackCheckBox
			// 
			this.fallbackCheckBox.AutoSize = true;
			this.fallbackCheckBox.Location = new System.Drawing.Point(15, 28);
			this.fallbackCheckBox.Name = "o56201";
			this.fallbackCheckBox.Size = new System.Drawing.Size(54, 17);
			this.fallbackCheckBox.TabIndex = 0;
			this.fallbackCheckBox.Text = "o56240";
			this.fallbackCheckBox.UseVisualStyleBackColor = true;
			this.fallbackCheckBox.CheckedChanged += new System.EventHandler(this.OnFallbackCheckedChanged);
			// 
			// ownerGroup
			// 
			this.ownerGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ownerGroup.Controls.Add(this.userNameTextBox);
			this.ownerGroup.Controls.Add(this.ownerCheckBox);
			this.ownerGroup.Controls.Add(this.mailCheckBox);
			this.ownerGroup.Controls.Add(this.cacheCheckBox);
			this.ownerGroup.Controls.Add(this.printCheckBox);
			this.ownerGroup.Location = new System.Drawing.Point(393, 6);
			this.ownerGroup.Name = "o56249";
			this.ownerGroup.Size = new System.Drawing.Size(463, 153);
			this.ownerGroup.TabIndex = 1;
			this.ownerGroup.TabStop = false;
			this.ownerGroup.Text = "o56298";
			// 
			// userNameTextBox
			// 
			this.userNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.userNameTextBox.Location = new System.Drawing.Point(50, 121);
			this.userNameTextBox.Margin = new System.Windows.Forms.Padding(2);
			this.userNameTextBox.Name = "o56369";
			this.userNameTextBox.Size = new System.Drawing.Size(398, 20);
			this.userNameTextBox.TabIndex = 4;
			this.userNameTextBox.TextChanged += new System.EventHandler(this.OnUserNameTextChanged);
			// 
			// ownerCheckBox
			// 
			this.ownerCheckBox.AutoSize = true;
			this.ownerCheckBox.Checked = true;
			this.ownerCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ownerCheckBox.Location = new System.Drawing.Point(13, 51);
			this.ownerCheckBox.Name = "o56420";
			this.ownerCheckBox.Size = new System.Drawing.Size(124, 17);
			this.ownerCheckBox.TabIndex = 1;
			this.ownerCheckBox.Text = "o56461";
			this.ownerCheckBox.UseVisualStyleBackColor = true;
			this.ownerCheckBox.CheckedChanged += new System.EventHandler(this.ValidateDesignTimeCheck);
			// 
			// mailCheckBox
			// 
			this.mailCheckBox.AutoSize = true;
			this.mailCheckBox.Checked = true;
			this.mailCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mailCheckBox.Location = new System.Drawing.Point(13, 28);
			this.mailCheckBox.Name = "o56502";
			this.mailCheckBox.Size = new System.Drawing.Size(111, 17);
			this.mailCheckBox.TabIndex = 0;
			this.mailCheckBox.Text = "o56537";
			this.mailCheckBox.UseVisualStyleBackColor = true;
			this.mailCheckBox.CheckedChanged += new System.EventHandler(this.ValidateRunTimeCheck);
			// 
			// cacheCheckBox
			// 
			this.cacheCheckBox.AutoSize = true;
			this.cacheCheckBox.Checked = true;
			this.cacheCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cacheCheckBox.Location = new System.Drawing.Point(49, 98);
			this.cacheCheckBox.Name = "o56572";
			this.cacheCheckBox.Size = new System.Drawing.Size(205, 17);
			this.cacheCheckBox.TabIndex = 3;
			this.cacheCheckBox.Text = "o56623";
			this.cacheCheckBox.UseVisualStyleBackColor = true;
			this.cacheCheckBox.CheckedChanged += new System.EventHandler(this.OnCacheCheckedChanged);
			this.cacheCheckBox.EnabledChanged += new System.EventHandler(this.OnCacheEnabledChanged);
			// 
			// printCheckBox
			// 
			this.printCheckBox.AutoSize = true;
			this.printCheckBox.Checked = true;
			this.printCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.printCheckBox.Location = new System.Drawing.Point(29, 74);
			this.printCheckBox.Name = "o56700";
			this.printCheckBox.Size = new System.Drawing.Size(158, 17);
			this.printCheckBox.TabIndex = 2;
			this.printCheckBox.Text = "o56751";
			this.printCheckBox.UseVisualStyleBackColor = true;
			this.printCheckBox.CheckedChanged += new System.EventHandler(this.OnPrintCheckedChanged);
			this.printCheckBox.EnabledChanged += new System.EventHandler(this.OnPrintEnabledChanged);
			// 
			// validateTab
			// 
			this.validateTab.Controls.Add(this.licenseTypeLabel);
			this.validateTab.Controls.Add(this.versionLabel);
			this.validateTab.Controls.Add(this.trialLabel);
			this.validateTab.Controls.Add(this.formatComboBox);
			this.validateTab.Controls.Add(this.optionsPanel);
			this.validateTab.ImageIndex = 1;
			this.validateTab.Location = new System.Drawing.Point(4, 23);
			this.validateTab.Name = "o56802";
			this.validateTab.Padding = new System.Windows.Forms.Padding(3);
			this.validateTab.Size = new System.Drawing.Size(878, 379);
			this.validateTab.TabIndex = 1;
			this.validateTab.Text = "o56819";
			this.validateTab.UseVisualStyleBackColor = true;
			// 
			// licenseTypeLabel
			// 
			this.licenseTypeLabel.Font = new System.Drawing.Font("o56854", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.licenseTypeLabel.Location = new System.Drawing.Point(13, 14);
			this.licenseTypeLabel.Name = "o56895";
			this.licenseTypeLabel.Size = new System.Drawing.Size(850, 27);
			this.licenseTypeLabel.TabIndex = 0;
			this.licenseTypeLabel.Text = "o56910";
			// 
			// versionLabel
			// 
			this.versionLabel.Location = new System.Drawing.Point(13, 68);
			this.versionLabel.Name = "o57082";
			this.versionLabel.Size = new System.Drawing.Size(852, 33);
			this.versionLabel.TabIndex = 3;
			this.versionLabel.Text = resources.GetString("o57097");
			this.versionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// trialLabel
			// 
			this.trialLabel.AutoSize = true;
			this.trialLabel.Location = new System.Drawing.Point(198, 48);
			this.trialLabel.Name = "o57122";
			this.trialLabel.Size = new System.Drawing.Size(130, 13);
			this.trialLabel.TabIndex = 2;
			this.trialLabel.Text = "o57135";
			this.trialLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// settingsTab
			// 
			this.settingsTab.Controls.Add(this.platformLabel);
			this.settingsTab.Controls.Add(this.expiryLabel);
			this.settingsTab.Controls.Add(this.codeTypeComboBox);
			this.settingsTab.Controls.Add(this.detailsPanel);
			this.settingsTab.ImageIndex = 2;
			this.settingsTab.Location = new System.Drawing.Point(4, 23);
			this.settingsTab.Name = "o57186";
			this.settingsTab.Size = new System.Drawing.Size(878, 379);
			this.settingsTab.TabIndex = 2;
			this.settingsTab.Text = "o57203";
			this.settingsTab.UseVisualStyleBackColor = true;
			// 
			// platformLabel
			// 
			this.platformLabel.Font = new System.Drawing.Font("o56854", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.platformLabel.Location = new System.Drawing.Point(13, 12);
			this.platformLabel.Name = "o57240";
			this.platformLabel.Size = new System.Drawing.Size(848, 36);
			this.platformLabel.TabIndex = 0;
			this.platformLabel.Text = "o57255";
			// 
			// expiryLabel
			// 
			this.expiryLabel.Location = new System.Drawing.Point(230, 54);
			this.expiryLabel.Name = "o57471";
			this.expiryLabel.Size = new System.Drawing.Size(637, 16);
			this.expiryLabel.TabIndex = 2;
			this.expiryLabel.Text = "o57484";
			this.expiryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// aboutTab
			// 
			this.aboutTab.Controls.Add(this.buildLabel);
			this.aboutTab.Controls.Add(this.aboutPanel);
			this.aboutTab.Controls.Add(this.aboutLabel);
			this.aboutTab.Controls.Add(this.ModeComboBox);
			this.aboutTab.ImageIndex = 3;
			this.aboutTab.Location = new System.Drawing.Point(4, 23);
			this.aboutTab.Margin = new System.Windows.Forms.Padding(2);
			this.aboutTab.Name = "o57640";
			this.aboutTab.Padding = new System.Windows.Forms.Padding(2);
			this.aboutTab.Size = new System.Drawing.Size(878, 379);
			this.aboutTab.TabIndex = 4;
			this.aboutTab.Text = "o57657";
			this.aboutTab.UseVisualStyleBackColor = true;
			// 
			// buildLabel
			// 
			this.buildLabel.Font = new System.Drawing.Font("o56854", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.buildLabel.Location = new System.Drawing.Point(13, 11);
			this.buildLabel.Name = "o57700";
			this.buildLabel.Size = new System.Drawing.Size(852, 62);
			this.buildLabel.TabIndex = 0;
			this.buildLabel.Text = resources.GetString("o57715");
			// 
			// aboutPanel
			// 
			this.aboutPanel.Location = new System.Drawing.Point(4, 109);
			this.aboutPanel.Margin = new System.Windows.Forms.Padding(2);
			this.aboutPanel.Name = "o57740";
			this.aboutPanel.Size = new System.Drawing.Size(861, 211);
			this.aboutPanel.TabIndex = 3;
			// 
			// aboutLabel
			// 
			this.aboutLabel.AutoSize = true;
			this.aboutLabel.Location = new System.Drawing.Point(229, 79);
			this.aboutLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.aboutLabel.Name = "o57773";
			this.aboutLabel.Size = new System.Drawing.Size(151, 13);
			this.aboutLabel.TabIndex = 2;
			this.aboutLabel.Text = "o57786";
			// 
			// ModeComboBox
			// 
			this.ModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ModeComboBox.FormattingEnabled = true;
			this.ModeComboBox.Location = new System.Drawing.Point(16, 75);
			this.ModeComboBox.Margin = new System.Windows.Forms.Padding(2);
			this.ModeComboBox.Name = "o57843";
			this.ModeComboBox.Size = new System.Drawing.Size(200, 21);
			this.ModeComboBox.TabIndex = 1;
			this.ModeComboBox.SelectedIndexChanged += new System.EventHandler(this.OnModeSelected);
			// 
			// advancedTab
			// 
			this.advancedTab.Controls.Add(this.backupLabel);
			this.advancedTab.Controls.Add(this.backupComboBox);
			this.advancedTab.Controls.Add(this.retryLabel);
			this.advancedTab.Controls.Add(this.emailLabel);
			this.advancedTab.Controls.Add(this.regionLabel);
			this.advancedTab.Controls.Add(this.strictLabel);
			this.advancedTab.Controls.Add(this.cacheLabel);
			this.advancedTab.Controls.Add(this.userLabel);
			this.advancedTab.Controls.Add(this.featureLabel);
			this.advancedTab.Controls.Add(this.companyLabel);
			this.advancedTab.Controls.Add(this.rememberCheckBox);
			this.advancedTab.Controls.Add(this.applyButton);
			this.advancedTab.Controls.Add(this.notesTextBox);
			this.advancedTab.Controls.Add(this.companyTextBox);
			this.advancedTab.Controls.Add(this.featureTree);
			this.advancedTab.Controls.Add(this.refreshButton);
			this.advancedTab.Controls.Add(this.browseButton);
			this.advancedTab.Controls.Add(this.resetButton);
			this.advancedTab.ImageIndex = 4;
			this.advancedTab.Location = new System.Drawing.Point(4, 23);
			this.advancedTab.Margin = new System.Windows.Forms.Padding(2);
			this.advancedTab.Name = "o57876";
			this.advancedTab.Padding = new System.Windows.Forms.Padding(2);
			this.advancedTab.Size = new System.Drawing.Size(878, 379);
			this.advancedTab.TabIndex = 5;
			this.advancedTab.Text = "o57893";
			this.advancedTab.UseVisualStyleBackColor = true;
			// 
			// backupLabel
			// 
			this.backupLabel.AutoSize = true;
			this.backupLabel.Location = new System.Drawing.Point(31, 42);
			this.backupLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.backupLabel.Name = "o57930";
			this.backupLabel.Size = new System.Drawing.Size(121, 13);
			this.backupLabel.TabIndex = 2;
			this.backupLabel.Text = "o57945";
			// 
			// backupComboBox
			// 
			this.backupComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.backupComboBox.FormattingEnabled = true;
			this.backupComboBox.Location = new System.Drawing.Point(33, 58);
			this.backupComboBox.Margin = new System.Windows.Forms.Padding(2);
			this.backupComboBox.Name = "o57990";
			this.backupComboBox.Size = new System.Drawing.Size(156, 21);
			this.backupComboBox.TabIndex = 3;
			this.backupComboBox.SelectedIndexChanged += new System.EventHandler(this.OnBackupSelected);
			// 
			// retryLabel
			// 
			this.retryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.retryLabel.AutoSize = true;
			this.retryLabel.Font = new System.Drawing.Font("o56854", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.retryLabel.Location = new System.Drawing.Point(8, 350);
			this.retryLabel.Name = "o58025";
			this.retryLabel.Size = new System.Drawing.Size(18, 13);
			this.retryLabel.TabIndex = 16;
			this.retryLabel.Text = "o58040";
			// 
			// emailLabel
			// 
			this.emailLabel.AutoSize = true;
			this.emailLabel.Font = new System.Drawing.Font("o56854", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.emailLabel.Location = new System.Drawing.Point(10, 119);
			this.emailLabel.Name = "o58045";
			this.emailLabel.Size = new System.Drawing.Size(18, 13);
			this.emailLabel.TabIndex = 10;
			this.emailLabel.Text = "o58060";
			// 
			// regionLabel
			// 
			this.regionLabel.AutoSize = true;
			this.regionLabel.Font = new System.Drawing.Font("o56854", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.regionLabel.Location = new System.Drawing.Point(10, 93);
			this.regionLabel.Name = "o58065";
			this.regionLabel.Size = new System.Drawing.Size(18, 13);
			this.regionLabel.TabIndex = 8;
			this.regionLabel.Text = "o58080";
			// 
			// strictLabel
			// 
			this.strictLabel.AutoSize = true;
			this.strictLabel.Font = new System.Drawing.Font("o56854", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.strictLabel.Location = new System.Drawing.Point(10, 43);
			this.strictLabel.Name = "o58085";
			this.strictLabel.Size = new System.Drawing.Size(18, 13);
			this.strictLabel.TabIndex = 1;
			this.strictLabel.Text = "o58100";
			// 
			// cacheLabel
			// 
			this.cacheLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cacheLabel.AutoSize = true;
			this.cacheLabel.Location = new System.Drawing.Point(31, 350);
			this.cacheLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.cacheLabel.Name = "o58105";
			this.cacheLabel.Size = new System.Drawing.Size(508, 13);
			this.cacheLabel.TabIndex = 17;
			this.cacheLabel.Text = "o58118";
			// 
			// userLabel
			// 
			this.userLabel.AutoSize = true;
			this.userLabel.Location = new System.Drawing.Point(33, 119);
			this.userLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.userLabel.Name = "o58328";
			this.userLabel.Size = new System.Drawing.Size(587, 13);
			this.userLabel.TabIndex = 11;
			this.userLabel.Text = "o58341";
			// 
			// featureLabel
			// 
			this.featureLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.featureLabel.AutoSize = true;
			this.featureLabel.Location = new System.Drawing.Point(709, 43);
			this.featureLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.featureLabel.Name = "o58587";
			this.featureLabel.Size = new System.Drawing.Size(135, 13);
			this.featureLabel.TabIndex = 6;
			this.featureLabel.Text = "o58602";
			// 
			// companyLabel
			// 
			this.companyLabel.AutoSize = true;
			this.companyLabel.Location = new System.Drawing.Point(190, 42);
			this.companyLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.companyLabel.Name = "o58655";
			this.companyLabel.Size = new System.Drawing.Size(132, 13);
			this.companyLabel.TabIndex = 4;
			this.companyLabel.Text = "o58668";
			// 
			// rememberCheckBox
			// 
			this.rememberCheckBox.AutoSize = true;
			this.rememberCheckBox.Font = new System.Drawing.Font("o56854", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rememberCheckBox.Location = new System.Drawing.Point(11, 14);
			this.rememberCheckBox.Margin = new System.Windows.Forms.Padding(2);
			this.rememberCheckBox.Name = "o58721";
			this.rememberCheckBox.Size = new System.Drawing.Size(406, 17);
			this.rememberCheckBox.TabIndex = 0;
			this.rememberCheckBox.Text = "o58754";
			this.rememberCheckBox.UseVisualStyleBackColor = true;
			this.rememberCheckBox.CheckedChanged += new System.EventHandler(this.OnRememberCheckedChanged);
			// 
			// applyButton
			// 
			this.applyButton.Location = new System.Drawing.Point(33, 89);
			this.applyButton.Margin = new System.Windows.Forms.Padding(2);
			this.applyButton.Name = "o58879";
			this.applyButton.Size = new System.Drawing.Size(218, 20);
			this.applyButton.TabIndex = 9;
			this.applyButton.Text = "o58914";
			this.applyButton.UseVisualStyleBackColor = true;
			this.applyButton.Click += new System.EventHandler(this.OnApplyButtonClick);
			// 
			// notesTextBox
			// 
			this.notesTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.notesTextBox.Location = new System.Drawing.Point(712, 58);
			this.notesTextBox.Margin = new System.Windows.Forms.Padding(2);
			this.notesTextBox.Name = "o58967";
			this.notesTextBox.Size = new System.Drawing.Size(148, 20);
			this.notesTextBox.TabIndex = 7;
			this.notesTextBox.TextChanged += new System.EventHandler(this.OnNotesTextChanged);
			// 
			// companyTextBox
			// 
			this.companyTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.companyTextBox.Location = new System.Drawing.Point(192, 58);
			this.companyTextBox.Margin = new System.Windows.Forms.Padding(2);
			this.companyTextBox.Name = "o59004";
			this.companyTextBox.Size = new System.Drawing.Size(516, 20);
			this.companyTextBox.TabIndex = 5;
			this.companyTextBox.TextChanged += new System.EventHandler(this.OnCompanyTextChanged);
			// 
			// featureTree
			// 
			this.featureTree.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.featureTree.HideSelection = false;
			this.featureTree.Location = new System.Drawing.Point(33, 142);
			this.featureTree.Margin = new System.Windows.Forms.Padding(2);
			this.featureTree.Name = "o59043";
			this.featureTree.Size = new System.Drawing.Size(300, 195);
			this.featureTree.StateImageList = this.iconList;
			this.featureTree.TabIndex = 12;
			this.featureTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnFeatureTreeAfterSelect);
			// 
			// iconList
			// 
			this.iconList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("o59064.ImageStream")));
			this.iconList.TransparentColor = System.Drawing.Color.White;
			this.iconList.Images.SetKeyName(0, "o59109");
			this.iconList.Images.SetKeyName(1, "o59142");
			this.iconList.Images.SetKeyName(2, "o59181");
			this.iconList.Images.SetKeyName(3, "o59204");
			this.iconList.Images.SetKeyName(4, "o59227");
			this.iconList.Images.SetKeyName(5, "o59248");
			this.iconList.Images.SetKeyName(6, "o59265");
			// 
			// refreshButton
			// 
			this.refreshButton.Image = ((System.Drawing.Image)(IconResources.tick));
			this.refreshButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.refreshButton.Location = new System.Drawing.Point(341, 142);
			this.refreshButton.Margin = new System.Windows.Forms.Padding(2);
			this.refreshButton.Name = "o59290";
			this.refreshButton.Size = new System.Drawing.Size(293, 34);
			this.refreshButton.TabIndex = 13;
			this.refreshButton.Text = "o59321";
			this.refreshButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.refreshButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.refreshButton.UseVisualStyleBackColor = true;
			this.refreshButton.Click += new System.EventHandler(this.OnRefreshButtonClick);
			// 
			// browseButton
			// 
			this.browseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.browseButton.Image = ((System.Drawing.Image)(IconResources.refresh_reset));
			this.browseButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.browseButton.Location = new System.Drawing.Point(341, 303);
			this.browseButton.Margin = new System.Windows.Forms.Padding(2);
			this.browseButton.Name = "o59404";
			this.browseButton.Size = new System.Drawing.Size(177, 34);
			this.browseButton.TabIndex = 15;
			this.browseButton.Text = "o59443";
			this.browseButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.browseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.browseButton.UseVisualStyleBackColor = true;
			this.browseButton.Click += new System.EventHandler(this.OnBrowseButtonClick);
			// 
			// resetButton
			// 
			this.resetButton.Image = ((System.Drawing.Image)(IconResources.DeleteHS));
			this.resetButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.resetButton.Location = new System.Drawing.Point(341, 180);
			this.resetButton.Margin = new System.Windows.Forms.Padding(2);
			this.resetButton.Name = "o59500";
			this.resetButton.Size = new System.Drawing.Size(293, 34);
			this.resetButton.TabIndex = 14;
			this.resetButton.Text = "o59529";
			this.resetButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.resetButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.resetButton.UseVisualStyleBackColor = true;
			this.resetButton.Click += new System.EventHandler(this.OnResetButtonClick);
			// 
			// copyButton
			// 
			this.copyButton.Image = ((System.Drawing.Image)(IconResources.Expand_large));
			this.copyButton.Location = new System.Drawing.Point(12, 35);
			this.copyButton.Name = "o59624";
			this.copyButton.Size = new System.Drawing.Size(113, 21);
			this.copyButton.TabIndex = 1;
			this.copyButton.Text = "o59647";
			this.copyButton.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.copyButton.UseVisualStyleBackColor = true;
			this.copyButton.Click += new System.EventHandler(this.ShowContextMenu);
			// 
			// closeContextMenu
			// 
			this.closeContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeOneItem,
            this.closeAllItem,
            this.logItem,
            this.detailsSeparator,
            this.detailsItem});
			this.closeContextMenu.Name = "o59682";
			this.closeContextMenu.Size = new System.Drawing.Size(204, 98);
			this.closeContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnCloseMenuOpening);
			// 
			// closeOneItem
			// 
			this.closeOneItem.Name = "o59735";
			this.closeOneItem.Size = new System.Drawing.Size(203, 22);
			this.closeOneItem.Text = "o59782";
			this.closeOneItem.Click += new System.EventHandler(this.OnCloseOneItemClick);
			// 
			// closeAllItem
			// 
			this.closeAllItem.Name = "o59817";
			this.closeAllItem.Size = new System.Drawing.Size(203, 22);
			this.closeAllItem.Text = "o59864";
			this.closeAllItem.Click += new System.EventHandler(this.OnCloseAllItemClick);
			// 
			// logItem
			// 
			this.logItem.Name = "o59899";
			this.logItem.Size = new System.Drawing.Size(203, 22);
			this.logItem.Text = "o59958";
			this.logItem.Click += new System.EventHandler(this.OnLogItemClick);
			// 
			// detailsSeparator
			// 
			this.detailsSeparator.Name = "o59993";
			this.detailsSeparator.Size = new System.Drawing.Size(200, 6);
			// 
			// detailsItem
			// 
			this.detailsItem.Name = "o60032";
			this.detailsItem.Size = new System.Drawing.Size(203, 22);
			this.detailsItem.Text = "o60105";
			this.detailsItem.Click += new System.EventHandler(this.OnDetailsItemClick);
			// 
			// keyContextMenu
			// 
			this.keyContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.keyCopyItem,
            this.keyPasteItem,
            this.keyClearItem,
            this.keyFormatItem,
            this.keyUpperItem,
            this.keyLowerItem});
			this.keyContextMenu.Name = "o60150";
			this.keyContextMenu.Size = new System.Drawing.Size(187, 136);
			// 
			// keyCopyItem
			// 
			this.keyCopyItem.Name = "o60179";
			this.keyCopyItem.Size = new System.Drawing.Size(186, 22);
			this.keyCopyItem.Text = "o60240";
			this.keyCopyItem.Click += new System.EventHandler(this.SetExpiryInFifteenDays);
			// 
			// keyPasteItem
			// 
			this.keyPasteItem.Name = "o60277";
			this.keyPasteItem.Size = new System.Drawing.Size(186, 22);
			this.keyPasteItem.Text = "o60340";
			this.keyPasteItem.Click += new System.EventHandler(this.SetExpiryInOneMonth);
			// 
			// keyClearItem
			// 
			this.keyClearItem.Name = "o60377";
			this.keyClearItem.Size = new System.Drawing.Size(186, 22);
			this.keyClearItem.Text = "o60442";
			this.keyClearItem.Click += new System.EventHandler(this.SetExpiryInTwoMonths);
			// 
			// keyFormatItem
			// 
			this.keyFormatItem.Name = "o60481";
			this.keyFormatItem.Size = new System.Drawing.Size(186, 22);
			this.keyFormatItem.Text = "o60548";
			this.keyFormatItem.Click += new System.EventHandler(this.SetExpiryInThreeMonths);
			// 
			// keyUpperItem
			// 
			this.keyUpperItem.Name = "o60587";
			this.keyUpperItem.Size = new System.Drawing.Size(186, 22);
			this.keyUpperItem.Text = "o60654";
			this.keyUpperItem.Click += new System.EventHandler(this.SetExpiryInSixMonths);
			// 
			// keyLowerItem
			// 
			this.keyLowerItem.Name = "o60693";
			this.keyLowerItem.Size = new System.Drawing.Size(186, 22);
			this.keyLowerItem.Text = "o60754";
			this.keyLowerItem.Click += new System.EventHandler(this.SetExpiryInOneYear);
			// 
			// resultLabel
			// 
			this.resultLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.resultLabel.Font = new System.Drawing.Font("o56854", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.resultLabel.Location = new System.Drawing.Point(13, 659);
			this.resultLabel.Name = "o60789";
			this.resultLabel.Size = new System.Drawing.Size(886, 38);
			this.resultLabel.TabIndex = 19;
			this.resultLabel.Text = "o60814";
			this.resultLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// activationContextMenu
			// 
			this.activationContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.activateItem,
            this.deactivateItem,
            this.offlineItem,
            this.statusItem});
			this.activationContextMenu.Name = "o60827";
			this.activationContextMenu.Size = new System.Drawing.Size(234, 92);
			this.activationContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnActivationMenuOpening);
			// 
			// activateItem
			// 
			this.activateItem.Name = "o60852";
			this.activateItem.Size = new System.Drawing.Size(233, 22);
			this.activateItem.Text = "o60919";
			this.activateItem.Click += new System.EventHandler(this.OnActivateItemClick);
			// 
			// deactivateItem
			// 
			this.deactivateItem.Name = "o60956";
			this.deactivateItem.Size = new System.Drawing.Size(233, 22);
			this.deactivateItem.Text = "o61041";
			this.deactivateItem.Click += new System.EventHandler(this.OnDeactivateItemClick);
			// 
			// offlineItem
			// 
			this.offlineItem.Name = "o61098";
			this.offlineItem.Size = new System.Drawing.Size(233, 22);
			this.offlineItem.Text = "o61163";
			this.offlineItem.Click += new System.EventHandler(this.OnOfflineItemClick);
			// 
			// statusItem
			// 
			this.statusItem.Name = "o61198";
			this.statusItem.Size = new System.Drawing.Size(233, 22);
			this.statusItem.Text = "o61281";
			this.statusItem.Click += new System.EventHandler(this.OnStatusItemClick);
			// 
			// signatureLabel
			// 
			this.signatureLabel.Location = new System.Drawing.Point(245, 512);
			this.signatureLabel.Name = "o61336";
			this.signatureLabel.Size = new System.Drawing.Size(42, 18);
			this.signatureLabel.TabIndex = 9;
			this.signatureLabel.Text = "o61349";
			// 
			// generateButton
			// 
			this.generateButton.Font = new System.Drawing.Font("o56854", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.generateButton.Image = ((System.Drawing.Image)(IconResources.key));
			this.generateButton.Location = new System.Drawing.Point(70, 504);
			this.generateButton.Name = "o61360";
			this.generateButton.Size = new System.Drawing.Size(106, 29);
			this.generateButton.TabIndex = 7;
			this.generateButton.Text = "o61383";
			this.generateButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.generateButton.UseVisualStyleBackColor = true;
			this.generateButton.Click += new System.EventHandler(this.OnGenerateClick);
			// 
			// activateButton
			// 
			this.activateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.activateButton.Image = ((System.Drawing.Image)(IconResources.Expand_large));
			this.activateButton.Location = new System.Drawing.Point(732, 511);
			this.activateButton.Name = "o61402";
			this.activateButton.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
			this.activateButton.Size = new System.Drawing.Size(164, 22);
			this.activateButton.TabIndex = 13;
			this.activateButton.Text = "o61425";
			this.activateButton.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			this.activateButton.UseVisualStyleBackColor = true;
			this.activateButton.Click += new System.EventHandler(this.OnActivateButtonClick);
			// 
			// testLabel
			// 
			this.testLabel.Font = new System.Drawing.Font("o56854", 7F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.testLabel.Location = new System.Drawing.Point(376, 502);
			this.testLabel.Name = "o61466";
			this.testLabel.Size = new System.Drawing.Size(297, 32);
			this.testLabel.TabIndex = 12;
			this.testLabel.Text = "o61479";
			// 
			// hintTips
			// 
			this.hintTips.AutoPopDelay = 20000;
			this.hintTips.InitialDelay = 500;
			this.hintTips.ReshowDelay = 100;
			this.hintTips.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			this.hintTips.ToolTipTitle = "o61645";
			this.hintTips.Popup += new System.Windows.Forms.PopupEventHandler(this.OnHintPopup);
			// 
			// nextButton
			// 
			this.nextButton.Image = ((System.Drawing.Image)(IconResources.CopyHS));
			this.nextButton.Location = new System.Drawing.Point(293, 507);
			this.nextButton.Name = "o61686";
			this.nextButton.Size = new System.Drawing.Size(27, 22);
			this.nextButton.TabIndex = 10;
			this.nextButton.UseVisualStyleBackColor = true;
			this.nextButton.Click += new System.EventHandler(this.OnNextButtonClick);
			// 
			// backButton
			// 
			this.backButton.Image = ((System.Drawing.Image)(IconResources.saveHS));
			this.backButton.Location = new System.Drawing.Point(326, 507);
			this.backButton.Name = "o61723";
			this.backButton.Size = new System.Drawing.Size(26, 22);
			this.backButton.TabIndex = 11;
			this.backButton.UseVisualStyleBackColor = true;
			this.backButton.Click += new System.EventHandler(this.OnBackButtonClick);
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.closeButton.AutoSize = true;
			this.closeButton.Image = ((System.Drawing.Image)(IconResources.validate_deactivation_code));
			this.closeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.closeButton.Location = new System.Drawing.Point(329, 627);
			this.closeButton.Name = "o61754";
			this.closeButton.Size = new System.Drawing.Size(197, 29);
			this.closeButton.TabIndex = 17;
			this.closeButton.Text = "o61809";
			this.closeButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += new System.EventHandler(this.OnCloseButtonClick);
			// 
			// startupContextMenu
			// 
			this.startupContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startupAddItem,
            this.startupRemoveItem,
            this.clearLogItem,
            this.startupSeparator,
            this.startupToggleItem});
			this.startupContextMenu.Name = "o59682";
			this.startupContextMenu.Size = new System.Drawing.Size(204, 98);
			this.startupContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnStartupMenuOpening);
			// 
			// startupAddItem
			// 
			this.startupAddItem.Name = "o61862";
			this.startupAddItem.Size = new System.Drawing.Size(203, 22);
			this.startupAddItem.Text = "o59782";
			this.startupAddItem.Click += new System.EventHandler(this.OnStartupAddItemClick);
			// 
			// startupRemoveItem
			// 
			this.startupRemoveItem.Name = "o61899";
			this.startupRemoveItem.Size = new System.Drawing.Size(203, 22);
			this.startupRemoveItem.Text = "o59864";
			this.startupRemoveItem.Click += new System.EventHandler(this.OnStartupRemoveItemClick);
			// 
			// clearLogItem
			// 
			this.clearLogItem.Name = "o61936";
			this.clearLogItem.Size = new System.Drawing.Size(203, 22);
			this.clearLogItem.Text = "o59958";
			this.clearLogItem.Click += new System.EventHandler(this.OnClearLogItemClick);
			// 
			// startupSeparator
			// 
			this.startupSeparator.Name = "o61975";
			this.startupSeparator.Size = new System.Drawing.Size(200, 6);
			// 
			// startupToggleItem
			// 
			this.startupToggleItem.Name = "o62016";
			this.startupToggleItem.Size = new System.Drawing.Size(203, 22);
			this.startupToggleItem.Text = "o60105";
			this.startupToggleItem.Click += new System.EventHandler(this.OnStartupToggleItemClick);
			// 
			// installButton
			// 
			this.installButton.Image = ((System.Drawing.Image)(IconResources.saveHS));
			this.installButton.Location = new System.Drawing.Point(368, 34);
			this.installButton.Name = "o62055";
			this.installButton.Size = new System.Drawing.Size(26, 22);
			this.installButton.TabIndex = 3;
			this.installButton.UseVisualStyleBackColor = true;
			this.installButton.Click += new System.EventHandler(this.OnInstallButtonClick);
			// 
			// uninstallButton
			// 
			this.uninstallButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.uninstallButton.AutoSize = true;
			this.uninstallButton.Image = ((System.Drawing.Image)(IconResources.validate_key));
			this.uninstallButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.uninstallButton.Location = new System.Drawing.Point(177, 627);
			this.uninstallButton.Name = "o62130";
			this.uninstallButton.Size = new System.Drawing.Size(146, 29);
			this.uninstallButton.TabIndex = 16;
			this.uninstallButton.Text = "o62167";
			this.uninstallButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.uninstallButton.UseVisualStyleBackColor = true;
			this.uninstallButton.Click += new System.EventHandler(this.OnValidateClick);
			// 
			// updateButton
			// 
			this.updateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.updateButton.AutoSize = true;
			this.updateButton.Image = ((System.Drawing.Image)(IconResources.view_license_settings));
			this.updateButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.updateButton.Location = new System.Drawing.Point(12, 627);
			this.updateButton.Name = "o62214";
			this.updateButton.Size = new System.Drawing.Size(159, 29);
			this.updateButton.TabIndex = 15;
			this.updateButton.Text = "o62259";
			this.updateButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.updateButton.UseVisualStyleBackColor = true;
			this.updateButton.Click += new System.EventHandler(this.OnUpdateButtonClick);
			// 
			// serialLabel
			// 
			this.serialLabel.AutoSize = true;
			this.serialLabel.Font = new System.Drawing.Font("o56854", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.serialLabel.Location = new System.Drawing.Point(12, 68);
			this.serialLabel.Name = "o62302";
			this.serialLabel.Size = new System.Drawing.Size(413, 13);
			this.serialLabel.TabIndex = 4;
			this.serialLabel.Text = "o62317";
			// 
			// keyLabel
			// 
			this.keyLabel.AutoSize = true;
			this.keyLabel.Font = new System.Drawing.Font("o56854", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.keyLabel.Location = new System.Drawing.Point(13, 512);
			this.keyLabel.Name = "o62451";
			this.keyLabel.Size = new System.Drawing.Size(50, 13);
			this.keyLabel.TabIndex = 6;
			this.keyLabel.Text = "o62466";
			this.keyLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// statusLabel
			// 
			this.statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.statusLabel.AutoSize = true;
			this.statusLabel.Font = new System.Drawing.Font("o56854", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.statusLabel.Location = new System.Drawing.Point(535, 635);
			this.statusLabel.Name = "o62483";
			this.statusLabel.Size = new System.Drawing.Size(290, 13);
			this.statusLabel.TabIndex = 18;
			this.statusLabel.Text = "o62498";
			// 
			// LicenseGeneratorForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(909, 706);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.serialLabel);
			this.Controls.Add(this.installButton);
			this.Controls.Add(this.mainMenu);
			this.Controls.Add(this.serialTextBox);
			this.Controls.Add(this.mainTabs);
			this.Controls.Add(this.copyButton);
			this.Controls.Add(this.productComboBox);
			this.Controls.Add(this.resultLabel);
			this.Controls.Add(this.updateButton);
			this.Controls.Add(this.uninstallButton);
			this.Controls.Add(this.keyLabel);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.testLabel);
			this.Controls.Add(this.generateButton);
			this.Controls.Add(this.signatureLabel);
			this.Controls.Add(this.codesCountUpDown);
			this.Controls.Add(this.activateButton);
			this.Controls.Add(this.backButton);
			this.Controls.Add(this.nextButton);
			this.MainMenuStrip = this.mainMenu;
			this.MinimumSize = new System.Drawing.Size(720, 603);
			this.Name = "o62595";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "o211";
			this.Load += new System.EventHandler(this.OnMainFormLoad);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnMainFormClosing);
			this.mainMenu.ResumeLayout(false);
			this.mainMenu.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.codesCountUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupLengthUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.minLengthUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.maxLengthUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.prefixLengthUpDown)).EndInit();
			this.listContextMenu.ResumeLayout(false);
			this.resultContextMenu.ResumeLayout(false);
			this.mainTabs.ResumeLayout(false);
			this.generateTab.ResumeLayout(false);
			this.clientGroup.ResumeLayout(false);
			this.clientGroup.PerformLayout();
			this.serverGroup.ResumeLayout(false);
			this.serverGroup.PerformLayout();
			this.notesGroup.ResumeLayout(false);
			this.notesGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.maxUsersUpDown)).EndInit();
			this.exportGroup.ResumeLayout(false);
			this.exportGroup.PerformLayout();
			this.trialGroup.ResumeLayout(false);
			this.trialGroup.PerformLayout();
			this.serialGroup.ResumeLayout(false);
			this.serialGroup.PerformLayout();
			this.pricingGroup.ResumeLayout(false);
			this.pricingGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.historyUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.retryUpDown)).EndInit();
			this.regionGroup.ResumeLayout(false);
			this.regionGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.offlineDaysUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trialDaysUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.expiryDaysUpDown)).EndInit();
			this.productGroup.ResumeLayout(false);
			this.optionsTab.ResumeLayout(false);
			this.optionsTab.PerformLayout();
			this.logGroup.ResumeLayout(false);
			this.logGroup.PerformLayout();
			this.hardwareGroup.ResumeLayout(false);
			this.hardwareGroup.PerformLayout();
			this.ownerGroup.ResumeLayout(false);
			this.ownerGroup.PerformLayout();
			this.validateTab.ResumeLayout(false);
			this.validateTab.PerformLayout();
			this.settingsTab.ResumeLayout(false);
			this.aboutTab.ResumeLayout(false);
			this.aboutTab.PerformLayout();
			this.advancedTab.ResumeLayout(false);
			this.advancedTab.PerformLayout();
			this.closeContextMenu.ResumeLayout(false);
			this.keyContextMenu.ResumeLayout(false);
			this.activationContextMenu.ResumeLayout(false);
			this.startupContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
