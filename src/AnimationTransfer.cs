/*
 * Rebuilds legacy AnimationClips from JSON text read with Unity's JsonUtility. The JSON holds a
 * list of curve entries, each naming a target path, a component type name, a property name and a
 * keyframe curve with wrap modes, and each entry becomes one SetCurve call. The nested classes
 * only mirror that JSON shape and convert themselves to Unity types. GetIdFromJson reads just the
 * id field from the same format.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Reflection;

/* Add this script into Scene and mark as DonNotDestroy*/
public class AnimationTransfer : MonoBehaviour
{

    /// <summary>
    /// Field names must match the JSON keys that JsonUtility fills, so renaming them breaks
    /// parsing.
    /// </summary>
    [System.Serializable]
    class _KeyframeData
    {
        public float inTangent;
        public float outTangent;
        public float time;
        public float value;
        public Keyframe GetKeyframe()
        {
            return new Keyframe(time, value, inTangent, outTangent);
        }
    }
    [System.Serializable]
    class _AnimationCurveData
    {
        public List<_KeyframeData> keys = new List<_KeyframeData>();
        public WrapMode postWrapMode;
        public WrapMode preWrapMode;
        public AnimationCurve GetAnimationCurve()
        {
            AnimationCurve curve = new AnimationCurve();
            foreach (var key in keys)
            {
                curve.AddKey(key.GetKeyframe());
            }
            curve.postWrapMode = postWrapMode;
            curve.preWrapMode = preWrapMode;
            return curve;
        }
    }
    [System.Serializable]
    class _AnimationClipCurveData
    {
        public _AnimationCurveData curve;
        public string path;
        public string propertyName;
        public string type;
        /// <summary>
        /// Resolves a type name in three steps. It tries Type.GetType first. For a dotted name it
        /// then tries the assembly named by the text before the first dot, e.g.
        /// UnityEngine.Transform loads UnityEngine. Last, it tries every assembly referenced by the
        /// executing one, and returns null if none has the type.
        /// </summary>
        public Type GetType(string TypeName)
        {
            var type = Type.GetType(TypeName);
            if (type != null) return type;
            if (TypeName.Contains("."))
            {
                var assablyName = TypeName.Substring(0, TypeName.IndexOf('.'));
                Assembly assembly = null;
                try { assembly = Assembly.Load(assablyName); } catch (Exception) { }
                if (assembly != null)
                {
                    type = assembly.GetType(TypeName);
                    if (type != null) return type;
                }
            }
            var referencedAssemblies = Assembly.GetExecutingAssembly().GetReferencedAssemblies();
            foreach (var item in referencedAssemblies)
            {
                var assembly = Assembly.Load(item);
                if (assembly != null)
                {
                    type = assembly.GetType(TypeName);
                    if (type != null) return type;
                }
            }
            return null;
        }
    }
    [System.Serializable]
    class AnimationData
    {
        public string version;
        public string id;
        public List<_AnimationClipCurveData> animationClipCurveDatas = new List<_AnimationClipCurveData>();
    }
    /// <summary>
    /// SetCurve at runtime works only on legacy clips, so the returned clip must be played through
    /// the legacy Animation component.
    /// </summary>
    public AnimationClip GetClipFromJson(string jsonStr)
    {
        //load animation data from animation clip file
        var animationData = JsonUtility.FromJson<AnimationData>(jsonStr);
        if (animationData == null) return null;
        var clip = new AnimationClip();
        clip.legacy = true;
        foreach (var item in animationData.animationClipCurveDatas)
        {
            clip.SetCurve(item.path, item.GetType(item.type), item.propertyName, item.curve.GetAnimationCurve());
        }
        if (clip == null) return null;
        return clip;
    }
    public string GetIdFromJson(string jsonStr)
    {
        var animationData = JsonUtility.FromJson<AnimationData>(jsonStr);
        if (animationData == null) return null;
        return animationData.id;
    }
 
    /// <summary>
    /// Sets the named state's playhead and speed, which needs a state with that name already on the
    /// Animation. The same Animation is returned for chaining.
    /// </summary>
    public Animation setAnimationState(Animation animation, string name, float time, float speed)
    {
        animation[name].time = time;
        animation[name].speed = speed;
        return animation;
    }
}
