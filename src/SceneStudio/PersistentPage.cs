/*
 * Saves and restores the page-level names held by PageManager as a small versioned JSON file. Save
 * writes the page, model, marker, sorting and cover names tagged "1.2". Load checks the version
 * field and sends both "1.0" and "1.2" files to the same Load_1, which copies the names back and
 * registers the marker name with ProjectFilesManager.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace SceneStudio
{
    public class PersistentPage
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
            // Only the version field is read here. Any version other than "1.0" or "1.2" loads
            // nothing.
            VersionData versionData = JsonUtility.FromJson<VersionData>(serialized);
            switch (versionData.version)
            {
                case "1.0":
                    Load_1(serialized);
                    break;
                case "1.2":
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
        class PagePersistenceData_1
        {
            public string version;
            public string pageName;
            public string modelName;
            public string markerName;
            public string sortingName;
            public string coverName;
        }

        #region V-1.2

        static void Load_1(string serialized)
        {
            PagePersistenceData_1 data = JsonUtility.FromJson<PagePersistenceData_1>(serialized);

            // A "1.0" file has no cover name, so CoverName is set only for other versions. For
            // "1.0" it keeps whatever value PageManager already had.
            Debug.Log("加载 页面信息配置文件 版本：" + data.version);

            PageManager.Instance.PageName = data.pageName;
            PageManager.Instance.ModelName = data.modelName;
            PageManager.Instance.MarkerName = data.markerName;
            PageManager.Instance.SortingName = data.sortingName;

            // The marker name is registered as a project file on every load, whichever version was
            // read.
            ProjectFilesManager.Instance.RegisterFile(data.markerName);

            // 不同版本兼容
            if ( data.version != "1.0")
                PageManager.Instance.CoverName = data.coverName;

        }
        static void Save_1(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            PagePersistenceData_1 data = new PagePersistenceData_1();
            data.version = "1.2";
            data.pageName = PageManager.Instance.PageName;
            data.modelName = PageManager.Instance.ModelName;
            data.markerName = PageManager.Instance.MarkerName;
            data.sortingName = PageManager.Instance.SortingName;
            // Saving always writes the "1.2" layout, including coverName, so a "1.0" file that is
            // loaded and saved again comes out as "1.2".
            data.coverName = PageManager.Instance.CoverName;

            File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(JsonUtility.ToJson(data)));

            Debug.Log("页面信息配置文件版本：" + data.version + "已保存");
        }
        #endregion
    }
}
