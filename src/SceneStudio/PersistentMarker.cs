/*
 * Saves and restores per-object marker settings as a versioned JSON file. Save collects every
 * MarkerData component from ComponentManager, pairs each with its object's ObjectData ID, and
 * writes the list tagged "1.2" as UTF-8 JSON. Load reads the bytes through ReadByte, parses only
 * the version field first, and passes the text to Load_1 only for "1.2". Load_1 matches stored ids
 * against the objects SceneObjectsManager already holds, so the scene must be loaded before
 * markers.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using UnityEngine;

namespace SceneStudio
{
    public class PersistentMarker
    {
        /// <summary>
        /// A null or empty path returns without writing anything; otherwise the current "1.2"
        /// layout is written.
        /// </summary>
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

            // JsonUtility ignores JSON fields the target type lacks, so this reads just the
            // version; the chosen loader then parses the same text again into its full type.
            VersionData versionData = JsonUtility.FromJson<VersionData>(serialized);
            switch (versionData.version)
            {
                case "1.2":
                    Load_1(serialized);
                    break;
                // Any version other than "1.2" loads nothing and raises no error.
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
        class MarkersPersistenceData_1
        {
            public string version = "";
            public List<MarkerPersistenceData_1> markersData = new List<MarkerPersistenceData_1>();
        }
        [System.Serializable]
        class MarkerPersistenceData_1
        {
            public string id;
            public string marker_type;
            public float originalSize_x;
            public float originalSize_y;
            public float size_x;
            public float size_y;
        }

        #region V-1.2

        static void Load_1(string serialized)
        {
            MarkersPersistenceData_1 data = JsonUtility.FromJson<MarkersPersistenceData_1>(serialized);

            Debug.Log("识别物文件版本：" + data.version);

            data.markersData.ForEach(o =>
            {
                // 场景中识别 id 相同的物体加入识别组件
                SceneObjectsManager.Instance.Objects.ToList().ForEach(h =>
                {
                    // Every scene object whose ID equals the stored id gets a MarkerData added, so
                    // objects sharing an ID each get one. A stored id with no match is skipped.
                    if (h.ID == o.id)
                    {
                        // 加入识别组件
                        MarkerData markerData = ComponentManager<MarkerData>.Instance.Add(h.gameObject);

                        markerData.MarkerType = o.marker_type;
                        markerData.OriginalSize = new Vector2(o.originalSize_x, o.originalSize_y);
                        markerData.Size = new Vector2(o.size_x, o.size_y);
                    }
                });
            });
        }
        static void Save_1(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            List<MarkerData> markerDatas = ComponentManager<MarkerData>.Instance.SelectAll(true);
            MarkersPersistenceData_1 data = new MarkersPersistenceData_1()
            {
                version = "1.2",
                markersData = markerDatas.Select(o =>
                {
                    // The marker's object must carry ObjectData, because its ID is the key Load_1
                    // matches on. Each Vector2 is split into separate x and y floats, so a size of
                    // (2, 3) is stored as size_x 2 and size_y 3.
                    return new MarkerPersistenceData_1()
                    {
                        id = o.GetComponent<ObjectData>().ID,
                        marker_type = o.MarkerType,
                        originalSize_x = o.OriginalSize.x,
                        originalSize_y = o.OriginalSize.y,
                        size_x = o.Size.x,
                        size_y = o.Size.y
                    };
                }).ToList()
            };

            // WriteAllBytes creates the file or overwrites an existing one.
            File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(JsonUtility.ToJson(data)));

            Debug.Log("识别物文件版本：" + data.version + "已保存");
        }
        #endregion
    }
}
