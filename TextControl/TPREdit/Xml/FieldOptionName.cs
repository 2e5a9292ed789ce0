using System;

namespace TextControl.TPREdit.Xml
{
	[Serializable]
	public enum FieldOptionName
	{
		/// <summary>
		/// Member names are serialized option codes, so renaming one changes the stored text.
		/// </summary>
		A,			//Absatzweise drucken (Leerzeile bleibt erhalten)
		BB,			//Bedingung: Feld belegt
		BL,			//Bedingung: Letzte Seite
		BO,			//Bedingung: Oben (Als erste Zeile auf Seite)
		HL,			//Hochlaufzähler
		L0,			//Löschen von Zeilen ohne Datenwert
		LB,			//Letzter Eintrag bzw. Eintrag mit gleichem Wert j/n
		LE,			//Letzte Zeile bzw. Eintrag Ja/Nein
		LH,			//Linienhöhe
		LU,			//Unterstreichung
		LL,			//Zeilenbruch davor und danach
		LO,			//Zeilenbruch
		LN,			//Drucken der Zeile nicht
		LP,			//Linienpunkt
		LV,			//Zeilenbruch danach
		LM,			//Drucken der Zeile vor dem Drucken des übergeordneten Labels
		L,			//Schriftlänge
		K1,			//Tabellenkopf
		K2,			//Tabellenkopf
		/// <summary>
		/// Options are mixed: conditions, line control, table headers, repetition and centring.
		/// </summary>
		N,			//keine Steuerung
		O,			//Optimierung auf Feldinhalt
		PF,			//Platzhalter füllen
		S,			//Schreiben von TZ-Leerzeichen (Leere Textzeichen)
		TB,			//Tabelle ausgeben, wenn Feld belegt ist
		TP,			//Testparameter ausgeben
		TZ,			//TZ-Leerzeichen (Leere Textzeichen) bei Umbruch
		V,			//Zentrieren analog Anzahl Spalten (bzw. Leerstellen)	
		WB,			//Wiederholung Belegung des gleichen Datenteils
		WZ,			//Wiederholung Datenzeile/ Artikelzeile bzw. Belegung des übergeordneten Labels
		ZT,			//Zeile tauschen
		ZS,			//Zeilenspeicher (Eintrag mit gleichem Wert j/n)
		Z			//Zentrieren							
	}
}
