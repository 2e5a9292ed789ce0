// Stand-in for ZipStorer, the small single-file zip library (namespace System.IO.Compression) that
// the hotline export in ProtocolDialog.cs uses: written from its callers in this repo, not that
// library's code. It hands on to the framework's System.IO.Compression.ZipArchive (reference
// System.IO.Compression). The framework's archive cannot hold a comment, so the archive comment
// and the entry comments are dropped.
namespace System.IO.Compression
{
	/// <summary>
	/// Writes a new zip file: Create, one AddFile per file, then Close.
	/// </summary>
	public class ZipStorer
	{
		/// <summary>
		/// The callers only deflate.
		/// </summary>
		public enum Compression : ushort
		{
			Deflate = 8
		}

		private ZipArchive archive;

		private ZipStorer(ZipArchive archive)
		{
			this.archive = archive;
		}

		/// <summary>
		/// Creates the zip file, replacing a file of that name.
		/// </summary>
		public static ZipStorer Create(string filename, string comment)
		{
			FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite);
			return new ZipStorer(new ZipArchive(stream, ZipArchiveMode.Create, false));
		}

		/// <summary>
		/// Packs the file at pathname as filenameInZip, stamped with the file's last write time.
		/// </summary>
		public void AddFile(Compression method, string pathname, string filenameInZip, string comment)
		{
			ZipArchiveEntry entry = archive.CreateEntry(filenameInZip, CompressionLevel.Optimal);
			entry.LastWriteTime = File.GetLastWriteTime(pathname);
			using (Stream source = new FileStream(pathname, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (Stream target = entry.Open())
			{
				source.CopyTo(target);
			}
		}

		/// <summary>
		/// Writes the central directory and closes the file.
		/// </summary>
		public void Close()
		{
			archive.Dispose();
		}
	}
}
