using System.Collections.Generic;
using System.Xml.Serialization;

namespace TextControl.TPREdit.Xml
{
	/// <summary>
	/// One option of a field: the option code and its parameter text (null if it has none).
	/// </summary>
	[System.Serializable]
	[XmlRoot(ElementName = "Option")]
	public class FieldOption
	{
		[XmlAttribute(AttributeName = "Name")]
		public FieldOptionName name;

		[XmlAttribute(AttributeName = "Parameter")]
		public string parameter;

		/// <summary>
		/// True if both lists hold the same options with the same parameters in the same order.
		/// </summary>
		public static bool CheckEqual(List<FieldOption> a, List<FieldOption> b)
		{
			if (a == null || b == null)
			{
				return a == b;
			}
			if (a.Count != b.Count)
			{
				return false;
			}
			for (int i = 0; i < a.Count; i++)
			{
				if (a[i].name != b[i].name || !string.Equals(a[i].parameter, b[i].parameter))
				{
					return false;
				}
			}
			return true;
		}
	}
}
