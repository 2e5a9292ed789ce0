using System;

namespace TextControl.Common
{
	/// <summary>
	/// Describes one row of a PropertyTable: display name, type, category, description,
	/// optional TypeConverter and attributes. With an internal name set, an edited value is also
	/// written to the member of that name on the backed object (or, without one, on the table's
	/// backed object). A PropertyChanging handler may swap the backed object before the write.
	/// </summary>
	public class PropertySpec
	{
		private string name;
		private object backedObject;
		private string internalName;
		private Type type;
		private Type typeConverter;
		private string category;
		private string description;
		private Attribute[] attributes;

		public PropertySpec(string name, Type type, string category, string description, Attribute[] attributes)
			: this(name, null, null, type, null, category, description, attributes)
		{
		}

		public PropertySpec(string name, string internalName, Type type, string category, string description, Attribute[] attributes)
			: this(name, null, internalName, type, null, category, description, attributes)
		{
		}

		public PropertySpec(string name, Type type, Type typeConverter, string category, string description, Attribute[] attributes)
			: this(name, null, null, type, typeConverter, category, description, attributes)
		{
		}

		public PropertySpec(string name, object backedObject, string internalName, Type type, Type typeConverter,
			string category, string description, Attribute[] attributes)
		{
			this.name = name;
			this.backedObject = backedObject;
			this.internalName = internalName;
			this.type = type;
			this.typeConverter = typeConverter;
			this.category = category;
			this.description = description;
			this.attributes = attributes;
		}

		/// <summary>
		/// Display name, also the key of the value in the table.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Object whose member InternalName receives edited values; null means the table's.
		/// </summary>
		public object BackedObject
		{
			get { return backedObject; }
			set { backedObject = value; }
		}

		/// <summary>
		/// Name of the field or property on the backed object, or null.
		/// </summary>
		public string InternalName
		{
			get { return internalName; }
		}

		public Type Type
		{
			get { return type; }
		}

		public Type TypeConverter
		{
			get { return typeConverter; }
		}

		public string Category
		{
			get { return category; }
		}

		public string Description
		{
			get { return description; }
		}

		public Attribute[] Attributes
		{
			get { return attributes; }
		}
	}
}
