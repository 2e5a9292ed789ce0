/*
 * Kinds of ReportControl; SetData records the section count only for OverallView.
 */
using System.Windows.Forms;
using System.Management;
using TextControl.UI;
using TextControl.TPREdit.Print;
using TextControl.TPREdit.Config;
using log4net;

namespace TextControl.TPREdit
{
	public enum ReportControlType
	{
		Control,
		Preview,
		OverallView
	}	
}
