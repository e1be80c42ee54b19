/*
 * Saves and loads all of AnimationManager's clips as a JSON index file plus one JSON ".clip" file
 * per clip in an "AnimatoinClip" folder beside that index. Saving walks the clip names and writes
 * each clip under the ID of the first object registered to it. The relative file path is then
 * listed in the index. Loading reads the index, reads each listed file's bytes from the project
 * path and queues them with ThreadToParse after setting its Count. AndroidAnimationParse is the
 * per-clip step: it converts, adds and registers the clip, then calls ParseFinish. An empty index
 * calls OnAnimationLoaded directly.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Text;

using UnityEngine.UI;
using System;
namespace SceneStudio
{
    public sealed class PersistentAnimationFiles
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
            public string version;
        }

        #endregion

        #region 加载

        /// <summary>
        /// Only version "1.0" is read; any other tag returns without loading anything.
        /// </summary>
        public static void Load(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) { return; }
            var serializedString = Encoding.UTF8.GetString(Singleton<ReadByte>.Instance.GetBytes(filePath));

            string version = JsonUtility.FromJson<VersionData>(serializedString).version;

            switch (version)
            {
                case "1.0":
                    Load_1(serializedString,filePath);
                    break;

            }

        }

        #endregion

        #region 版本1.0
        //1.保存方法
        static void Save_1(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) { return; }
            string[] allClip = Singleton<AnimationManager>.Instance.AnimationClipNames;
            // dir ends with a separator, so the relative file names can be appended directly.
            string dir = Path.GetDirectoryName(filePath) + Path.AltDirectorySeparatorChar;
            // The folder is created before any clip file is written into it.
            if(!Directory.Exists(dir + "AnimatoinClip/"))
            {
                Directory.CreateDirectory(dir + "AnimatoinClip/");
            }

           
            AnimationFilesData_1 fileDatas = new AnimationFilesData_1();
            for (int i = 0; i < allClip.Length; i++)
            {
                AnimationClipData_1 data = new AnimationClipData_1();
                AnimationClipData clip = Singleton<AnimationManager>.Instance.GetAnimationClipData(allClip[i]);
                data.SetAnimationClipData(clip);
                data.version = "1.0";
                // Clips with no registered object get no file and no index entry. A clip used by
                // several objects is saved once, under ids[0] only.
                string[] ids = Singleton<AnimationManager>.Instance.GetRegisteredObjects(allClip[i]);
                if (ids == null || ids.Length == 0)
                {
                    continue;
                }
                data.id = ids[0];
                // id "A12" gives "AnimatoinClip/A12.clip", stored relative to the index folder. If
                // two clips share a first ID, the later write replaces the earlier file, but both
                // entries are added to the index.
                string file = "AnimatoinClip/" + data.id + ".clip";
                fileDatas.files.Add(file);
                File.WriteAllBytes(dir + file, Encoding.UTF8.GetBytes(JsonUtility.ToJson(data)));
            }

            fileDatas.version = "1.0";
            // The index is written after all clip files, and it lists only the clips that were
            // saved.
            File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(JsonUtility.ToJson(fileDatas)));


            Debug.Log("动画文件版本：" + fileDatas.version + "已保存");

        }
        //2.加载方法
        private static void Load_1(string serialized,string filePath)
        {
            AnimationFilesData_1 data = JsonUtility.FromJson<AnimationFilesData_1>(serialized);

            Debug.Log("读取动画文件版本：" + data.version);

            // No clip will be queued, so the loaded notification is raised here instead.
            if (data.files.Count == 0)
            {
                Singleton<StudioDataManager>.Instance.OnAnimationLoaded();
                return;
            }
            // Joined to each relative name with no separator, so ProjectPath must end with one and
            // must be the folder the index was saved into.
            string DirectoryPath = Singleton<StudioDataManager>.Instance.ProjectPath ;

            // The expected total is set before the first clip is queued.
            Singleton<ThreadToParse>.Instance.Count = data.files.Count;
            data.files.ForEach(o=>
            {
                string file = DirectoryPath + o;
                var bytes = Singleton<ReadByte>.Instance.GetBytes(file);
                ThreadToParse.ClipParseData clipData = new ThreadToParse.ClipParseData(o, bytes);
                Singleton<ThreadToParse>.Instance.ThreadAnimationClip(clipData);
                bytes = null;
            });

        }
        /// <summary>
        /// The clip's key in AnimationManager is the relative file path, e.g.
        /// "AnimatoinClip/A12.clip", and not a clip name. The object it is registered to comes from
        /// the clip's id field.
        /// </summary>
        public static void AndroidAnimationParse(ThreadToParse.ClipParseData clipdata)
        {
            AnimationClipData_1 data = JsonUtility.FromJson<AnimationClipData_1>(Encoding.UTF8.GetString(clipdata.bytes));
            AnimationClipData clip = data.GetAnimationClipData();
            Singleton<AnimationManager>.Instance.AddAnimationClipData(clipdata.file, clip);
            Singleton<AnimationManager>.Instance.RegisterAnimationClipData(clipdata.file,data.id);
            // Reports one finished clip back to ThreadToParse after the clip is registered.
            Singleton<ThreadToParse>.Instance.ParseFinish();
            clipdata = null;

        }   

        #region 数据类
        [Serializable]
        class AnimationFilesData_1
        {     
            public string version;

            public List<string> files = new List<string>();

        }

        [Serializable]
        class AnimationClipData_1
        {
            public string version;
            public string id;
            public List<AnimationClipCurveData_1> animationClipCurveDatas = new List<AnimationClipCurveData_1>();
            public AnimationClipData GetAnimationClipData()
            {
                AnimationClipData data = new AnimationClipData();
                data.curves.Clear();
                foreach (var o in animationClipCurveDatas)
                {
                    data.curves.Add(o.GetAnimationCurveData());
                }
                return data;
            }

            /// <summary>
            /// Inverse of GetAnimationClipData: replaces the list with one serialized curve per
            /// runtime curve, in order.
            /// </summary>
            public void SetAnimationClipData(AnimationClipData data)
            {
                animationClipCurveDatas.Clear();
                data.curves.ForEach(x =>
                {
                    var curveData = new AnimationClipCurveData_1();
                    curveData.SetAnimationCurveData(x);
                    animationClipCurveDatas.Add(curveData);
                });

            }
        }
        [Serializable]
        class AnimationClipCurveData_1
        {
            public AnimationCurveData_1 curve = new AnimationCurveData_1();
            public string path;
            public string propertyName;
            public string type;

            public AnimationClipCurveData GetAnimationCurveData()
            {
                return new AnimationClipCurveData { relativePath = this.path, propertyName = this.propertyName, type = this.type, curve = curve.GetAnimationCurveData() };
            }
            /// <summary>
            /// Copies the runtime curve in and renames relativePath to the JSON key "path".
            /// </summary>
            public void SetAnimationCurveData(AnimationClipCurveData data)
            {
                curve.SetAnimationCurveData(data.curve);
                path = data.relativePath;
                propertyName = data.propertyName;
                type = data.type;
            }
        }
        [Serializable]
        class AnimationCurveData_1
        {
            public List<KeyframeData_1> keys = new List<KeyframeData_1>();
            public WrapMode postWrapMode;
            public WrapMode preWrapMode;
            public AnimationCurveData GetAnimationCurveData()
            {
                AnimationCurveData data = new AnimationCurveData();
                data.postWrapMode = postWrapMode;
                data.preWrapMode = preWrapMode;
                data.keys.Clear();
                foreach (var o in keys)
                {
                    data.keys.Add(o.GetKeyframeData());
                }
                return data;
            }
            /// <summary>
            /// Rebuilds keys in the same order and copies both wrap modes, so a save-then-load
            /// round trip keeps the curve.
            /// </summary>
            public void SetAnimationCurveData(AnimationCurveData data)
            {
                keys.Clear();
                data.keys.ForEach(x =>
                {
                    var keyframe = new KeyframeData_1();
                    keyframe.SetKeyframeData(x);
                    keys.Add(keyframe);
                });

                postWrapMode = data.postWrapMode;
                preWrapMode = data.preWrapMode;
            }
        }
        [Serializable]
        sealed class KeyframeData_1
        {
            public float inTangent;

            public float outTangent;

            public float time;

            public float value;

            public KeyframeData GetKeyframeData()
            {
                return new KeyframeData { inTangent = inTangent, outTangent = outTangent, time = time, value = value };
            }
            public void SetKeyframeData(KeyframeData data)
            {
                inTangent = data.inTangent;
                outTangent = data.outTangent;
                time = data.time;
                value = data.value;

            }
        }
        #endregion

        #endregion
    }
}
