/*
 * Reads a single animation clip stored as JSON and converts it into the runtime AnimationClipData,
 * CurveData and KeyframeData types. Load first parses the text only into VersionData to read its
 * tag, then parses it again with the version-1 mirror classes. Their GetX methods then build the
 * runtime objects from the outside in.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using UnityEngine.UI;
using System;
namespace SceneStudio
{
    public class PersistentAnimationClip
    {
        #region 保存

        public static void Save(string filePath, AnimationClipData clip)
        {
            if (string.IsNullOrEmpty(filePath)) { return; }

            Save_1(filePath, clip);
        }

        [Serializable]
        class VersionData
        {
            public string version = "";
        }

        #endregion

        #region 加载

        /// <summary>
        /// Returns null for an empty path. The bytes come from the ReadByte singleton and are
        /// decoded as UTF-8.
        /// </summary>
        public static AnimationClipData Load(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) { return null; }
            var serializedString = Encoding.UTF8.GetString(Singleton<ReadByte>.Instance. GetBytes(filePath));

            // JsonUtility ignores fields the target class lacks, so the full clip text can be
            // parsed just for its version. A missing field leaves the default "".
            string version = JsonUtility.FromJson<VersionData>(serializedString).version;

            switch (version)
            {
                // Any version, including an empty or unknown tag, is parsed as version 1.
                case "1":
                default:
                    return Load_1(serializedString);

            }

        }

        #endregion

        #region 版本1
        //1.保存方法
        static void Save_1(string filePath, AnimationClipData data)
        {
            if (string.IsNullOrEmpty(filePath)) { return; }
        }
        //2.加载方法
        private static AnimationClipData Load_1(string serialized)
        {
            return JsonUtility.FromJson<AnimationClipData_1>(serialized).GetAnimationClipData();
        }

        #region 数据类
        [Serializable]
        class AnimationClipData_1
        {
            public string version = "";
            public List<AnimationClipCurveData_1> animationClipCurveDatas = new List<AnimationClipCurveData_1>();
            /// <summary>
            /// Builds one curve per serialized entry, keeping file order.
            /// </summary>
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
        }
        [Serializable]
        class AnimationClipCurveData_1
        {
            public AnimationCurveData_1 curve = new AnimationCurveData_1();
            /// <summary>
            /// The JSON key is "path", and it maps to relativePath on the runtime type. The field
            /// names here are the file format.
            /// </summary>
            public string path = "";
            public string propertyName = "";
            public string type = "";

            public AnimationClipCurveData GetAnimationCurveData()
            {
                return new AnimationClipCurveData { relativePath = this.path, propertyName = this.propertyName, type = this.type, curve = curve.GetAnimationCurveData() };
            }
        }
        [Serializable]
        class AnimationCurveData_1
        {
            public List<KeyframeData_1> keys = new List<KeyframeData_1>();
            /// <summary>
            /// JsonUtility writes enums as their integer values.
            /// </summary>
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
                // Each key carries four floats: the two tangents, the time and the value.
                return new KeyframeData { inTangent = inTangent, outTangent = outTangent, time = time, value = value };
            }
        }
        #endregion

        #endregion
    }
}
