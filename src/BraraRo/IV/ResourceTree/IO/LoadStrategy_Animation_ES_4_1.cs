/*
 * Loader for animation files in the 4.1 layout, which begin with a header written by the ES base
 * classes. The bytes are always obtained through WWWBytesReader, so the load finishes in a
 * callback. After ReadHeader, the layout is the 4.0 body without the three header strings. The
 * Match predicate selects by the resource's Info rather than by the URI scheme.
 */
namespace BraraRo.IV.ResourceTree.IO {
    using System;
	using UnityEngine;

	/// <summary>
	/// 【动画】自适应 ES2 4.1 加载策略
	/// </summary>
	public class LoadStrategy_Animation_ES_4_1 : LoadStrategy_ES<AnimationResource> {
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="uri">资源统一资源标识符</param>
		public LoadStrategy_Animation_ES_4_1(Uri uri) : base(uri) {

		}

		public override void Load (AnimationResource resource, ContainerNode root) {
            Action<byte[]> action =(bytes) => {
                using(ES2Reader reader = ES2Reader.Create(bytes, new ES2Settings())) {
                    // The header must be consumed before the empty flag, since
                    // SaveStrategy_Animation_ES_4_1 writes it first.
                    ReadHeader(reader);
                    bool empty = reader.Read<bool>();
                    if(!empty) {
                        Load(reader, resource);
                        resource.Clip = resource.ClipData.GetClip();
                    }
                }
                Loaded();
            };
			// Load returns before any data is read. Clip is set and OnLoaded fires later, from the
			// callback.
			Common.Singleton<Common.WWWBytesReader>.Instance.Load(uri, action);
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
            // Unlike the 4.0 reader, no header strings are skipped here. The first value after the
            // empty flag is the curve count.
            int count = reader.Read<int>();
            resource.ClipData.RelativePaths = reader.ReadList<string>();
            resource.ClipData.Types = reader.ReadList<string>();
            resource.ClipData.PropertyNames = reader.ReadList<string>();
            resource.ClipData.Curves = new System.Collections.Generic.List<Common.AnimationCurveData>();
            for(int i = 0; i < count; ++i) {
                resource.ClipData.Curves.Add(new Common.AnimationCurveData());
                // The order per curve must match the 4.1 saver exactly: post-wrap, pre-wrap, key
                // count, then Time, Value, InTangent and OutTangent for each key.
                resource.ClipData.Curves[i].PostWrapMode = reader.Read<UnityEngine.WrapMode>();
                resource.ClipData.Curves[i].PreWrapMode = reader.Read<UnityEngine.WrapMode>();
                int length = reader.Read<int>();
                System.Collections.Generic.List<Common.KeyframeData> keys = new System.Collections.Generic.List<Common.KeyframeData>();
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
			// This matches the Info that SaveStrategy_Animation_ES_4_1 sets after a save: type
			// "ANI", version 1, and any state except Unexist.
			return ((resource is AnimationResource) && resource.Info.state != ResourceState.Unexist && resource.Info.version == 1 && resource.Info.typeName == "ANI");
		};
	}
}
