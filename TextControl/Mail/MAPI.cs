using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace TextControl.Mail
{
	/// <summary>
	/// Simple MAPI: hands a mail with attachments to the mail program of the machine
	/// (MAPISendMail of MAPI32.DLL), which shows it to the user for sending. Where no mail
	/// program provides MAPI32.DLL, SendMailPopup returns MAPI_E_FAILURE and GetLastError says so.
	/// </summary>
	public class MAPI
	{
		private const int MAPI_LOGON_UI = 0x00000001;
		private const int MAPI_DIALOG = 0x00000008;
		private const int MAPI_TO = 1;
		private const int MAPI_E_FAILURE = 2;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private class MapiMessage
		{
			public int reserved;
			public string subject;
			public string noteText;
			public string messageType;
			public string dateReceived;
			public string conversationID;
			public int flags;
			public IntPtr originator;
			public int recipCount;
			public IntPtr recips;
			public int fileCount;
			public IntPtr files;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private struct MapiRecipDesc
		{
			public int reserved;
			public int recipClass;
			public string name;
			public string address;
			public int eIDSize;
			public IntPtr entryID;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private struct MapiFileDesc
		{
			public int reserved;
			public int flags;
			public int position;
			public string pathName;
			public string fileName;
			public IntPtr fileType;
		}

		[DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
		private static extern int MAPISendMail(IntPtr session, IntPtr uiParam, MapiMessage message, int flags, int reserved);

		/// <summary>
		/// Texts of the Simple MAPI return codes 0 to 26.
		/// </summary>
		private static readonly string[] ERRORS = new string[] {
			"OK", "Abbruch durch den Benutzer", "Allgemeiner MAPI-Fehler", "Anmeldung fehlgeschlagen",
			"Datenträger voll", "Zu wenig Speicher", "Zugriff verweigert", "Unbekannter Fehler",
			"Zu viele Sitzungen", "Zu viele Dateien", "Zu viele Empfänger", "Anhang nicht gefunden",
			"Anhang konnte nicht geöffnet werden", "Anhang konnte nicht geschrieben werden",
			"Unbekannter Empfänger", "Ungültiger Empfängertyp", "Nachricht nicht vorhanden",
			"Ungültige Nachricht", "Text zu lang", "Ungültige Sitzung", "Typ nicht unterstützt",
			"Mehrdeutiger Empfänger", "Nachricht in Benutzung", "Netzwerkfehler",
			"Ungültige Bearbeitungsfelder", "Ungültige Empfänger", "Funktion nicht unterstützt"
		};

		private List<MapiRecipDesc> recipients = new List<MapiRecipDesc>();
		private List<MapiFileDesc> attachments = new List<MapiFileDesc>();
		private int lastError = 0;
		private string lastErrorText = null;

		public bool AddAttachment(string fileName)
		{
			MapiFileDesc file = new MapiFileDesc();
			file.position = -1;
			file.pathName = fileName;
			file.fileName = Path.GetFileName(fileName);
			attachments.Add(file);
			return true;
		}

		public bool AddRecipientTo(string email)
		{
			MapiRecipDesc recipient = new MapiRecipDesc();
			recipient.recipClass = MAPI_TO;
			recipient.name = email;
			recipient.address = "SMTP:" + email;
			recipients.Add(recipient);
			return true;
		}

		/// <summary>
		/// Opens the mail in the mail program's send window. Returns 0 when it was sent, else the
		/// MAPI code (1 when the user cancelled).
		/// </summary>
		public int SendMailPopup(string subject, string body)
		{
			MapiMessage message = new MapiMessage();
			message.subject = subject;
			message.noteText = body;
			message.recipCount = recipients.Count;
			message.recips = ToMemory(recipients);
			message.fileCount = attachments.Count;
			message.files = ToMemory(attachments);
			lastErrorText = null;
			try
			{
				lastError = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
			}
			catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
			{
				lastError = MAPI_E_FAILURE;
				lastErrorText = "Kein MAPI-fähiges Mailprogramm installiert: " + (ex is DllNotFoundException ? "MAPI32.DLL fehlt" : "MAPI32.DLL ohne MAPISendMail");
			}
			finally
			{
				FreeMemory<MapiRecipDesc>(message.recips, recipients.Count);
				FreeMemory<MapiFileDesc>(message.files, attachments.Count);
			}
			return lastError;
		}

		/// <summary>
		/// Text of the code of the last SendMailPopup.
		/// </summary>
		public string GetLastError()
		{
			if (lastErrorText != null)
			{
				return lastErrorText;
			}
			return lastError >= 0 && lastError < ERRORS.Length ? ERRORS[lastError] : "MAPI-Fehler " + lastError;
		}

		/// <summary>
		/// Lays the structures one after another in unmanaged memory, as MAPI expects its arrays.
		/// </summary>
		private static IntPtr ToMemory<T>(List<T> items)
		{
			if (items.Count == 0)
			{
				return IntPtr.Zero;
			}
			int size = Marshal.SizeOf(typeof(T));
			IntPtr memory = Marshal.AllocHGlobal(size * items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				Marshal.StructureToPtr(items[i], new IntPtr(memory.ToInt64() + i * size), false);
			}
			return memory;
		}

		private static void FreeMemory<T>(IntPtr memory, int count)
		{
			if (memory == IntPtr.Zero)
			{
				return;
			}
			int size = Marshal.SizeOf(typeof(T));
			for (int i = 0; i < count; i++)
			{
				Marshal.DestroyStructure(new IntPtr(memory.ToInt64() + i * size), typeof(T));
			}
			Marshal.FreeHGlobal(memory);
		}
	}
}
