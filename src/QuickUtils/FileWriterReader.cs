/*
 * Saves and loads UTF-8 text at a given path, lists files that match one or more wildcard
 * patterns, and turns objects into XML strings and back. QuickFile splits each path with the
 * QuickPath helpers, creates missing directories when writing, and returns an empty string when
 * the file is missing. QuickSerializer keeps one XmlSerializer per type in a static dictionary.
 * CreateSerializer must therefore run for a type before any Serialize or Deserialize of it;
 * otherwise those methods log an error and return an empty string, null or default. All three
 * classes have private constructors and are used only through their static methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using UnityEngine;


namespace QuickUtils
{
    public sealed class QuickFile
    {
        /// <summary>
        /// Replaces any file at path with data and creates the directory chain first, so writing to
        /// a new folder needs no setup.
        /// </summary>
        public static void WriteFile(string path, string data)
        {
            string currentPath = "./SavedData/";
            string filename = QuickPath.GetFileName(path);
            if (filename.Contains("/") || filename.Contains("\\"))
            {
                Debug.LogError("QuickFile Error: File name contains illegal characters!");
            }
            // For example, "Saves/level1.txt" gives the directory "Saves" and the name
            // "level1.txt", which are joined again with "/" below.
            currentPath = QuickPath.GetDirectoryName(path);
            if (currentPath == "") currentPath = ".";
            if (!Directory.Exists(currentPath))
            {
                Directory.CreateDirectory(currentPath);
            }
            if (File.Exists(currentPath + "/" + filename))
            {
                File.Delete(currentPath + "/" + filename);
            }
            // Encoding.UTF8.GetBytes emits no byte-order mark, so the file holds only the encoded
            // text.
            File.WriteAllBytes(currentPath + "/" + filename, Encoding.UTF8.GetBytes(data));
            Debug.Log("QuickFile Log: File " + filename + " is written.\nLocation:" + currentPath);
        }

        /// <summary>
        /// Returns the text decoded as UTF-8. If the directory or the file is missing, it logs a
        /// warning and returns an empty string, so callers cannot tell a missing file from an empty
        /// one.
        /// </summary>
        public static string ReadFile(string path)
        {
            string currentPath = "./SavedData/";
            string filename = QuickPath.GetFileName(path);
            if (filename.Contains("/") || filename.Contains("\\"))
            {
                Debug.LogError("QuickFile Error: File name contains illegal characters!");
            }
            currentPath = QuickPath.GetDirectoryName(path);
            if (currentPath == "") currentPath = ".";
            if (Directory.Exists(currentPath) && File.Exists(currentPath + "/" + filename))
            {
                string results = Encoding.UTF8.GetString(File.ReadAllBytes(currentPath + "/" + filename));
                Debug.Log("QuickFile Log: File " + filename + " is readed.\nLocation:" + currentPath);
                return results;
            }
            else
            {
                Debug.LogWarning("QuickFile Warning: File " + filename + " is not found.\nLocation:" + currentPath);
            }
            return "";
        }

        QuickFile() { }
    }


    public sealed class QuickPath
    {
        /// <summary>
        /// Top-level-only form: a string second argument binds here, and a bool second argument
        /// selects the overload below.
        /// </summary>
        public static string[] SearchFiles(string directoryPath,
                                               string searchPattern = "*.*",
                                               params string[] otherPatterns)
        {
            return SearchFiles(directoryPath, false, searchPattern, otherPatterns);
        }

        /// <summary>
        /// Gathers full paths for searchPattern and then for each extra pattern, in that order, and
        /// keeps each path once. For example, a file that matches both "*.*" and "*.txt" is listed
        /// once, at its first position. Returns an empty array when nothing matches, and null with
        /// a warning when the directory does not exist.
        /// </summary>
        public static string[] SearchFiles(string directoryPath,
                                               bool searchSubdirectories = false,
                                               string searchPattern = "*.*",
                                               params string[] otherPatterns)
        {
            if (Directory.Exists(directoryPath))
            {
                // AllDirectories descends into every subfolder under directoryPath, not just its
                // direct children.
                SearchOption searchType = (searchSubdirectories) ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                DirectoryInfo directoryInfo = new DirectoryInfo(directoryPath);
                List<string> fileList = new List<string>();
                foreach (FileInfo file in directoryInfo.GetFiles(searchPattern, searchType))
                {
                    // isNewFile stays true only when the path is not already in the list, which
                    // is checked against every path gathered so far.
                    bool isNewFile = true;
                    foreach (string addedfile in fileList)
                    {
                        if (file.FullName.Equals(addedfile))
                        {
                            isNewFile = false;
                            break;
                        }
                    }
                    if (isNewFile) fileList.Add(file.FullName);
                }
                // Extra patterns run against the same directory and depth as the first one, and
                // their results are deduplicated the same way.
                foreach (string pattern in otherPatterns)
                {
                    foreach (FileInfo file in directoryInfo.GetFiles(pattern, searchType))
                    {
                        bool isNewFile = true;
                        foreach (string addedfile in fileList)
                        {
                            if (file.FullName.Equals(addedfile))
                            {
                                isNewFile = false;
                                break;
                            }
                        }
                        if (isNewFile) fileList.Add(file.FullName);
                    }
                }
                return fileList.ToArray();
            }
            else
            {
                Debug.LogWarning("QuickPath Warning: Directory " + directoryPath + " is not found.");
            }
            return null;
        }

        /// <summary>
        /// These four wrappers return System.IO.Path results unchanged; QuickFile depends on
        /// GetFileName and GetDirectoryName to split its paths.
        /// </summary>
        public static String GetFileName(string path)
        {
            return Path.GetFileName(path);
        }

        public static String GetFileNameWithoutExtension(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        public static String GetExtension(string path)
        {
            return Path.GetExtension(path);
        }

        public static String GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        QuickPath() { }
    }


    public sealed class QuickSerializer
    {
        /// <summary>
        /// Keyed by exact type. Serialize(obj) looks up obj.GetType(), so an object of a derived
        /// type misses a serializer that was registered only for its base type.
        /// </summary>
        static Dictionary<Type, XmlSerializer> serializers =
            new Dictionary<Type, XmlSerializer>();

        /// <summary>
        /// extraTypes are passed to XmlSerializer so that other types appearing in the object graph
        /// can be written and read. Registering the same type again only warns, and the new
        /// serializer replaces the old one.
        /// </summary>
        public static void CreateSerializer(Type type, params Type[] extraTypes)
        {
            if (serializers.ContainsKey(type))
            {
                Debug.LogWarning("SerializedFile Warning: " + type.FullName + " serializer already exists!");
            }
            serializers[type] = new XmlSerializer(type, extraTypes);
            return;
        }

        /// <summary>
        /// Uses the serializer for the given type rather than the object's own type. A derived
        /// object can then go through its base type's serializer, provided that type was registered
        /// as an extra type.
        /// </summary>
        public static string Serialize(Type type, System.Object obj)
        {
            if (obj == null)
            {
                Debug.LogError("SerializedFile Error: No object can be serialize to xml!");
                return "";
            }
            XmlSerializer serializer;
            serializers.TryGetValue(type, out serializer);
            if (serializer == null)
            {
                Debug.LogError("SerializedFile Error: " + type.FullName + " serializer can not found!");
                return "";
            }
            return SerializeObject(serializer, obj);
        }

        public static string Serialize(System.Object obj)
        {
            if (obj == null)
            {
                Debug.LogError("SerializedFile Error: No object can be serialize to xml!");
                return "";
            }
            System.Type type = obj.GetType();
            XmlSerializer serializer;
            serializers.TryGetValue(type, out serializer);
            if (serializer == null)
            {
                Debug.LogError("SerializedFile Error: " + type.FullName + " serializer can not found!");
                return "";
            }
            return SerializeObject(serializer, obj);
        }

        /// <summary>
        /// T only picks the cached serializer; obj is not checked against T before it is written.
        /// </summary>
        public static string Serialize<T>(System.Object obj)
        {
            if (obj == null)
            {
                Debug.LogError("SerializedFile Error: No object can be serialize to xml!");
                return "";
            }
            Type type = typeof(T);
            XmlSerializer serializer;
            serializers.TryGetValue(type, out serializer);
            if (serializer == null)
            {
                Debug.LogError("SerializedFile Error: " + type.FullName + " serializer can not found!");
                return "";
            }
            return SerializeObject(serializer, obj);
        }

        /// <summary>
        /// Returns null when no serializer is registered. Unlike Deserialize&lt;T&gt;, it passes
        /// empty text straight on to the reader.
        /// </summary>
        public static System.Object Deserialize(Type type, string xmlized)
        {
            XmlSerializer serializer;
            serializers.TryGetValue(type, out serializer);
            if (serializer == null)
            {
                Debug.LogError("SerializedFile Error: " + type.FullName + " serializer can not found!");
                return null;
            }
            return DeserializeObject(serializer, xmlized);
        }

        public static T Deserialize<T>(string xmlized)
        {
            T results = default(T);
            Type type = typeof(T);
            XmlSerializer serializer;
            serializers.TryGetValue(type, out serializer);
            if (serializer == null)
            {
                Debug.LogError("SerializedFile Error: " + type.FullName + " serializer can not found!");
                return results;
            }
            // Empty text, such as what ReadFile returns for a missing file, yields default(T)
            // without parsing.
            if (!xmlized.Equals(""))
            {
                results = (T)DeserializeObject(serializer, xmlized);
            }
            return results;
        }

        static string SerializeObject(XmlSerializer serializer, System.Object obj)
        {
            // Writes the XML as UTF-8 into an in-memory stream, then decodes the stream's whole
            // buffer back into a string.
            XmlTextWriter memoryWriter = new XmlTextWriter(new MemoryStream(), new UTF8Encoding(false));
            serializer.Serialize(memoryWriter, obj);
            return UTF8ByteArrayToString(((MemoryStream)memoryWriter.BaseStream).ToArray());
        }

        static System.Object DeserializeObject(XmlSerializer serializer, string xmlized)
        {
            // Re-encodes the string to UTF-8 and reads it with DTD processing ignored and no
            // resolver, so doctype declarations and external references in the text are not
            // loaded.
            MemoryStream streamMemory = new MemoryStream(StringToUTF8ByteArray(xmlized));
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            return serializer.Deserialize(XmlReader.Create(streamMemory, settings));
        }

        /// <summary>
        /// A plain UTF8Encoding replaces invalid bytes instead of throwing. This helper and the one
        /// below convert in opposite directions.
        /// </summary>
        static String UTF8ByteArrayToString(Byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            String constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        static Byte[] StringToUTF8ByteArray(string xmlized)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] bytes = encoding.GetBytes(xmlized);
            return bytes;
        }

        QuickSerializer() { }
    }
}
