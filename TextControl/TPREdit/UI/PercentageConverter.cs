using System;
using System.ComponentModel;
using System.Globalization;

namespace TextControl.TPREdit.UI
{
	/// <summary>
	/// Shows a percentage (Int32, e.g. an image scaling) with the unit " %"; input is read with or
	/// without the unit.
	/// </summary>
	public class PercentageConverter : Int32Converter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;

			if (text != null)
			{
				return base.ConvertFrom(context, culture, text.Trim().TrimEnd('%').Trim());
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if ((destinationType == typeof(string)) && (value != null))
			{
				return base.ConvertTo(context, culture, value, destinationType) + " %";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
