/*
 * Describes resources to download, load or decompress. InfoBase holds the location and naming
 * fields, and ResInfo adds state, a task type and a generated id. The subclasses turn fetched
 * bytes into usable data: ResloadInfo converts bytes according to its InfoType into a texture,
 * asset bundle, string or raw bytes, and VerInfo reads a version text and saves or reads back a
 * one-line local record of version and file count. Zipinfo describes a decompression from path
 * into savepath.
 */
using System;
using System.IO;
using UnityEngine;
using System.Text;
using Object = System.Object;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Security.Cryptography;
using System.Linq;
using Debug = UnityEngine.Debug;
using UnityDebug = UnityEngine.Debug;



namespace ObdaZa
{
	public class InfoBase
	{
		public string FileName;

		private string tag = "";

		public long id { get; set; }

		public InfoType type { get; set; }

		public string url;

		public string resname;

		public string path;

		public long size;

		public string savepath;

		//url路径
		public string[] PathList;
		public string Tag {
			get{ return tag; }
			set{ tag = value; }
		}
	}

	public class ResInfo : InfoBase
	{

		public ResState state;

		public string dataid;

		private TaskType _tasktype = TaskType.HttpDownTask;
		public TaskType taskType {
			get { return _tasktype; }
			set {
				_tasktype = value;
			}
		}

		/// <summary>
		/// A path containing .zip or .7z anywhere, such as "pack.zip.part", is treated as lzma; any
		/// other path is treated as uncompressed.
		/// </summary>
		public ZipType compressType {
			get {
				if (path.Contains (".zip")||path.Contains (".7z")) {
					return ZipType.lzma;
				} else {
					return ZipType.none;
				}
			}
		}
		public bool isCookiesEnable;
		public ResInfo ()
		{
			id = new IdWorker ().nextId ();
		}

		/// <summary>
		/// Backslashes are normalised first, so "a\b/c.txt" gives ["a", "b", "c.txt"]. A leading or
		/// doubled separator produces empty segments.
		/// </summary>
		public static string[] GetPathList (string pathname)
		{
			pathname = pathname.Replace ('\\', '/');
			return pathname.Split (new char[]{'/'});
		}


	}

	public class ResloadInfo : ResInfo, IHandleInfoData
	{
		public Object data;

		public ResloadInfo ()
		{
			taskType = TaskType.WWWLoadTask;
			this.Tag += "@resloadinfo";
		}

		public virtual void handleData (byte[] datas)
		{
			switch (type) {
			case InfoType.TextureInfo:
				// The 0 by 0 size is only a starting point, because LoadImage resizes the texture
				// to the decoded image. If decoding fails, data keeps its previous value.
				Texture2D tx = new Texture2D (0, 0, TextureFormat.RGBA4444, false);
				if (tx.LoadImage (datas)) {
					data = tx;					
				}
				datas = null;
				break;
			case InfoType.ABInfo:
				data = AssetBundle.LoadFromMemory (datas);
				new DataBase (dataid, data);
				break;		
			case InfoType.TextInfo:
				// Missing bytes give text data an empty string rather than null.
				if (datas == null)
					data = "";
				else
					data = Encoding.UTF8.GetString (datas);
				break;
			case InfoType.StreamInfo:
				// For streams, null input returns at once and leaves data unchanged.
				if (datas == null)
					return;	
				data = datas;
				UnityEngine.Debug.Log (datas);
				break;
			case InfoType.ZipInfo:

				break;
			}
		}
	}

	public class VerInfo : ResInfo, IHandleInfoData
	{
		public VerInfo ()
		{

		}

		public string resSavePathBase{ get; set;}

		public int listverid{ get; set; }
		//文件组
		public int groupfilecount{ get; set;}

		public string verText {get;private set;}

		public void handleData (byte[] data)
		{
			if (data == null)
				return;
			LoadAsString (data);
		}

		public string LoadAsString (byte[] data=null)
		{
			try{
			// A null argument falls back to reading the file at savepath. If that read fails, data
			// stays null, and the exception thrown on data.Length is caught and null is returned.
			if (data == null)
				data = LoadAsBytes ();
			// Empty input also ends in the catch, because text[0] is out of range. When the bytes
			// begin with a UTF-8 byte order mark, GetString keeps it as the U+FEFF character, so
			// it is stripped before verText is set.
			string text = Encoding.UTF8.GetString (data, 0, data.Length);

			//截取掉utf的标记   
			if ((text[0]) == 0xFEFF)   
			{   
				text = text.Substring(1);   
			}

			UnityEngine.Debug.Log("LoadAsString"+text);
			    verText = text;
			return text;
			}catch(Exception e) {
				UnityEngine.Debug.Log("LoadAsString"+e.Message);
				return null;
			}
		}

		public byte[] LoadAsBytes ()
		{
			try {
				using (Stream stream = File.OpenRead (savepath)) {
					byte[] data = new byte[stream.Length];
					stream.Read (data, 0, (int)stream.Length);

					return data;
				}
			} catch (Exception e) {
				UnityEngine.Debug.Log ("LoadAsBytes " + savepath + " " + e.Message);
				return null;
			}
		}

		public virtual void SaveLocal (string filename)
		{
			// For example, listverid 3 and groupfilecount 5 write "Ver:3|FileCount:5" followed by
			// a newline, which is the format ReadLocal parses.
			string content = "Ver:"+listverid+"|FileCount:"+groupfilecount+"\n";
			using (FileStream fs = File.Create (filename)) {
				byte[] data = Encoding.UTF8.GetBytes (content);
				fs.Write (data, 0, data.Length);
				fs.Close ();
				fs.Dispose ();
			}
		}

		public virtual bool ReadLocal (string filename)
		{
			try {
				string text = null;
				using (FileStream fs = File.OpenRead (filename)) {
					byte[] data = new byte[fs.Length];
					fs.Read (data, 0, data.Length);
					text = Encoding.UTF8.GetString (data, 0, data.Length);
					fs.Close ();
					fs.Dispose ();
				}

				string[] lines = text.Split (new string[]{ "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
				if (lines.Length == 0)
					return false;
				foreach (string line in lines) {
					// Splitting "Ver:3|FileCount:5" on both markers, with empty entries removed,
					// leaves ["3", "5"]. A line without two integers throws, and the catch turns
					// that into false. When there are several lines, the last one wins.
					string[] strs = line.Split (new string[]{ "Ver:", "|FileCount:" }, StringSplitOptions.RemoveEmptyEntries);
					int ver = int.Parse (strs [0]);
					int count = int.Parse (strs [1]);
					groupfilecount=count;
					listverid = ver;
				}
			} catch (Exception e) {
				Debug.Log ("error - = " + e.Message);
				return false;
			}
			return true;
		}
	}

	public class Zipinfo : ResInfo
	{
		public ZipType ziptype { get; set; }

		public int filecount{ get; set;}

		public bool isAsync{ get; set;}

		public bool once{ get; set;}

		public ResInfo decompressinfo;

		public Zipinfo ()
		{
		}

		public Zipinfo (ZipType type, string inpath, string outpath)
		{
			this.type = InfoType.ZipInfo;
			taskType = TaskType.DecompressTask;
			ziptype = type;
			savepath = outpath;
			path = inpath;
			once = true;
			this.Tag += "@zip";
		}
	}
}
