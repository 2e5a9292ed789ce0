using System;
using System.ComponentModel;
using System.Globalization;

namespace TextControl.TPREdit.UI
{
	/// <summary>
	/// Shows a length in millimetres (Double) unrounded with the unit " mm"; input is read with or
	/// without the unit.
	/// </summary>
	public class MillimeterConverter : DoubleConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;

			if (text != null)
			{
				text = text.Trim();
				if (text.EndsWith("mm", StringComparison.OrdinalIgnoreCase))
				{
					text = text.Substring(0, text.Length - 2).Trim();
				}
				return base.ConvertFrom(context, culture, text);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if ((destinationType == typeof(string)) && (value != null))
			{
				return base.ConvertTo(context, culture, value, destinationType) + " mm";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
