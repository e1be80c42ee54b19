/*
 * An animation clip as plain data, which the clip files are read into off the main thread: curves,
 * each bound to an object path, a component type name and a property, with its keys and wrap
 * modes. GetClip builds the legacy clip on the main thread; a curve whose type is not found in the
 * loaded assemblies is left out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SceneStudio
{
    public class AnimationClipData
    {
        public List<AnimationClipCurveData> curves = new List<AnimationClipCurveData>();

        public AnimationClip GetClip()
        {
            var clip = new AnimationClip { legacy = true };
            foreach (var c in curves)
            {
                Type type = FindType(c.type);
                if (type == null) continue;
                var curve = new AnimationCurve { preWrapMode = c.curve.preWrapMode, postWrapMode = c.curve.postWrapMode };
                foreach (var k in c.curve.keys)
                {
                    curve.AddKey(new Keyframe(k.time, k.value, k.inTangent, k.outTangent));
                }
                clip.SetCurve(c.relativePath, type, c.propertyName, curve);
            }
            return clip;
        }

        static Type FindType(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name);
                if (type != null) return type;
            }
            return null;
        }
    }

    public class AnimationClipCurveData
    {
        public string relativePath;
        public string propertyName;
        public string type;
        public AnimationCurveData curve = new AnimationCurveData();
    }

    public class AnimationCurveData
    {
        public List<KeyframeData> keys = new List<KeyframeData>();
        public WrapMode preWrapMode;
        public WrapMode postWrapMode;
    }

    public class KeyframeData
    {
        public float inTangent;
        public float outTangent;
        public float time;
        public float value;
    }
}
