using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Supplies user data made of named properties: "Name=Value" for each property that is not
	/// private, joined by ErrorMessages.FieldSeparator.
	/// </summary>
	[ComVisible(false)]
	public class PropertiesPlugin : CryptoLicenseGeneratorUserDataPlugin
	{
		private App.LicenseSettingsPanel2 panel;

		/// <summary>
		/// The Property items.
		/// </summary>
		public ArrayList CustomProperties { get; } = new ArrayList();
		public string CompanyName { get; set; }
		public bool HonorSettingsChangedNotifications { get; set; } = true;

		/// <summary>
		/// The property grid page (LicenseSettingsPanel2), made once.
		/// </summary>
		public override System.Windows.Forms.Control GetUserDataUI()
		{
			if (panel == null)
			{
				panel = new App.LicenseSettingsPanel2();
				panel.Plugin = this;
			}
			return panel;
		}

		public override string GetUserData()
		{
			List<string> fields = new List<string>();
			foreach (Property property in CustomProperties)
				if (!property.IsPrivate)
					fields.Add(property.Name + "=" + Convert.ToString(property.Value, CultureInfo.InvariantCulture));
			return string.Join(App.ErrorMessages.FieldSeparator, fields.ToArray());
		}

		/// <summary>
		/// Sets the values of the properties named in userData.
		/// </summary>
		public override void SetUserData(string userData)
		{
			Dictionary<string, string> fields = CryptoLicense.ParseStringGetValues(userData, App.ErrorMessages.FieldSeparator);
			foreach (Property property in CustomProperties)
			{
				string value;
				if (fields != null && fields.TryGetValue(property.Name, out value))
					property.Value = property.Value == null ? value : Convert.ChangeType(value, property.Value.GetType(), CultureInfo.InvariantCulture);
			}
		}
	}

	public enum PropertyType
	{
		String,
		MultiLineString,
		Int,
		Double,
		Bool,
		Date,
	}

	/// <summary>
	/// A named, typed value of a PropertiesPlugin.
	/// </summary>
	[ComVisible(false)]
	public class Property
	{
		public Property(string name, PropertyType type, object value)
		{
			Name = name;
			Type = type;
			Value = value;
		}

		public string Name { get; set; }
		public PropertyType Type { get; private set; }
		public object Value { get; set; }
		public string Comment { get; set; } = string.Empty;

		/// <summary>
		/// A private property stays out of the user data.
		/// </summary>
		public bool IsPrivate { get; set; }
		public bool Cryptographic { get; set; }

		public string Category
		{
			get { return IsPrivate ? "Private" : "Public"; }
		}

		public string GetDescription()
		{
			return Comment;
		}
	}
}
