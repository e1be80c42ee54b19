/*
 * One key of an animation curve as plain data, convertible to and from Unity's Keyframe.
 */
namespace BraraRo.IV.Common
{
    using UnityEngine;

    public class KeyframeData
    {
        public float Time { get; set; }
        public float Value { get; set; }
        public float InTangent { get; set; }
        public float OutTangent { get; set; }

        public static implicit operator Keyframe(KeyframeData v)
        {
            return new Keyframe(v.Time, v.Value, v.InTangent, v.OutTangent);
        }

        public static implicit operator KeyframeData(Keyframe v)
        {
            return new KeyframeData { Time = v.time, Value = v.value, InTangent = v.inTangent, OutTangent = v.outTangent };
        }
    }
}
