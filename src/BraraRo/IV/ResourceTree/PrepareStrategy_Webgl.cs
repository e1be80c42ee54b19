/*
 * WebGL version of the http strategy. It downloads the bytes but keeps no copy on disk, so
 * localUri stays equal to the remote URI, and it parses the same header to set the resource's
 * state, type name and version.
 */
namespace BraraRo.IV.ResourceTree
{
    using System;
    using Common;
    using System.IO;
    using UnityEngine;

    public class PrepareStrategy_Webgl : PrepareStrategy
    {
        /// <summary>
        /// Matches only on the WebGL player, so this strategy and the non-WebGL http strategy never
        /// both match one resource.
        /// </summary>
        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>Application.platform == RuntimePlatform.WebGLPlayer && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "http";

        public override void Prepare(ResourceNode resource, Action<Result> callback)
        {
            ResourceInfo info = new ResourceInfo();
            Prepared += callback;
            Singleton<WWWBytesReader>.Instance.Load(resource.Uri, (bytes) => {
                info.localUri =resource.Uri;
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    BinaryReader reader = new BinaryReader(stream);
                    try
                    {
                        // A body under five bytes fails this comparison and reports Unknown with
                        // success; an unparsable version throws into the catch and reports
                        // failure.
                        if (System.Text.Encoding.Default.GetString(reader.ReadBytes(5)) != "SENSE")
                        {
                            info.state = ResourceState.Unknown;
                            resource.Info = info;
                            Finish(Result.Success());
                            return;
                        }
                        reader.BaseStream.Position++;
                        info.typeName = System.Text.Encoding.Default.GetString(reader.ReadBytes(3));
                        reader.BaseStream.Position++;
                        info.version = short.Parse(System.Text.Encoding.Default.GetString(reader.ReadBytes(2)));
                        info.state = ResourceState.Available;
                        resource.Info = info;
                        Finish(Result.Success());
                    }
                    catch
                    {
                        info.state = ResourceState.Unknown;
                        resource.Info = info;
                        Finish(Result.Fail());
                    }
                }
            });
        }
    }
}
