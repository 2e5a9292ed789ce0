using System;
using System.Collections.Generic;
using TXTextControl;

namespace TextControl.TPREdit.Print
{
	/// <summary>
	/// Reads and writes an MS Word MERGEFIELD kept as application field in a long text: the first
	/// parameter is the field name, the switch \b gives the text before and \f the text after.
	/// Other switches are kept as they are.
	/// </summary>
	public class MergeField
	{
		private const string TYPE_NAME = "MERGEFIELD";

		private List<string> switches = new List<string>();

		public string Name { get; set; }
		public string Text { get; set; }
		public string TextBefore { get; set; }
		public string TextAfter { get; set; }

		public static bool isField(ApplicationField applicationField)
		{
			return string.Equals(applicationField.TypeName, TYPE_NAME, StringComparison.OrdinalIgnoreCase);
		}

		public void FromField(ApplicationField applicationField)
		{
			Name = null;
			TextBefore = null;
			TextAfter = null;
			Text = applicationField.Text;
			switches.Clear();
			string[] parameters = applicationField.Parameters;
			for (int i = 0; i < parameters.Length; i++)
			{
				string parameter = parameters[i];
				// The switches \b, \f and the format switches \* \# \@ take the next parameter.
				bool withArgument = parameter == "\\b" || parameter == "\\f" || parameter == "\\*" || parameter == "\\#" || parameter == "\\@";
				string argument = withArgument && i + 1 < parameters.Length ? parameters[++i] : null;
				if (parameter == "\\b")
				{
					TextBefore = argument;
				}
				else if (parameter == "\\f")
				{
					TextAfter = argument;
				}
				else if (parameter.StartsWith("\\"))
				{
					switches.Add(parameter);
					if (argument != null)
					{
						switches.Add(argument);
					}
				}
				else if (Name == null)
				{
					Name = parameter;
				}
			}
		}

		/// <summary>
		/// Writes name and switches back; the field shows text before, text and text after.
		/// </summary>
		public void ToField(ApplicationField applicationField)
		{
			List<string> parameters = new List<string>();
			parameters.Add(Name);
			parameters.AddRange(switches);
			if (!string.IsNullOrEmpty(TextBefore))
			{
				parameters.Add("\\b");
				parameters.Add(TextBefore);
			}
			if (!string.IsNullOrEmpty(TextAfter))
			{
				parameters.Add("\\f");
				parameters.Add(TextAfter);
			}
			applicationField.Parameters = parameters.ToArray();
			applicationField.Text = TextBefore + Text + TextAfter;
		}
	}
}
