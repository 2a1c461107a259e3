using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using App;
using LogicNP.CryptoLicensing;
using Npgsql;
using Xunit;

// The screens of the program (issues 6 and 7), driven through their own controls and handlers.
// Only paths that open no modal dialog are taken.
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
    public void MainFormRemovingTheActiveUserDataClassLeavesADefaultPlugin()
    {
        CryptoLicenseGenerator generator = NewGenerator();
        LicenseItem item = new LicenseItem("App.NoteState, App", generator);
        generator.Classes.Add(item);
        generator.ActiveUserDataPlugin = (CryptoLicenseGeneratorUserDataPlugin)item.Plugin;
        using (MainForm form = new MainForm())
        {
            form.LicenseGenerator = generator;
            form.Show();
            ListBox classes = Get<ListBox>(form, "listBoxClasses");
            classes.SelectedIndex = 0;
            Call(form, "toolStripMenuItemRemoveClass_Click");
            Assert.Empty(generator.Classes);
            Assert.Equal(0, classes.Items.Count);
            Assert.NotNull(generator.ActiveUserDataPlugin);
            Assert.NotSame(item.Plugin, generator.ActiveUserDataPlugin);
        }
    }

    [Fact]
    public void LicenseSettingsFormSavesIntoTheProfileAndShowsItAgain()
    {
        CryptoLicenseGenerator generator = NewGenerator();
        Profile profile = generator.AddNewProfile("p");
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

    [Fact]
    public void HttpPluginSettingsGoThroughXmlAndShowLockedInTheEvaluation()
    {
        CryptoLicenseGenerator generator = NewGenerator();
        ActivationSettingsPlugin saved = (ActivationSettingsPlugin)new LicenseItem("App.ActivationSettingsPlugin, App", generator).Plugin;
        saved.url = "http://127.0.0.1/page";
        saved.entries = new[] { "code={LicenseCode}", "user={UserData}" };
        XmlDocument doc = new XmlDocument();
        XmlNode node = doc.AppendChild(doc.CreateElement("Plugin"));
        saved.SaveSettings(node);

        ActivationSettingsPlugin loaded = (ActivationSettingsPlugin)new LicenseItem("App.ActivationSettingsPlugin, App", generator).Plugin;
        loaded.LoadSettings(node);
        Assert.Equal(saved.url, loaded.url);
        Assert.Equal(saved.entries, loaded.entries);
        using (Form form = Host(loaded.GetSettingsUI()))
        {
            TextBox url = Get<TextBox>(loaded.GetSettingsUI(), "urlTextBox");
            Assert.Equal(saved.url, url.Text);
            Assert.False(url.Enabled);
        }
    }

    [Fact]
    public void HttpPluginPostsEachCodeAndARefusalStopsTheGeneration()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string page = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        List<string> posts = new List<string>();
        using (HttpListener listener = new HttpListener())
        {
            listener.Prefixes.Add(page);
            listener.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    HttpListenerContext c = listener.GetContext();
                    lock (posts)
                        posts.Add(new StreamReader(c.Request.InputStream).ReadToEnd());
                    bool refuse = c.Request.Url.AbsolutePath.Contains("refuse");
                    c.Response.StatusCode = refuse ? 500 : 200;
                    byte[] body = Encoding.UTF8.GetBytes(refuse ? "no" : "OK");
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            });

            CryptoLicenseGenerator generator = NewGenerator();
            LicenseItem item = new LicenseItem("App.ActivationSettingsPlugin, App", generator);
            ActivationSettingsPlugin plugin = (ActivationSettingsPlugin)item.Plugin;
            plugin.IsEnabled = true;
            plugin.url = page;
            plugin.entries = new[] { "code={LicenseCode}" };
            generator.Classes.Add(item);
            generator.CodesToGenerate = 2;
            string[] codes = generator.Generate().Split(new[] { "\r\n" }, StringSplitOptions.None);
            Assert.Equal(new[] { "code=" + Uri.EscapeDataString(codes[0]), "code=" + Uri.EscapeDataString(codes[1]) }, posts);

            plugin.url = page + "refuse";
            Assert.ThrowsAny<Exception>(() => generator.Generate());
        }
    }

    [Fact]
    public void PrimaryDBWorkerAddsLicensesToTheDatabase()
    {
        PrimaryDBWorker worker = (PrimaryDBWorker)new PrimaryDBWorkerPlugin().GetDBWorker();
        worker.InitializeDatabase();
        Assert.True(worker.IsDatabaseInitialized());
        string company = "O'Brien'); DROP TABLE licenses; -- " + Guid.NewGuid();
        worker.AddLicense("CODE", company, "notes");
        using (NpgsqlConnection connection = new NpgsqlConnection(worker.ConnectionString))
        {
            connection.Open();
            NpgsqlCommand command = new NpgsqlCommand("SELECT code || '/' || notes FROM licenses WHERE company = @company", connection);
            command.Parameters.AddWithValue("company", company);
            Assert.Equal("CODE/notes", command.ExecuteScalar());
        }
    }

    [Fact]
    public void NoteTypedInTheEditorBecomesTheUserDataOfTheLicense()
    {
        CryptoLicenseGenerator generator = NewGenerator();
        NoteState note = (NoteState)new LicenseItem("App.NoteState, App", generator).Plugin;
        ((NoteEditorControl)note.GetUserDataUI()).Editor.Text = "Order 42";
        generator.ActiveUserDataPlugin = note;
        string code = generator.Generate();
        Assert.Equal("Order 42", new CryptoLicense(code, generator.GetValidationKey()).UserData);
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
        LicenseSettingsPanel2 panel = new LicenseSettingsPanel2();
        panel.Plugin = plugin;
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
