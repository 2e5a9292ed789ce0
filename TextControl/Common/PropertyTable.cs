/*
 * Backs a PropertyGrid with a value table keyed by display name. The grid asks the
 * ICustomTypeDescriptor members for descriptors and gets one PropertySpecDescriptor per
 * PropertySpec; every read or write it makes through a descriptor goes to this table.
 * GetProperties builds the descriptors anew on each call from the current Properties list, so
 * specs added or removed show on the next query. Values live in the Hashtable apart from the
 * specs, so two specs with the same name share one value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace TextControl.Common
{
	/// <summary>
	/// Holds values by display name and describes its PropertySpecs to a PropertyGrid. An edit in
	/// the grid raises PropertyChanging (which may cancel it or swap the spec's backed object),
	/// stores the value, writes it to the backed member named by the spec and raises
	/// PropertyChanged. Writing through the indexer only stores the value.
	/// </summary>
	public class PropertyTable : ICustomTypeDescriptor
	{
		/// <summary>
		/// A missing key reads as null, so a spec whose value was never set shows an empty value.
		/// </summary>
		private Hashtable values = new Hashtable();
		private List<PropertySpec> properties = new List<PropertySpec>();
		/// <summary>
		/// Fallback target for specs that have an InternalName but no BackedObject of their own.
		/// </summary>
		private object backedObject;

		public event PropertyChangedHandler PropertyChanging;
		public event PropertyChangedHandler PropertyChanged;

		public PropertyTable(object backedObject)
		{
			this.backedObject = backedObject;
		}

		/// <summary>
		/// Value shown for the property of this display name; a value may be set before its spec
		/// is added.
		/// </summary>
		public object this[string key]
		{
			get { return values[key]; }
			set { values[key] = value; }
		}

		public List<PropertySpec> Properties
		{
			get { return properties; }
		}

		public object BackedObject
		{
			get { return backedObject; }
		}

		private void SetValue(PropertySpec spec, object value)
		{
			// The old value is taken before any handler runs, so PropertyChanged handlers still
			// see the value stored before this edit.
			PropertyChangeEventArgs e = new PropertyChangeEventArgs(spec, value, values[spec.Name]);

			if (PropertyChanging != null)
			{
				PropertyChanging(this, e);
			}
			if (e.Cancel)
			{
				return;
			}

			// Stores e.NewValue, not the value argument, so whatever the event args hold after
			// PropertyChanging is what gets stored and written.
			values[spec.Name] = e.NewValue;

			if (spec.InternalName != null)
			{
				// Read after PropertyChanging, so a backed object that a handler put on the spec
				// is the one written to.
				object target = (spec.BackedObject != null) ? spec.BackedObject : backedObject;
				// A public field of that name comes first; a public property of that name is set
				// only when no such field exists.
				FieldInfo field = target.GetType().GetField(spec.InternalName);

				if (field != null)
				{
					field.SetValue(target, e.NewValue);
				}
				else
				{
					target.GetType().GetProperty(spec.InternalName).SetValue(target, e.NewValue, null);
				}
			}

			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}

		#region ICustomTypeDescriptor

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			List<PropertyDescriptor> descriptors = new List<PropertyDescriptor>();

			foreach (PropertySpec spec in properties)
			{
				// The spec's own attributes come first, then Category, Description and
				// TypeConverter, each only when the spec has one.
				List<Attribute> attrs = new List<Attribute>();

				if (spec.Attributes != null)
				{
					attrs.AddRange(spec.Attributes);
				}
				if (spec.Category != null)
				{
					attrs.Add(new CategoryAttribute(spec.Category));
				}
				if (spec.Description != null)
				{
					attrs.Add(new DescriptionAttribute(spec.Description));
				}
				if (spec.TypeConverter != null)
				{
					attrs.Add(new TypeConverterAttribute(spec.TypeConverter));
				}

				descriptors.Add(new PropertySpecDescriptor(spec, this, attrs.ToArray()));
			}

			return new PropertyDescriptorCollection(descriptors.ToArray());
		}

		public PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(new Attribute[0]);
		}

		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			// The first spec's descriptor, looked up by that spec's name; null when there are no
			// specs.
			return (properties.Count > 0) ? GetProperties()[properties[0].Name] : null;
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			// The grid passes this table as the component, but the descriptors use the table they
			// were built with.
			return this;
		}

		#endregion

		/// <summary>
		/// Presents one PropertySpec to the grid and routes reads and writes to the table.
		/// </summary>
		private class PropertySpecDescriptor : PropertyDescriptor
		{
			private PropertySpec spec;
			private PropertyTable table;

			public PropertySpecDescriptor(PropertySpec spec, PropertyTable table, Attribute[] attrs)
				: base(spec.Name, attrs)
			{
				this.spec = spec;
				this.table = table;
			}

			public override Type ComponentType
			{
				get { return typeof(PropertyTable); }
			}

			public override bool IsReadOnly
			{
				// A row is read-only only if ReadOnlyAttribute.Yes is among the attributes the
				// spec supplied.
				get { return Attributes.Contains(ReadOnlyAttribute.Yes); }
			}

			public override Type PropertyType
			{
				get { return spec.Type; }
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override object GetValue(object component)
			{
				return table[spec.Name];
			}

			public override void ResetValue(object component)
			{
			}

			public override void SetValue(object component, object value)
			{
				table.SetValue(spec, value);
				// OnValueChanged runs whether or not the table's SetValue was cancelled by a
				// PropertyChanging handler.
				OnValueChanged(component, EventArgs.Empty);
			}

			public override bool ShouldSerializeValue(object component)
			{
				// Returning false keeps the grid from showing any value as changed from a default,
				// and CanResetValue false disables Reset.
				return false;
			}
		}
	}
}
