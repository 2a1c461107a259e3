using System;
using System.Reflection;
using App;
using LogicNP.CryptoLicensing;
using Xunit;

// The main window is reached by reflection: the test project has no reference to Windows Forms.
public class AppMainFormTests
{
    private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
    private static readonly Type FormType = typeof(StringLookup).Assembly.GetType("App.LicenseGeneratorForm");

    private static IDisposable NewForm()
    {
        IDisposable form = (IDisposable)FormType.GetConstructor(Private, null, new[] { typeof(string) }, null).Invoke(new object[] { null });
        CryptoLicenseGenerator generator = new CryptoLicenseGenerator();
        generator.KeyList.Add(384, "key");
        FormType.GetField("Generator", Private).SetValue(form, generator);
        return form;
    }

    private static object Control(object form, string name)
    {
        return FormType.GetField(name, Private).GetValue(form);
    }

    // The most derived property of that name (CheckedListBox hides Items).
    private static PropertyInfo Property(object c, string property)
    {
        foreach (PropertyInfo p in c.GetType().GetProperties())
            if (p.Name == property)
                return p;
        throw new MissingMemberException(property);
    }

    private static object Get(object form, string control, string property)
    {
        object c = Control(form, control);
        return Property(c, property).GetValue(c);
    }

    private static void Set(object form, string control, string property, object value)
    {
        object c = Control(form, control);
        Property(c, property).SetValue(c, value);
    }

    private static object Call(object target, string method, params object[] args)
    {
        foreach (MethodInfo m in target.GetType().GetMethods())
            if (m.Name == method && m.GetParameters().Length == args.Length)
                return m.Invoke(target, args);
        throw new MissingMethodException(method);
    }

    private static void Click(object form, string handler)
    {
        FormType.GetMethod(handler, Private).Invoke(form, new object[] { null, EventArgs.Empty });
    }

    [Fact]
    public void CodeGeneratedFromTheFormValidatesWithItsSettings()
    {
        using (IDisposable form = NewForm())
        {
            object features = Control(form, "productsList");
            for (int i = 0; i < 3; i++)
                Call(Get(form, "productsList", "Items"), "Add", "feature");
            Call(features, "SetItemChecked", 2, true);
            Set(form, "maxUsersCheckBox", "Checked", true);
            Set(form, "maxUsersUpDown", "Value", 5m);

            Click(form, "OnGenerateClick");
            Assert.NotEqual(string.Empty, Get(form, "serialTextBox", "Text"));

            // The settings are cleared; validating the code fills them in again.
            Call(features, "SetItemChecked", 2, false);
            Set(form, "maxUsersCheckBox", "Checked", false);
            Set(form, "maxUsersUpDown", "Value", 1m);
            Click(form, "OnValidateClick");

            Assert.Equal(LicenseStatus.Valid.ToString(), Get(form, "resultLabel", "Text"));
            Assert.Equal(true, Call(features, "GetItemChecked", 2));
            Assert.Equal(true, Get(form, "maxUsersCheckBox", "Checked"));
            Assert.Equal(5m, Get(form, "maxUsersUpDown", "Value"));
        }
    }

    [Fact]
    public void BlankEntryShowsItsMessageAndRunsNoValidator()
    {
        using (IDisposable form = NewForm())
        {
            Set(form, "resultLabel", "Text", "before");
            Set(form, "serialTextBox", "Text", " \r\n ");

            Click(form, "OnValidateClick");

            Assert.Equal(StringLookup.GetString(329), Get(form, "resultLabel", "Text"));
            Assert.Null(Control(form, "licenseValidator"));
        }
    }
}
