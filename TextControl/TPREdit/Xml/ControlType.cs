/*
 * Serializable kinds of document part: first-page and regular headers, footers, content.
 */
using System;

namespace TextControl.TPREdit.Xml {
	[Serializable]
	public enum ControlType {
		Unknown,
		FirstPageHeader,
		Header,
		FirstPageFooter,
		Footer,
		Content
	}
}
