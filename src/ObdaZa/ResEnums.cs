/*
 * Kinds used by the resource orders, tasks and infos: OrderType, TaskType, InfoType, the per-file
 * ResState of a packet's version list, and the archive kind ZipType with its CompressType names.
 */
namespace ObdaZa
{
	public enum OrderType
	{
		none = 0,
		downloadResOrder = 1,
		StreamDataOrder = 2,
		ResModifyOrder = 3,
		ResLoadOrder = 4
	}

	public enum TaskType
	{
		HttpDownTask = 1,
		WWWDownTask = 2,
		StreamDataTask = 3,
		WWWLoadTask = 4,
		FileLoadTask = 5,
		DecompressTask = 6
	}

	public enum InfoType
	{
		TextInfo = 0,
		TextureInfo = 1,
		ABInfo = 2,
		StreamInfo = 3,
		PacketInfo = 4,
		ZipInfo = 5
	}

	/// <summary>
	/// A packet file's state, as numbers in the version list lines ("path|size|state"):
	/// 11 not loaded (the default of a line without a state), 21 needs an update; a file with
	/// either state that already has a copy on disk becomes InDown / InUpdate and resumes.
	/// </summary>
	public enum ResState
	{
		ResState_UseRemote = 11,
		ResState_InDown = 12,
		ResState_NeedDecompress = 13,
		ResState_UseDownloaded = 14,
		ResState_NeedUpdate = 21,
		ResState_InUpdate = 22
	}

	/// <summary>
	/// How a file is archived (ResInfo.compressType: .zip and .7z are lzma).
	/// </summary>
	public enum ZipType
	{
		none = 0,
		lzma = 1
	}

	/// <summary>
	/// The names callers compare ResInfo.compressType (a ZipType) with; all mean "not compressed".
	/// </summary>
	public static class CompressType
	{
		public const ZipType none = ZipType.none;
		public const ZipType None = ZipType.none;
		public const ZipType Original = ZipType.none;
	}
}
