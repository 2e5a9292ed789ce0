/*
 * Reads print data record by record, fetching each field's name, value and type by index or by
 * name, and lists supplements separately.
 */
using System.Collections.Generic;

namespace TextControl.TPREdit.Print
{
    /// <summary>
    /// Schnittstelle zur DAL-Klasse
    /// </summary>
	public interface IPrintAdapter
	{
        int ReadCount();
        void Open();
        bool Read();
        int GetFieldCount();
		string GetFieldName(int fieldIndex);
        object GetFieldValue(int fieldIndex);
        string GetFieldType(int fieldIndex);

        int GetFieldIndex(string fieldName);
        object GetFieldValue(string fieldName);

        List<TextControl.Common.Supplement> GetSupplements();

        void Close();
	}
}
