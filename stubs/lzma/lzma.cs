// Stand-in for the 7-Zip (lzma) plug-in's static class: reads and extracts .7z archives through
// SharpCompress. get7zInfo gives the unpacked size and leaves the number of files in
// trueTotalFiles; get7zSize gives the archive's own (packed) size; doDecompress7zip unpacks into a
// folder, counting each file done in progress[0], and returns 1 on success, -1 for an archive it
// cannot read and -2 for one that fails midway.
using System;
using System.IO;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Common;
using SharpCompress.Readers;

public static class lzma
{
	/// <summary>The folder the plug-in may keep its temporary files in (the app sets it at start).</summary>
	public static string persitentDataPath;

	/// <summary>The number of files (folders not counted) of the archive last read by get7zInfo.</summary>
	public static int trueTotalFiles;

	/// <summary>The unpacked size of all the archive's files, or -1 when it cannot be read.</summary>
	public static long get7zInfo(string filePath, string tempPath, byte[] fileBuffer)
	{
		trueTotalFiles = 0;
		try {
			using (var archive = SevenZipArchive.Open(filePath)) {
				long size = 0;
				int files = 0;
				foreach (var entry in archive.Entries) {
					if (entry.IsDirectory)
						continue;
					files++;
					size += entry.Size;
				}
				trueTotalFiles = files;
				return size;
			}
		} catch (Exception) {
			return -1;
		}
	}

	/// <summary>The size of the archive file itself, or -1 when there is none.</summary>
	public static long get7zSize(string filePath, string tempPath, byte[] fileBuffer, string entry)
	{
		return File.Exists(filePath) ? new FileInfo(filePath).Length : -1;
	}

	/// <summary>
	/// Unpacks the archive into exctractionPath (keeping its folders when fullPaths), or only the file
	/// named entry when one is given.
	/// </summary>
	public static int doDecompress7zip(string filePath, string exctractionPath, int[] progress, bool largeFiles, bool fullPaths, string entry, byte[] fileBuffer)
	{
		SevenZipArchive archive;
		try {
			archive = SevenZipArchive.Open(filePath);
		} catch (Exception) {
			return -1;
		}
		using (archive)
		using (IReader reader = archive.ExtractAllEntries()) {
			var options = new ExtractionOptions { ExtractFullPath = fullPaths, Overwrite = true };
			try {
				while (reader.MoveToNextEntry()) {
					if (reader.Entry.IsDirectory || entry != null && reader.Entry.Key != entry)
						continue;
					reader.WriteEntryToDirectory(exctractionPath, options);
					if (progress != null && progress.Length > 0)
						progress[0]++;
				}
			} catch (Exception) {
				return -2;
			}
		}
		return 1;
	}
}
