/*
 * Serializable report kinds; Universal is fixed at 10, the others take 0 to 3.
 */
using System;

namespace TextControl.TPREdit.Xml {
	[Serializable]
	public enum ReportType {
		Default,
		Angebot,
		Blankett,
		Rechnung,
		Universal = 10
	}
}
