/*
 * Rebuilds a legacy Unity AnimationClip from serializable data held in four parallel lists, where
 * index i of the paths, type names, property names and curves together describes one curve
 * binding. GetClip walks those lists and resolves each type name through BraraRoGetType. It
 * converts each AnimationCurveData to an AnimationCurve through that class's implicit operator
 * before passing it to SetCurve.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BraraRo.IV.Common
{
    /// <summary>
    /// 动画数据类，用于动画的序列化和反序列化
    /// </summary>
    public class AnimationClipData
    {
        /// <summary>
        /// The four lists must stay the same length because GetClip loops over curves.Count and
        /// indexes the other three with the same i; a shorter list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected List<string> relativePaths = new List<string>();
        protected List<string> types = new List<string>();
        protected List<string> propertyNames = new List<string>();
        protected List<AnimationCurveData> curves = new List<AnimationCurveData>();

        public AnimationClipData()
        {

        }

        /// <summary>
        /// 相对路径
        /// </summary>
        public List<string> RelativePaths
        {
            get { return relativePaths; }
            // Each setter stores the caller's list itself, not a copy, so a later Clear also
            // empties that caller's list.
            set { relativePaths = value; }
        }
        /// <summary>
        /// 类型名
        /// </summary>
        public List<string> Types
        {
            get { return types; }
            set { types = value; }
        }
        /// <summary>
        /// 属性名
        /// </summary>
        public List<string> PropertyNames
        {
            get { return propertyNames; }
            set { propertyNames = value; }
        }
        /// <summary>
        /// 数据
        /// </summary>
        public List<AnimationCurveData> Curves
        {
            get { return curves; }
            set { curves = value; }
        }

        /// <summary>
        /// 获取AnimationClip实例
        /// </summary>
        /// <returns></returns>
        public AnimationClip GetClip()
        {
            AnimationClip clip = new AnimationClip();
            clip.name = "Default";
            // SetCurve only works at runtime on legacy clips, so the flag is set before any curve
            // is added.
            clip.legacy = true;
            // Walks from the last index down to 0, so three curves are set as indices 2, 1, 0;
            // curves[i] becomes an AnimationCurve through the implicit operator.
            for (int i = curves.Count - 1; i >= 0; i--)
            {
                clip.SetCurve(relativePaths[i], BraraRoGetType(types[i]), propertyNames[i], curves[i]);
            }

            // Runs only after every curve is in place, so it can realign the rotation keys already
            // in the clip toward the shortest interpolation path.
            clip.EnsureQuaternionContinuity();
            return clip;
        }

        /// <summary>
        /// Builds the clip the same way as the instance GetClip, but from arrays; every array must
        /// be at least curves.Length long.
        /// </summary>
        public static AnimationClip GetClip(string[] relativePaths, string[] typeFullNames, string[] propertyNames, AnimationCurveData[] curves)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = "Default";
            clip.legacy = true;
            for (int i = curves.Length - 1; i >= 0; i--)
            {
                clip.SetCurve(relativePaths[i], BraraRoGetType(typeFullNames[i]), propertyNames[i], curves[i]);
            }
            clip.EnsureQuaternionContinuity();
            return clip;
        }

        /// <summary>
        /// Empties all four lists together so they stay aligned by index.
        /// </summary>
        public void Clear()
        {
            relativePaths.Clear();
            types.Clear();
            propertyNames.Clear();
            curves.Clear();
        }

        /// <summary>
        /// Common Unity types are matched by short or full name, but SkinnedMeshRenderer only by
        /// its full name. Any other name goes through reflection, and the method returns null when
        /// nothing is found.
        /// </summary>
        static public Type BraraRoGetType(string typeName)
        {
            switch (typeName)
            {
                case "UnityEngine.Transform":
                case "Transform":
                    return typeof(Transform);

                case "UnityEngine.Material":
                case "Material":
                    return typeof(Material);

                case "UnityEngine.Mesh":
                case "Mesh":
                    return typeof(Mesh);

                case "UnityEngine.Texture":
                case "Texture":
                    return typeof(Texture);

                case "UnityEngine.Texture2D":
                case "Texture2D":
                    return typeof(Texture2D);

                case "UnityEngine.SkinnedMeshRenderer":
                    return typeof(SkinnedMeshRenderer);

                default:
                    // First tries the name qualified with the UnityEngine assembly, then the bare
                    // name, which Type.GetType looks up in the calling assembly and mscorlib.
                    var type = Type.GetType(typeName + ",UnityEngine");     //前部dll类
                    if (type != null)
                        return type;
                    type = Type.GetType(typeName);
                    if (type != null) return type;

                    // As a last try, loads the assembly named by the text before the first dot, so
                    // "BraraRo.IV.Foo" loads assembly "BraraRo"; a failed load returns null.
                    if (typeName.Contains("."))
                    {
                        Assembly assembly;
                        try { assembly = Assembly.Load(new AssemblyName(typeName.Substring(0, typeName.IndexOf('.')))); }
                        catch (Exception) { return null; }
                        if (assembly == null) return null;
                        type = assembly.GetType(typeName);
                        if (type != null) return type;
                    }

                    return null;
            }
        }
    }
}
