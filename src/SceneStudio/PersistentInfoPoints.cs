/*
 * Saves and restores info points: a description plus lists of image, audio and movie paths kept in
 * PointData components. Saving gathers the PointData entries from their ComponentManager and
 * writes each with its owner's ObjectData ID and name under version "1.2". Loading accepts only
 * that version. For each saved point, it adds PointData to every scene object with the same ID and
 * copies the fields back; the stored name is not read.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using System.Collections.Generic;
using UnityEngine;

namespace SceneStudio
{
    public class PersistentInfoPoints
    {

        #region 保存
        public static void Save(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) { return; }

            Save_1(filePath);

        }

        [Serializable]
        class VersionData
        {
            public string version = "";
        }

        #endregion

        #region 加载
        public static void Load(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) { return; }

            string serializedString = Encoding.UTF8.GetString(Singleton<ReadByte>.Instance.GetBytes(filePath));

            // JsonUtility ignores the point list here and reads only the tag, which defaults to ""
            // when missing.
            string version = JsonUtility.FromJson<VersionData>(serializedString).version;
            switch (version)
            {
                case "1.2":
                    // Unlike the default-transform reader, Load_1 takes the text already read and
                    // does not reopen the file.
                    Load_1(serializedString);
                    break;
            }
        }

        #endregion

        #region 版本1.2

        public static void Load_1(string serialized)
        {
            PointsPersistenceData_1 data = JsonUtility.FromJson<PointsPersistenceData_1>(serialized);


            Debug.Log("加载 标记点文件 版本：" + data.version);
            data.pointsData.ForEach(o =>
            {
                // A fresh snapshot of the managed objects is taken for each saved point, and
                // points are matched by ID alone.
                var sceneObjects = Singleton<SceneObjectsManager>.Instance.Objects.ToList();
                sceneObjects.ForEach(h =>
                {
                    if (h.ID == o.id)
                    {
                        // The component is added first, then filled, so its media paths come from
                        // the file, not from any earlier state.
                        PointData pointData = Singleton<ComponentManager<PointData>>.Instance.Add(h.gameObject);
                            pointData.Description = o.description;
                            pointData.ImagePath = o.image_path;
                            pointData.AudioPath = o.audio_path;
                            pointData.MoviePath = o.movie_path;

                    }
                });

            });
        }
        public static void Save_1(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) { return; }
            List<PointData> list = Singleton<ComponentManager<PointData>>.Instance.SelectAll(true);

            PointsPersistenceData_1 persistenceData = new PointsPersistenceData_1
            {
                version = "1.2",
                pointsData = list.Select(o =>
                {
                    return new PointPersistenceData_1
                    {
                        name = o.gameObject.name,
                        id = o.GetComponent<ObjectData>().ID,
                        description = o.Description,
                        image_path = o.ImagePath,
                        audio_path = o.AudioPath,
                        movie_path = o.MoviePath


                    };
                }).ToList()

            };
            File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(JsonUtility.ToJson(persistenceData)));
            Debug.Log("标记点文件版本：" + persistenceData.version + "已保存");
        }
        #region 存储类

        /// <summary>
        /// Data class to be serialized to text.
        /// </summary>
        [Serializable]
        class PointsPersistenceData_1
        {
            public string version = "";
            public List<PointPersistenceData_1> pointsData = new List<PointPersistenceData_1>();
        }
        /// <summary>
        /// Data class representing a single info point, to be serialized to text.
        /// </summary>
        [Serializable]
        class PointPersistenceData_1
        {
            public string id = "";
            public string name = "";
            public string description = "";
            /// <summary>
            /// The lists start empty, so a point without media is written as an empty JSON array.
            /// </summary>
            public List<string> image_path = new List<string>();
            public List<string> audio_path = new List<string>();
            public List<string> movie_path = new List<string>();
        }
        #endregion
        #endregion
    }
}
