/*
 * Serializable mirror of a Unity AnimationCurve: an array of KeyframeData with a stored Length
 * plus the two wrap modes, convertible both ways through implicit operators.
 */
using UnityEngine;

namespace BraraRo.IV.Common
{
    /// <summary>
    /// 关键点数据
    /// </summary>
    public class AnimationCurveData
    {
        private KeyframeData[] keys;
        public AnimationCurveData() { }
        /// <summary>
        /// Copies the given keys into a new array; with null or no keys, Keys stays null and Length
        /// stays 0.
        /// </summary>
        public AnimationCurveData(params KeyframeData[] keys)
        {
            if (keys == null || keys.Length == 0)
                return;

            Length = keys.Length;
            Keys = new KeyframeData[Length];
            for (int i = 0; i < Length; i++)
            {
                Keys[i] = keys[i];
            }
        }

        public int Length { get; private set; }
        public KeyframeData[] Keys
        {
            get
            {
                return keys;
            }

            set
            {
                keys = value;
                if (value != null)
                    Length = keys.Length;
            }
        }

        public WrapMode PreWrapMode { get; set; }
        public WrapMode PostWrapMode { get; set; }

        /// <summary>
        /// Builds the curve key by key with AddKey, which does not add a key at a time that already
        /// has one, so keys with duplicate times collapse to the first.
        /// </summary>
        public static implicit operator AnimationCurve(AnimationCurveData v)
        {
            AnimationCurve curve = new AnimationCurve()
            {
                preWrapMode = v.PreWrapMode,
                postWrapMode = v.PostWrapMode,
            };

            if (v.Length < 0)
                return curve;

            // An empty KeyframeData array or a Length of 0 yields a curve with no keys but with
            // the wrap modes set.
            for (int i = 0; i < v.Length; i++)
            {
                curve.AddKey(v.Keys[i]);
            }

            return curve;
        }

        /// <summary>
        /// Copies both wrap modes and every keyframe into a new KeyframeData array of the curve's
        /// length; a curve with no keys gives a zero-length array.
        /// </summary>
        public static implicit operator AnimationCurveData(AnimationCurve v)
        {
            AnimationCurveData data = new AnimationCurveData()
            {
                PreWrapMode = v.preWrapMode,
                PostWrapMode = v.postWrapMode,
            };

            if (v.length < 0)
                return data;

            data.Length = v.length;
            data.Keys = new KeyframeData[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                data.Keys[i] = v.keys[i];
            }

            return data;
        }

    }
}
