// Stand-in for UnityEngine.Debug and PlayerPrefs: log lines on standard output, preferences kept in a
// file under the persistent data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public class Logger
	{
		public bool logEnabled { get; set; } = true;
	}

	public static class Debug
	{
		static readonly Logger logger = new Logger();
		public static Logger unityLogger { get { return logger; } }
		/// <summary>Where log lines go; standard output unless the host or a test points it elsewhere.</summary>
		public static Action<LogType, string> Sink = (type, text) => Console.WriteLine(type == LogType.Log ? text : type + ": " + text);

		static void Write(LogType type, object message)
		{
			if (!logger.logEnabled) return;
			lock (logger) Sink(type, message == null ? "Null" : message.ToString());
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		static Dictionary<string, string> Values
		{
			get
			{
				// Unity keeps player preferences in a platform store, such as the Windows registry
				// or a macOS plist, but this stub keeps them in one tab-separated text file.
				string f = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
				if (values == null || f != file)
				{
					file = f;
					values = new Dictionary<string, string>();
					if (File.Exists(f))
						foreach (var line in File.ReadAllLines(f))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

		// A null key is the empty key, as the native side reads a null string.
		static void Set(string key, string value) { Values[key ?? ""] = value; Save(); }
		/// <summary>
		/// Each Set, and each DeleteKey that removes a key, already rewrites the whole file through
		/// this method, whereas Unity keeps changes in memory until Save or application quit.
		/// </summary>
		public static void Save()
		{
			var lines = new List<string>();
			foreach (var pair in Values) lines.Add(Escape(pair.Key) + "\t" + Escape(pair.Value));
			File.WriteAllLines(file, lines);
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key ?? "")) Save(); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			string v; int r;
			return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v; float r;
			return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}
	}
}
