/*
 * Saves and restores which scene objects carry a RoamingServiceData component, as versioned JSON.
 * Save gathers every such component through ComponentManager and records only its object's
 * ObjectData ID under version "1.2". Load reads the file through ReadByte and checks the version
 * field. For "1.2", Load_1 adds a RoamingServiceData component to each scene object whose ID
 * matches a stored id. Only the presence of the component is stored, with no per-object settings.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using UnityEngine;

namespace SceneStudio
{
    public class PersistentRoamingService
    {
        #region methods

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
            // Only the version is read here. Anything other than "1.2" loads nothing and raises no
            // error.
            VersionData versionData = JsonUtility.FromJson<VersionData>(serialized);
            switch (versionData.version)
            {
                case "1.2":
                    Load_1(serialized);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region data structure
        [System.Serializable]
        class VersionData
        {
            public string version = "";
        }

        [System.Serializable]
        class RoamingServicesPersistenceData_1
        {
            public string version;
            /// <summary>
            /// JsonUtility uses field names as JSON keys, so renaming RoamingServicesData or id
            /// would stop existing files from loading.
            /// </summary>
            public List<RoamingServicePersistenceData_1> RoamingServicesData = new List<RoamingServicePersistenceData_1>();
        }
        [System.Serializable]
        class RoamingServicePersistenceData_1
        {
            public string id;
        }
        #endregion

        #region V-1.2

        /// <summary>
        /// Takes JSON text, not a path. The matching scene objects must already exist in
        /// SceneObjectsManager, and a stored id with no match is skipped.
        /// </summary>
        public static void Load_1(string serialized)
        {
            RoamingServicesPersistenceData_1 data = JsonUtility.FromJson<RoamingServicesPersistenceData_1>(serialized);

            Debug.Log("加载 识别物文件 版本：" + data.version);

            data.RoamingServicesData.ForEach(o =>
            {
                // 场景中识别 id 相同的物体加入漫游组件
                SceneObjectsManager.Instance.Objects.ToList().ForEach(h =>
                {
                    // Every object with a matching ID gets the component, including several
                    // objects that share one ID.
                    if (h.ID == o.id)
                    {
                        // 加入漫游组件
                        ComponentManager<RoamingServiceData>.Instance.Add(h.gameObject);
                    }
                });
            });
        }

        public static void Save_1(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            List<RoamingServiceData> roamingServiceDatas = ComponentManager<RoamingServiceData>.Instance.SelectAll(true);
            RoamingServicesPersistenceData_1 data = new RoamingServicesPersistenceData_1()
            {
                version = "1.2",
                RoamingServicesData = roamingServiceDatas.Select(o =>
                {
                    // The component's GameObject must have ObjectData, since its ID is the only
                    // value stored for each entry.
                    return new RoamingServicePersistenceData_1()
                    {
                        id = o.GetComponent<ObjectData>().ID
                    };
                }).ToList()
            };

            File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(JsonUtility.ToJson(data)));

            Debug.Log("漫游物体文件版本：" + data.version + "已保存");
        }
        #endregion
    }
}
