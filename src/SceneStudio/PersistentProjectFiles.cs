/*
 * Saves and restores the project's file list, held in ProjectFilesManager.ProjectFiles, as
 * versioned JSON. Save writes the array with version "1.0" and a fixed project value of "3.0".
 * Load checks the version, and only for "1.0" replaces the manager's list with the stored array.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace SceneStudio
{
    public sealed class PersistentProjectFiles
    {
        public static void Save(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            Save_1(filePath);
        }

        public static void Load(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            byte[] data = Singleton<ReadByte>.Instance.GetBytes(filePath);
            string serialized = System.Text.Encoding.UTF8.GetString(data);
            // Only "1.0" is recognised. Any other version leaves ProjectFiles unchanged.
            VersionData versionData = JsonUtility.FromJson<VersionData>(serialized);
            switch (versionData.version)
            {
                case "1.0":
                    Load_1(serialized);
                    break;
                default:
                    break;
            }
        }

        [System.Serializable]
        class VersionData
        {
            public string version = "";
        }

        [System.Serializable]
        class ProjectData_1
        {
            public string project;
            public string version; //"1.0"
            /// <summary>
            /// JsonUtility serializes this string array directly, and Load_1 assigns the
            /// deserialized array back as it is, replacing the manager's whole list.
            /// </summary>
            public string[] files;
        }
        static void Save_1(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            ProjectData_1 data = new ProjectData_1()
            {
                project = "3.0",
                version = "1.0",
                files = ProjectFilesManager.Instance.ProjectFiles
            };

            File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(JsonUtility.ToJson(data)));
        }
        static void Load_1(string serialized)
        {
            ProjectData_1 data = JsonUtility.FromJson<ProjectData_1>(serialized);

            ProjectFilesManager.Instance.ProjectFiles = data.files;
        }
    }
}
