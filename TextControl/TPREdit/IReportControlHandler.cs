/*
 * Receives a ReportControl's user actions; ReportControl calls it only when one is set, and its
 * text and position events are not passed on while SetData loads.
 */
namespace TextControl.TPREdit
{
	public interface IReportControlHandler
	{
		TextControl.TPREdit.Print.PrintField GetPrintField(string name);
		void ViewProperties(ReportControl reportControl);

		void EditFieldOptions(ReportControl reportControl, TXTextControl.TextField textField);
		/// <summary>
		/// Called last when the field changes, after TextFieldLeft and TextFieldEntered, and gets
		/// null when the position leaves every field.
		/// </summary>
		void TextFieldSelected(ReportControl reportControl, TXTextControl.TextField textField);
		void TextFieldEntered(ReportControl reportControl, TXTextControl.TextField textField);
		void TextFieldLeft(ReportControl reportControl, TXTextControl.TextField textField);

		void ImageSelected(ReportControl reportControl, TXTextControl.Image image);
		void TableSelected(ReportControl reportControl, TXTextControl.Table table);

		void TextControlChanged(ReportControl reportControl);
		void TextControlPositionChanged(ReportControl reportControl);
	}
}
