/*
 * Asynchronous version of the 4.0 animation loader for resources addressed by http or jar URIs.
 * The bytes are fetched through the shared WWWBytesReader, and then the inherited 4.0 decoding
 * runs inside the completion callback. Loaded, and with it OnLoaded, is raised only from that
 * callback, so callers must wait for the event rather than the return of Load.
 */
namespace BraraRo.IV.ResourceTree.IO {
	using System;
	using BraraRo.IV.Common;
	using UnityEngine;
	using UnityEngine.Networking;

	/// <summary>
	/// 【动画】自适应 ES2 4.0 本地异步加载策略
	/// </summary>
	public class LoadStrategy_Animation_ES_4_0_www : LoadStrategy_Animation_ES_4_0 {
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="uri">资源统一资源标识符</param>
		public LoadStrategy_Animation_ES_4_0_www(Uri uri) : base(uri) {
		}

		public override void Load (AnimationResource resource, ContainerNode root) {
            Action<byte[]> action =(bytes) => {
                // The reader is built over the downloaded bytes with default ES2Settings instead
                // of a file path. The layout expected is the same as in the local 4.0 file.
                using(ES2Reader reader = ES2Reader.Create(bytes, new ES2Settings())) {
                    bool empty = reader.Read<bool>();
                    if(!empty) {
                        Load(reader, resource);
                        resource.Clip = resource.ClipData.GetClip();
                    }
                }
                Loaded();
            };
			Singleton<WWWBytesReader>.Instance.Load(uri, action);
		}

        /// <summary>
		/// [静态] 是否匹配的具体委托
		/// </summary>
		public static new Predicate<IResourceNode> Match = (resource) => {
            // Selects an AnimationResource whose URI scheme is "http" or "jar". It never overlaps
            // the base class's "file" match.
            return ((resource is AnimationResource) && (resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "http" ||
            resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "jar"));
        };
	}
}
