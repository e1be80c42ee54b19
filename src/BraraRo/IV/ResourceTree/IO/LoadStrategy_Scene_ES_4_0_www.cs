/*
 * Loads scene projects from http or jar URIs: the shared WWWBytesReader fetches the bytes and,
 * once they arrive, the inherited parser reads them as for local files, with the same Counter and
 * Finish completion.
 */
using System;
using BraraRo.IV.Common;

namespace BraraRo.IV.ResourceTree.IO
{
    /// <summary>
    /// 工程文件加载策略（.asset）
    /// 这个策略从www加载，所以它把所有的错误处理都交给了外部处理
    /// </summary>
    public class LoadStrategy_Scene_ES_4_0_www : LoadStrategy_Scene_ES_4_0
    {
        public static Predicate<IResourceNode> Match = resource =>
            resource is SceneResource && (resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "http" || resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "jar"); // ignore by inspector

        public LoadStrategy_Scene_ES_4_0_www(Uri uri) : base(uri)
        {
        }


        public override void Load(SceneResource resource, ContainerNode root)
        {
            // 通过WWW加载完成后触发的事件，其中转载过程交给WWWBytesReader
            Action<byte[]> onLoaded = bytes =>
            {
                // The reader wraps the received bytes with default ES2Settings and is disposed
                // after parsing.
                using (var reader = ES2Reader.Create(bytes, new ES2Settings()))
                {
                    Load(root, reader, resource);
                }
            };
            Singleton<WWWBytesReader>.Instance.Load(uri, onLoaded);
        }
    }
}
