using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using App;
using LogicNP.CryptoLicensing;
using Npgsql;
using Xunit;

// The screens of the program, driven through their own controls and handlers; modal windows
// and message boxes are answered by Answering. The evaluation edition refuses classes, so a
// plugin is made and called on its own, never put into a project.
public class AppScreensTests
{
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    private static T Get<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, Any).GetValue(o);
    }

    private static void Call(object o, string method)
    {
        MethodInfo m = o.GetType().GetMethod(method, Any);
        m.Invoke(o, m.GetParameters().Length == 0 ? null : new object[] { null, EventArgs.Empty });
    }

    // Shows a page in a window, which runs its Load handler.
    private static Form Host(Control page)
    {
        Form form = new Form();
        form.Controls.Add(page);
        form.Show();
        return form;
    }

    // Runs action; each modal window that it opens goes to answer, and each message box is read
    // and closed. Returns the texts of the message boxes.
    private static List<string> Answering(Action action, Action<Form> answer = null)
    {
        List<string> shown = new List<string>();
        List<Form> answered = new List<Form>();
        FieldInfo text = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic).GetField("msgbox_text", Any);
        using (Timer timer = new Timer())
        {
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !answered.Contains(f)).ToArray())
                {
                    answered.Add(form);
                    if (!text.DeclaringType.IsInstanceOfType(form))
                        answer(form);
                    else
                    {
                        shown.Add((string)text.GetValue(form));
                        form.Close();
                    }
                }
            };
            timer.Start();
            action();
        }
        return shown;
    }

    private static CryptoLicenseGenerator NewGenerator()
    {
        CryptoLicenseGenerator generator = new CryptoLicenseGenerator();
        generator.KeyList.Add(384, "a");
        return generator;
    }

    private static string TempFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    [Fact]
    public void MainFormKeepsTheLastKeyPairAndSetsTheActiveOne()
    {
        CryptoLicenseGenerator generator = NewGenerator();
        using (MainForm form = new MainForm())
        {
            form.LicenseGenerator = generator;
            form.Show();
            // The list takes a selection only once its page is shown.
            Get<TabControl>(form, "tabControl").SelectedTab = Get<TabPage>(form, "tabPageKeyPairs");
            ListView list = Get<ListView>(form, "listViewKeyPairs");
            list.Items[0].Selected = true;
            Call(form, "toolStripMenuItemRemove_Click");
            Assert.Equal(1, generator.KeyList.Count);

            // Added as the add handler does once the dialog gives a strength and name.
            generator.KeyList.Add(384, "b");
            Call(form, "UpdateService");
            list.Items[1].Selected = true;
            Call(form, "toolStripMenuItemEnable_Click");
            Assert.Equal(1, generator.ActiveKeyIndex);
            Assert.Equal(0, list.Items[1].ImageIndex);
            Assert.NotEqual(0, list.Items[0].ImageIndex);
        }
    }

    [Fact]
    public void MainFormRandomizationSampleFollowsByteCountAndBoost()
    {
        CryptoLicenseGenerator generator = NewGenerator();
        using (MainForm form = new MainForm())
        {
            form.LicenseGenerator = generator;
            form.Show();
            NumericUpDown bytes = Get<NumericUpDown>(form, "numericUpDownNumberOfRandomBytes");
            Label sample = Get<Label>(form, "labelRandomization");
            bytes.Value = 3;
            string three = sample.Text;
            bytes.Value = 8;
            Assert.Equal(8, generator.NumberOfRandomBytes);
            Assert.NotEqual(three, sample.Text);
            string eight = sample.Text;
            Get<CheckBox>(form, "checkBoxBoostRandomization").Checked = true;
            Assert.True(generator.BoostRandomization);
            Assert.NotEqual(eight, sample.Text);
        }
    }

    [Fact]
    public void MainFormRefusesToAddAClassInTheEvaluation()
    {
        CryptoLicenseGenerator generator = NewGenerator();
        using (MainForm form = new MainForm())
        {
            form.LicenseGenerator = generator;
            form.Show();
            Assert.Single(Answering(() => Call(form, "toolStripMenuItemAddFromFile_Click")));
            Assert.Empty(generator.Classes);
        }
    }

    [Fact]
    public void LicenseSettingsFormSavesIntoTheProfileAndShowsItAgain()
    {
        CryptoLicenseGenerator generator = NewGenerator();
        Profile profile = generator.Profiles[0];
        using (LicenseSettingsForm form = new LicenseSettingsForm())
        {
            form.licenseGenerator = generator;
            form.LicenseProfile = profile;
            form.Show();
            Get<CheckBox>(form, "checkBoxOfflineActivation").Checked = true;
            Get<TextBox>(form, "textBoxActivationKeyCount").Text = "7";
            Get<ComboBox>(form, "comboBoxSerialFormat").SelectedIndex = 2;
            Get<NumericUpDown>(form, "numericUpDownMinimumRunTimeDays").Value = 365;
        }
        Assert.True(profile.OfflineActivation);
        Assert.Equal(7, profile.ActivationKeyCount);
        Assert.Equal(SerialValidationMode.Alphabetic, profile.SerialValidationMode);
        Assert.Equal(365, profile.MinimumRunTimeDays);
        using (LicenseSettingsForm form = new LicenseSettingsForm())
        {
            form.licenseGenerator = generator;
            form.LicenseProfile = profile;
            form.Show();
            Assert.Equal("7", Get<TextBox>(form, "textBoxActivationKeyCount").Text);
            Assert.Equal(2, Get<ComboBox>(form, "comboBoxSerialFormat").SelectedIndex);
            Assert.Equal(365m, Get<NumericUpDown>(form, "numericUpDownMinimumRunTimeDays").Value);
            // The per-machine option is offered with offline activation only.
            Assert.True(Get<CheckBox>(form, "checkBoxGetLicenseFromProfileReturnsSameLicensePerMachine").Enabled);
        }
    }

    [Fact]
    public void ImportFormListsTheMachineCodesImportedAndSkipsABadLine()
    {
        string file = Path.GetTempFileName();
        string first = Convert.ToBase64String(new byte[] { 1, 2, 3 });
        File.WriteAllLines(file, new[] { first, "not a machine code!", Convert.ToBase64String(new byte[] { 4, 5, 6 }) });
        using (LicenseGeneratorForm owner = new LicenseGeneratorForm(null))
        {
            Assert.Equal(1, owner.Settings.ImportMachineCodes(file));
            using (ImportForm form = new ImportForm(owner, ImportFlags.KeyFilePage | ImportFlags.TransferPage | ImportFlags.AutoSelectPage))
            {
                form.Show();
                Assert.Equal(2, form.ItemList.Items.Count);
                Assert.Same(form.OpenPage, form.Tabs.SelectedTab);
                Assert.Equal(first, form.SelectedPath);
                Assert.True(form.OkButton.Enabled);
            }
        }
    }

    [Fact]
    public void CustomerDeployedServiceCopiesTheTemplatesAndLocksTheHostLicense()
    {
        string templates = TempFolder(), output = TempFolder();
        File.WriteAllText(Path.Combine(templates, "service.config"), "settings");
        CryptoLicenseGenerator generator = NewGenerator();
        LicenseServiceSettings settings = new LicenseServiceSettings();
        settings.Type = LicenseServiceType.CustomerDeployed;
        settings.TemplateFolder = templates;
        settings.OutputFolder = output;
        settings.HostMachineCode = Convert.ToBase64String(new byte[] { 9, 8, 7, 6 });
        using (LicenseGeneratorForm2 form = new LicenseGeneratorForm2())
        {
            form.LicenseGenerator = generator;
            // No listen address: the host's license is made, then the service stops short.
            Assert.False(form.GenerateLicenseFiles(settings));
        }
        Assert.Equal("settings", File.ReadAllText(Path.Combine(output, "service.config")));
        Assert.Equal(settings.HostMachineCode, generator.MachineCodeAsString);
    }

    private static T Reload<T>(T saved) where T : CryptoLicenseGeneratorPlugin, new()
    {
        XmlDocument doc = new XmlDocument();
        XmlNode node = doc.AppendChild(doc.CreateElement("Class"));
        saved.SaveSettings(node);
        T loaded = saved.Generator.CreatePlugin<T>();
        loaded.LoadSettings(node);
        return loaded;
    }

    [Fact]
    public void PluginSettingsGoThroughXml()
    {
        LicenseSettingsPlugin keys = NewGenerator().CreatePlugin<LicenseSettingsPlugin>();
        keys.IsEnabled = false;
        keys.TemplatePath = "private.snk";
        keys.OutputPath = "public.snk";
        keys.OutputKind = OutputMode.InMemory;
        keys.WriteBehavior = WriteMode.VBPowerPacks;
        LicenseSettingsPlugin keysLoaded = Reload(keys);
        Assert.False(keysLoaded.IsEnabled);
        Assert.Equal(new object[] { "private.snk", "public.snk", OutputMode.InMemory, WriteMode.VBPowerPacks },
            new object[] { keysLoaded.TemplatePath, keysLoaded.OutputPath, keysLoaded.OutputKind, keysLoaded.WriteBehavior });

        ActivationSettingsPlugin http = NewGenerator().CreatePlugin<ActivationSettingsPlugin>();
        http.url = "http://127.0.0.1/page";
        http.entries = new[] { "code={LicenseCode}", "user={UserData}" };
        ActivationSettingsPlugin httpLoaded = Reload(http);
        Assert.Equal(http.url, httpLoaded.url);
        Assert.Equal(http.entries, httpLoaded.entries);
    }

    [Fact]
    public void HttpPluginIsLockedAndOffInTheEvaluation()
    {
        CryptoLicenseGenerator generator = NewGenerator();
        ActivationSettingsPlugin plugin = (ActivationSettingsPlugin)new LicenseItem("App.ActivationSettingsPlugin, App", generator).Plugin;
        // Nothing listens there: a post would fail and stop the generation.
        plugin.url = "http://127.0.0.1:9/";
        plugin.entries = new[] { "code={LicenseCode}" };
        using (Form form = Host(plugin.GetSettingsUI()))
        {
            Assert.False(Get<TextBox>(plugin.GetSettingsUI(), "urlTextBox").Enabled);
            Assert.False(Get<CheckBox>(plugin.GetSettingsUI(), "enabledCheckBox").Checked);
        }
        generator.Generate();
        plugin.OnAfterGenerate();
    }

    private static object Scalar(string connectionString, string sql)
    {
        using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
        {
            connection.Open();
            return new NpgsqlCommand(sql, connection).ExecuteScalar();
        }
    }

    [Fact]
    public void MainWindowAddsGeneratedCodesToAFreshDatabase()
    {
        PrimaryDBWorker worker = (PrimaryDBWorker)new PrimaryDBWorkerPlugin().GetDBWorker();
        string schema = "fresh" + Guid.NewGuid().ToString("N");
        Scalar(worker.ConnectionString, "CREATE SCHEMA " + schema);
        worker.ConnectionString += ";Search Path=" + schema;
        using (LicenseGeneratorForm form = new LicenseGeneratorForm(null))
        {
            form.Generator = NewGenerator();
            form.Generator.UserFields.Company = "O'Brien'); DROP TABLE licenses; --";
            form.Generator.UserFields.Notes = "notes";
            List<string> shown = Answering(() => typeof(LicenseGeneratorForm).GetMethod("AddToDatabase", Any).Invoke(form, new object[] { worker, "A\r\nB" }));
            Assert.Empty(shown);
        }
        Assert.Equal("A O'Brien'); DROP TABLE licenses; -- notes,B O'Brien'); DROP TABLE licenses; -- notes",
            Scalar(worker.ConnectionString, "SELECT string_agg(concat_ws(' ', code, company, notes), ',' ORDER BY id) FROM licenses"));
        Scalar(worker.ConnectionString, "DROP SCHEMA " + schema + " CASCADE");
    }

    [Fact]
    public void ExportWithAnEmptyPathShowsItsErrorAndTheProgramGoesOn()
    {
        using (LicenseGeneratorForm form = new LicenseGeneratorForm(null))
        {
            form.Generator = NewGenerator();
            List<string> shown = Answering(() => Call(form, "OnReportsItemClick"), f =>
            {
                ImportForm export = (ImportForm)f;
                export.Tabs.SelectedTab = export.SavePage;
                export.PathBox.Text = string.Empty;
                export.DialogResult = DialogResult.OK;
            });
            Assert.StartsWith(ErrorMessages.ExportErrorPrefix, Assert.Single(shown));
        }
    }

    [Fact]
    public void NewProjectsProfileSettingsOpenFromTheMenuAndTheButton()
    {
        using (LicenseGeneratorForm form = new LicenseGeneratorForm(null))
        {
            Call(form, "OnEditMenuItemClick"); // File > New
            List<Profile> opened = new List<Profile>();
            Answering(() => { Call(form, "OnSendItemClick"); Call(form, "OnUpdateButtonClick"); }, f =>
            {
                opened.Add(((LicenseSettingsForm)f).LicenseProfile);
                f.Close();
            });
            Assert.Equal(new[] { form.Generator.Profiles[0], form.Generator.Profiles[0] }, opened);
        }
    }

    [Fact]
    public void OpenAgainReopensTheLastProjectAndRefusesWhatTheEditionRefuses()
    {
        string path = Path.GetTempFileName();
        CryptoLicenseGenerator generator = NewGenerator();
        generator.Name = "Saved";
        generator.ProjectFilePath = path;
        using (LicenseGeneratorForm form = new LicenseGeneratorForm(null))
        {
            form.Generator = generator;
            Call(form, "OnHelpMenuItemClick"); // Save
            generator.Name = "Changed";
            Call(form, "OnRefreshItemClick");
            Assert.Equal("Saved", form.Generator.Name);

            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            ((XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement("Class"))).SetAttribute("Type", "App.NoteState, App");
            doc.Save(path);
            CryptoLicenseGenerator open = form.Generator;
            Assert.EndsWith(ErrorMessages.PluginsEnterpriseOnly, Assert.Single(Answering(() => Call(form, "OnRefreshItemClick"))));
            Assert.Same(open, form.Generator);
        }
        File.Delete(path);
    }

    [Fact]
    public void NoteTypedInTheEditorIsThePluginsUserData()
    {
        CryptoLicenseGenerator generator = NewGenerator();
        NoteState note = (NoteState)new LicenseItem("App.NoteState, App", generator).Plugin;
        ((NoteEditorControl)note.GetUserDataUI()).Editor.Text = "Order 42";
        Assert.Equal("Order 42", note.GetUserData());
    }

    [Fact]
    public void NumericValuePanelGivesTheValueBytes()
    {
        NumericValuePlugin plugin = new NumericValuePlugin();
        NumericValuePanel panel = (NumericValuePanel)plugin.CreateConfigControl();
        Assert.Same(panel, plugin.CreateConfigControl());
        panel.valueInput.Value = 200;
        Assert.Equal(new byte[] { 200 }, plugin.GetValueBytes());
    }

    [Fact]
    public void OptionsControlShowsAndEditsTheKeyFileSettings()
    {
        LicenseSettingsPlugin settings = NewGenerator().CreatePlugin<LicenseSettingsPlugin>();
        settings.OutputKind = OutputMode.InMemory;
        settings.TemplatePath = "private.snk";
        Control page = settings.GetSettingsUI();
        using (Form form = Host(page))
        {
            Assert.True(Get<RadioButton>(page, "radioButtonPrivateInMemory").Checked);
            Assert.Equal("private.snk", Get<TextBox>(page, "textBoxPrivateKeyFilePath").Text);
            Get<RadioButton>(page, "radioButtonPublicVBPowerPacks").Checked = true;
            Assert.Equal(WriteMode.VBPowerPacks, settings.WriteBehavior);
            Get<RadioButton>(page, "radioButtonPrivateInFile").Checked = true;
            Assert.Equal(OutputMode.InFile, settings.OutputKind);
        }
    }

    [Fact]
    public void PreviewControlShowsTheActivationRequestCode()
    {
        CryptoLicenseGenerator generator = NewGenerator();
        PreviewSettings settings = generator.CreatePlugin<PreviewSettings>();
        Control page = settings.GetSettingsUI();
        using (Form form = Host(page))
            Assert.EndsWith(Convert.ToBase64String(generator.GetLocalMachineCode()), Get<Label>(page, "label1").Text);
    }

    [Fact]
    public void PropertyGridEditsTheUserDataProperties()
    {
        PropertiesPlugin plugin = NewGenerator().CreatePlugin<PropertiesPlugin>();
        plugin.CompanyName = "Example";
        plugin.CustomProperties.Add(new Property("Seats", LogicNP.CryptoLicensing.PropertyType.Int, 5));
        plugin.CustomProperties.Add(new Property("Until", LogicNP.CryptoLicensing.PropertyType.Date, DateTime.Today));
        LicenseSettingsPanel2 panel = (LicenseSettingsPanel2)plugin.GetUserDataUI();
        using (Form form = Host(panel))
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(panel.Grid.SelectedObject);
            properties["Seats"].SetValue(panel.Grid.SelectedObject, 7);
            Assert.Equal(7, properties["Seats"].GetValue(panel.Grid.SelectedObject));
            Assert.StartsWith("Seats=7", panel.InfoLabel.Text);
            Assert.IsType<DateEditor>(properties["Until"].GetEditor(typeof(System.Drawing.Design.UITypeEditor)));
        }
    }
}
