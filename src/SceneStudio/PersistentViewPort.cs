/*
 * Saves the ObjectData ID of each object registered with ComponentManager<ViewPortData> to a UTF-8
 * JSON file. On load, every object under the scene root whose ID appears in the file is registered
 * again. The file holds only IDs, so a load works only when matching scene objects already exist.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace SceneStudio
{
    /// <summary>
    /// 视口序列化
    /// </summary>
    public class PersistentViewPort
    {
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="filePath"></param>
        public static void Save(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            Save_1(filePath);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="filePath"></param>
        public static void Load(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            // Here the file is parsed only for its version; Load_1 reads and parses it again from
            // the path.
            var bytes = Singleton<ReadByte>.Instance.GetBytes(filePath);
            var serialized = Encoding.UTF8.GetString(bytes);
            var version = JsonUtility.FromJson<ViewPortsPersistenceData>(serialized).version;
            // Versions "1.0" and "1.2" share the same loader, and any other version is ignored.
            // Save_1 itself writes "1.0".
            if (version == "1.0")
            {
                Load_1(filePath, Singleton<SceneObjectsManager>.Instance.SceneRoot);
            }
            else if (version == "1.2")
            {
                Load_1(filePath, Singleton<SceneObjectsManager>.Instance.SceneRoot);
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="filePath"></param>
        private static void Save_1(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            // 视口集合
            var viewPorts = Singleton<ComponentManager<ViewPortData>>.Instance.SelectAll(true);

            // The list returned by SelectAll(true) is reduced to the ObjectData ID of each
            // viewport object.
            var viewPortsData = new ViewPortsPersistenceData
            {
                version = "1.0",
                ViewPortsData = viewPorts.Select(o => new ViewPortPersistenceData
                {
                    id = o.GetComponent<ObjectData>().ID
                }).ToList()
            };

            File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(JsonUtility.ToJson(viewPortsData)));
            Debug.Log("视口文件版本：" + viewPortsData.version + "已保存");
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="filePath"></param>
        public static void Load_1(string filePath, GameObject parent)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            var bytes = Singleton<ReadByte>.Instance.GetBytes(filePath);
            var serialized = Encoding.UTF8.GetString(bytes);
            var viewPortsData = JsonUtility.FromJson<ViewPortsPersistenceData>(serialized);
            Debug.Log("视口文件版本：" + viewPortsData.version);
            viewPortsData.ViewPortsData.ForEach(o =>
            {
                // For each saved ID, every ObjectData under parent is scanned, including inactive
                // ones and parent itself. Each match is added, so a duplicated ID adds several
                // objects, and an ID with no match is skipped.
                parent.GetComponentsInChildren<ObjectData>(true).ToList().ForEach(h =>
                {
                    if (h.ID == o.id)
                    {
                        Singleton<ComponentManager<ViewPortData>>.Instance.Add(h.gameObject);
                    }
                });
            });
        }

        [Serializable]
        private class ViewPortsPersistenceData
        {
            public string version;
            public System.Collections.Generic.List<ViewPortPersistenceData> ViewPortsData = new System.Collections.Generic.List<ViewPortPersistenceData>();
        }

        [Serializable]
        private class ViewPortPersistenceData
        {
            public string id;
        }
    }
}
