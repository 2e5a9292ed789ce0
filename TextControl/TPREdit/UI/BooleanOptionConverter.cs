/*
 * Converts between bool and the texts "Ja" and "Nein" for a property grid, and offers exactly true
 * and false as a fixed drop-down list.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace TextControl.TPREdit.UI
{
	/// <summary>
	/// Shows a Boolean option as "Ja" or "Nein" in the property grid, with both as drop-down
	/// choices.
	/// </summary>
	public class BooleanOptionConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return (sourceType == typeof(string)) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;

			if (text != null)
			{
				// Any other text becomes false, including "", "Nein" or a typo; trimming and
				// ignoring case means " ja " gives true.
				return string.Equals(text.Trim(), "Ja", StringComparison.OrdinalIgnoreCase);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if ((destinationType == typeof(string)) && (value is bool))
			{
				return ((bool)value) ? "Ja" : "Nein";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Exclusive limits the grid to picking a listed value instead of typing free text.
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The grid shows these values through ConvertTo, so they appear as "Ja" and "Nein".
			return new StandardValuesCollection(new bool[] { true, false });
		}
	}
}
