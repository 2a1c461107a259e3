using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using LogicNP.CryptoLicensing;

namespace App
{
	internal delegate void ChangedEventHandler(object sender, PropertyValueChangedArgs e);

	internal class PropertyValueChangedArgs : EventArgs
	{
		internal EditorPropertyDescriptor Descriptor;
		internal object Value;
	}

	/// <summary>
	/// An object whose properties are the descriptors in Properties, as the property grid shows
	/// them; their values are read and written through the GetValue and SetValue events.
	/// </summary>
	internal class PropertyBag : CustomTypeDescriptor
	{
		/// <summary>
		/// The EditorPropertyDescriptor items.
		/// </summary>
		internal ArrayList Properties = new ArrayList();
		internal event ChangedEventHandler GetValue;
		internal event ChangedEventHandler SetValue;

		public override PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(null);
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection result = new PropertyDescriptorCollection(null);
			foreach (EditorPropertyDescriptor descriptor in Properties)
				result.Add(new BagPropertyDescriptor(this, descriptor));
			return result;
		}

		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		internal class BagPropertyDescriptor : PropertyDescriptor
		{
			private PropertyBag bag;
			internal EditorPropertyDescriptor descriptor;

			internal BagPropertyDescriptor(PropertyBag bag, EditorPropertyDescriptor descriptor)
				: base(descriptor.PropertyName, null)
			{
				this.bag = bag;
				this.descriptor = descriptor;
			}

			public override string Category { get { return descriptor.Category; } }
			public override string Description { get { return descriptor.Description; } }
			public override Type ComponentType { get { return typeof(PropertyBag); } }
			public override bool IsReadOnly { get { return false; } }
			public override bool CanResetValue(object component) { return false; }
			public override void ResetValue(object component) { }
			public override bool ShouldSerializeValue(object component) { return false; }

			public override Type PropertyType
			{
				get
				{
					Property property = descriptor.Property as Property;
					switch (property == null ? LogicNP.CryptoLicensing.PropertyType.String : property.Type)
					{
						case LogicNP.CryptoLicensing.PropertyType.Int: return typeof(int);
						case LogicNP.CryptoLicensing.PropertyType.Double: return typeof(double);
						case LogicNP.CryptoLicensing.PropertyType.Bool: return typeof(bool);
						case LogicNP.CryptoLicensing.PropertyType.Date: return typeof(DateTime);
						default: return typeof(string);
					}
				}
			}

			public override object GetEditor(Type editorBaseType)
			{
				if (descriptor.editor != null && editorBaseType == typeof(UITypeEditor))
					return Activator.CreateInstance(descriptor.editor);
				return base.GetEditor(editorBaseType);
			}

			public override object GetValue(object component)
			{
				PropertyValueChangedArgs e = new PropertyValueChangedArgs();
				e.Descriptor = descriptor;
				if (bag.GetValue != null)
					bag.GetValue(bag, e);
				return e.Value;
			}

			public override void SetValue(object component, object value)
			{
				PropertyValueChangedArgs e = new PropertyValueChangedArgs();
				e.Descriptor = descriptor;
				e.Value = value;
				if (bag.SetValue != null)
					bag.SetValue(bag, e);
			}
		}
	}

	/// <summary>
	/// A property of a PropertyBag: its name, category, description, the item it stands for and
	/// the editor type the grid uses for it.
	/// </summary>
	internal class EditorPropertyDescriptor
	{
		internal string PropertyName;
		internal string Description;
		internal string Category;
		internal object Property;
		internal Type editor;

		internal EditorPropertyDescriptor(string name, string description)
		{
			PropertyName = name;
			Description = description;
		}

		internal Type EditorType
		{
			get { return editor; }
			set { editor = value; }
		}

		internal object Key
		{
			get { return Property; }
		}
	}

	/// <summary>
	/// The descriptor of a text or number property, whose comment is its description.
	/// </summary>
	internal class SimplePropertyDescriptor : EditorPropertyDescriptor
	{
		internal SimplePropertyDescriptor(Property property)
			: base(property.Name, property.GetDescription())
		{
			Property = property;
		}

		internal void SetComment(string comment)
		{
			Description = comment;
		}
	}

	/// <summary>
	/// Edits a date in a calendar that drops down from the grid.
	/// </summary>
	internal class DateEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService service = provider == null ? null : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (service == null)
				return value;
			MonthCalendar calendar = new MonthCalendar();
			calendar.MaxSelectionCount = 1;
			if (value is DateTime)
				calendar.SetDate((DateTime)value);
			service.DropDownControl(calendar);
			return calendar.SelectionStart;
		}
	}
}
