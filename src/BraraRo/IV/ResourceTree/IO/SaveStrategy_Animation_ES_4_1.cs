/*
 * Writes ClipData to a local file in the 4.1 layout, which LoadStrategy_Animation_ES_4_1 reads.
 * The layout is a WriteHeader header, the empty flag, and then the same body as 4.0 without the
 * three header strings. After writing, the resource's Info is replaced so the 4.1 loader's Match
 * selects it. An empty clip is skipped without raising Saved.
 */
namespace BraraRo.IV.ResourceTree.IO {
    using System;

    /// <summary>
    /// 【动画】自适应 ES2 4.1 保存策略
    /// </summary>
    public class SaveStrategy_Animation_ES_4_1 : SaveStrategy_ES<AnimationResource> {
        /// <summary>
        /// 构造函数 
        /// </summary>
        /// <param name="uri">资源统一资源标识符</param>
        public SaveStrategy_Animation_ES_4_1(System.Uri uri) : base(uri) {

        }

        public override void Save (AnimationResource resource, ContainerNode root) {
            string url = Uri.UnescapeDataString(uri.AbsolutePath);
            bool isEmpty = resource.ClipData.RelativePaths == null || resource.ClipData.RelativePaths.Count <= 0 ||
            resource.ClipData.Types == null || resource.ClipData.Types.Count <= 0 ||
            resource.ClipData.PropertyNames == null || resource.ClipData.PropertyNames.Count <= 0 ||
            resource.ClipData.Curves == null || resource.ClipData.Curves.Count <= 0;
            if(isEmpty) {
                return;
            }
            using(ES2Writer writer = ES2Writer.Create(url)) {
                // The header goes first, with the arguments "ani" and 1. The loader's ReadHeader
                // consumes it before reading the empty flag.
                WriteHeader(writer, "ani", 1);
                writer.Write<bool>(isEmpty);
                if(!isEmpty) {
                    // As in 4.0, RelativePaths.Count sets the curve count, so Curves and each
                    // curve's Keys must be at least that long.
                    int total = resource.ClipData.RelativePaths.Count;
                    writer.Write<int>(total);
                    writer.Write<string>(resource.ClipData.RelativePaths);
                    writer.Write<string>(resource.ClipData.Types);
                    writer.Write<string>(resource.ClipData.PropertyNames);
                    for(int i = 0; i < total; ++i) {
                        writer.Write<UnityEngine.WrapMode>(resource.ClipData.Curves[i].PostWrapMode);
                        writer.Write<UnityEngine.WrapMode>(resource.ClipData.Curves[i].PreWrapMode);
                        writer.Write<int>(resource.ClipData.Curves[i].Length);
                        for(int j = 0; j < resource.ClipData.Curves[i].Length; ++j) {
                            writer.Write<float>(resource.ClipData.Curves[i].Keys[j].Time);
                            writer.Write<float>(resource.ClipData.Curves[i].Keys[j].Value);
                            writer.Write<float>(resource.ClipData.Curves[i].Keys[j].InTangent);
                            writer.Write<float>(resource.ClipData.Curves[i].Keys[j].OutTangent);
                        }
                    }
                }
                writer.Save(false);
            }
            // Info is set only after a successful write, marking the file as available with
            // typeName "ANI", version 1 and this URI as its local location. These are exactly the
            // values LoadStrategy_Animation_ES_4_1.Match checks.
            resource.Info = new ResourceInfo() { state = ResourceState.Available, typeName = "ANI", version = 1, localUri = uri };
            Saved();
        }

        /// <summary>
        /// 是否匹配的具体委托
        /// </summary>
        public static new Predicate<IResourceNode> Match = (resource) => { 
            return (resource is AnimationResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file");
        };
    }
}
