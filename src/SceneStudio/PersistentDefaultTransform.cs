/*
 * Records which scene objects carry a DefaultTransformData component by saving only their
 * ObjectData IDs as JSON. On load, the component is added again to every object under the scene
 * root whose ID matches. Load reads the version first, sends "1.0" and "1.2" to the same reader,
 * and ignores any other tag. Save_1 writes version "1.0".
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace SceneStudio
{
    /// <summary>
    /// Utilities for loading and saving the list of objects with preset positions.
    /// </summary>
    public class PersistentDefaultTransform
    {
        /// <summary>
        /// Save the list of objects with preset positions to disk.
        /// </summary>
        public static void Save(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) { return; }
            Save_1(filePath);
        }

        /// <summary>
        /// Restore preset positions from a text file.
        /// </summary>
        /// <param name="filePath">Full absolute path to the preset position file.</param>
        public static void Load(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) { return; }

            string serializedString = Encoding.UTF8.GetString(Singleton<ReadByte>.Instance.GetBytes(filePath));

            // Parsed only to read the tag; Load_1 reads the file again itself.
            string version = JsonUtility.FromJson<DefaultTransformsPersistenceData>(serializedString).version;
            switch (version)
            {
                case "1.0":
                    Load_1(filePath, Singleton<SceneObjectsManager>.Instance.SceneRoot);
                    break;
                case "1.2":
                Load_1(filePath, Singleton<SceneObjectsManager>.Instance.SceneRoot);
                    break;
            }
        }

        public static void Save_1(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) { return; }
            // Only which objects have the component is saved, not any transform values.
            List<DefaultTransformData> list = Singleton<ComponentManager<DefaultTransformData>>.Instance.SelectAll(true);

            DefaultTransformsPersistenceData persistenceData = new DefaultTransformsPersistenceData
            {
                version = "1.0",
                DefaultTransformsData = list.Select(o =>
                {
                    // Each listed object must carry an ObjectData; its ID is the only value
                    // stored.
                    return new DefaultTransformPersistenceData 
                    {id = o.GetComponent<ObjectData>().ID};
                }).ToList()

            };
            File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(JsonUtility.ToJson(persistenceData)));

            Debug.Log("预设位置版本：" + persistenceData.version + "已保存");

        }
        public static void Load_1(string filePath, GameObject parent)
        {
            if (string.IsNullOrEmpty(filePath)) { return; }

            string serializedString = Encoding.UTF8.GetString(Singleton<ReadByte>.Instance.GetBytes(filePath));

            DefaultTransformsPersistenceData data = JsonUtility.FromJson<DefaultTransformsPersistenceData>(serializedString);


            Debug.Log("预设位置版本：" + data.version);
            data.DefaultTransformsData.ForEach(o =>
            {
                // Lists every ObjectData under parent, including inactive ones, again for each
                // saved entry. Work grows as entries × objects.
                var sceneObjects = parent.GetComponentsInChildren<ObjectData>(true).ToList();
                sceneObjects.ForEach(h =>
                {
                    // Every object with a matching ID gets the component, so duplicate IDs in the
                    // scene all receive it, and an ID missing from the scene is dropped.
                    if (h.ID == o.id)
                    {
                        Singleton<ComponentManager<DefaultTransformData>>.Instance.Add(h.gameObject);
                    }
                });
            });
        }
        /// <summary>
        /// Data class to be serialized to text.
        /// </summary>
        [Serializable]
        class DefaultTransformsPersistenceData
        {
            public string version;
            public List<DefaultTransformPersistenceData> DefaultTransformsData = new List<DefaultTransformPersistenceData>();
        }

        [Serializable]
        class DefaultTransformPersistenceData
        {
            public string id;
        }
    }
}
