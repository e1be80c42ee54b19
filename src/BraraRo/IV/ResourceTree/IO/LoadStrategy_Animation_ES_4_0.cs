/*
 * Synchronous loader for animation files in the 4.0 layout, read straight from a local path. The
 * file starts with an empty flag, followed by three header strings and then the curve data. The
 * layout mirrors what SaveStrategy_Animation_ES_4_0 writes. The decoded data goes into
 * resource.ClipData, which then builds resource.Clip. The protected Load(reader, resource) is
 * reused by the web subclass.
 */
namespace BraraRo.IV.ResourceTree.IO {
	using System.Collections.Generic;
	using System;
	using UnityEngine;

	/// <summary>
	/// 【动画】自适应 ES2 4.0 本地同步加载策略
	/// </summary>
	public class LoadStrategy_Animation_ES_4_0 : LoadStrategy<AnimationResource> {
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="uri">资源统一资源标识符</param>
		public LoadStrategy_Animation_ES_4_0(Uri uri) : base(uri) {

		}

		/// <summary>
		/// Because reading is synchronous, OnLoaded fires before this method returns. It also fires
		/// when the file is marked empty, in which case Clip is left unchanged.
		/// </summary>
		public override void Load (AnimationResource resource, ContainerNode root) {
            // The URI path is unescaped into a file path before opening, so, for example, %20 in
            // the URI becomes a space in the path.
            using(ES2Reader reader = ES2Reader.Create(Uri.UnescapeDataString(uri.AbsolutePath))) {
                bool empty = reader.Read<bool>();
                if(!empty) {
                    Load(reader, resource);
                    resource.Clip = resource.ClipData.GetClip();
                }
            }
            Loaded();
		}

        /// <summary>
        /// 从文件结合资源树节点，加载数据到场景（数据->场景）
        /// <remarks>
        /// 文件读取器初始化后，文件尚未读取，使用 Read 方法解码初始化信息；
        /// 如果资源树节点与文件结合信息没有异常，使用 Read 方法将文件中的数据按顺序解码到场景中。
        /// </remarks>
        /// </summary>
        /// <param name="reader">文件读取器</param>
        /// <param name="resource">结合的资源节点</param>
        protected void Load (ES2Reader reader, AnimationResource resource) {
            // Skips the three header strings written by the 4.0 saver. Their values are not
            // checked.
            reader.Read<string>();
            reader.Read<string>();
            reader.Read<string>();
            // count is the number of curves. It drives the curve loop below and is independent of
            // the three lists read next.
            int count = reader.Read<int>();
            resource.ClipData.RelativePaths = reader.ReadList<string>();
            resource.ClipData.Types = reader.ReadList<string>();
            resource.ClipData.PropertyNames = reader.ReadList<string>();
            // Any earlier curves are replaced by a new list, so loading twice does not append.
            resource.ClipData.Curves = new List<Common.AnimationCurveData>();
            for(int i = 0; i < count; ++i) {
                resource.ClipData.Curves.Add(new Common.AnimationCurveData());
                // Each curve is read in the saver's order: post-wrap mode, pre-wrap mode, key
                // count, then four floats per key. For example, two curves with 3 and 1 keys read
                // 2 × 3 header values plus (3 + 1) × 4 = 16 floats. Any change in this order
                // breaks reading of existing files.
                resource.ClipData.Curves[i].PostWrapMode = reader.Read<WrapMode>();
                resource.ClipData.Curves[i].PreWrapMode = reader.Read<WrapMode>();
                int length = reader.Read<int>();
                List<Common.KeyframeData> keys = new List<Common.KeyframeData>();
                for(int j = 0; j < length; ++j) {
                    Common.KeyframeData key = new Common.KeyframeData();
                    key.Time = reader.Read<float>();
                    key.Value = reader.Read<float>();
                    key.InTangent = reader.Read<float>();
                    key.OutTangent = reader.Read<float>();
                    keys.Add(key);
                }
                resource.ClipData.Curves[i].Keys = keys.ToArray();
            }
        }

		/// <summary>
		/// [静态] 是否匹配的具体委托
		/// </summary>
		public static new Predicate<IResourceNode> Match = (resource) => { 
            // Declared with new, so it hides LoadStrategy<T>.Match rather than overriding it.
            // Callers must read this class's field directly. It accepts an AnimationResource whose
            // URI scheme is "file".
            return ((resource is AnimationResource) && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file");
        };
	}
}
