/*
 * Writes an AnimationResource's ClipData to a local file in the 4.0 layout, which
 * LoadStrategy_Animation_ES_4_0 reads. The layout is an empty flag, three header strings, the
 * curve count, three string lists, and then each curve's wrap modes and keys. Nothing is written,
 * and Saved is not raised, when any of the four ClipData lists is null or empty.
 */
namespace BraraRo.IV.ResourceTree.IO {
    using System;

    /// <summary>
    /// 【动画】自适应 ES2 4.0 保存策略
    /// </summary>
    public class SaveStrategy_Animation_ES_4_0 : SaveStrategy<AnimationResource> {
        /// <summary>
        /// 构造函数 
        /// </summary>
        /// <param name="uri">资源统一资源标识符</param>
        public SaveStrategy_Animation_ES_4_0(System.Uri uri) : base(uri) {

        }

        public override void Save (AnimationResource resource, ContainerNode root) {
            string url = Uri.UnescapeDataString(uri.AbsolutePath);
            // isEmpty is true when any of RelativePaths, Types, PropertyNames or Curves is null or
            // empty.
            bool isEmpty = resource.ClipData.RelativePaths == null || resource.ClipData.RelativePaths.Count <= 0 ||
            resource.ClipData.Types == null || resource.ClipData.Types.Count <= 0 ||
            resource.ClipData.PropertyNames == null || resource.ClipData.PropertyNames.Count <= 0 ||
            resource.ClipData.Curves == null || resource.ClipData.Curves.Count <= 0;
            if(isEmpty) {
                // Returns without creating the file and without calling Saved, so OnSaved handlers
                // do not run for empty clips.
                return;
            }
            using(ES2Writer writer = ES2Writer.Create(url)) {
                // Since the early return has already handled the true case, the empty marker
                // written here is always false. Saved files therefore always carry a body.
                writer.Write<bool>(isEmpty);
                if(!isEmpty) {
                    writer.Write<string>("STUDIO");
                    writer.Write<string>("Animation");
                    writer.Write<string>("4.0");
                    // The curve count comes from RelativePaths.Count, not Curves.Count, so Curves
                    // must have at least as many entries as RelativePaths.
                    int total = resource.ClipData.RelativePaths.Count;
                    writer.Write<int>(total);
                    writer.Write<string>(resource.ClipData.RelativePaths);
                    writer.Write<string>(resource.ClipData.Types);
                    writer.Write<string>(resource.ClipData.PropertyNames);
                    for(int i = 0; i < total; ++i) {
                        writer.Write<UnityEngine.WrapMode>(resource.ClipData.Curves[i].PostWrapMode);
                        writer.Write<UnityEngine.WrapMode>(resource.ClipData.Curves[i].PreWrapMode);
                        // The key loop runs to Curves[i].Length, so Length must not exceed the
                        // size of Keys.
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
            // Raised only after the using block has saved and disposed the writer.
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
