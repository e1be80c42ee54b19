/*
 * Prepares resources whose URI scheme is file by reading the file and filling a ResourceInfo from
 * its header. It records Unexist when there is no file, Unknown when the header does not parse,
 * and Available with type name and version otherwise.
 */
namespace BraraRo.IV.ResourceTree
{
    using System;
    using System.IO;
    using Common;

    public class PrepareStrategy_Local : PrepareStrategy
    {
        public static Predicate<IResourceNode> Match = (IResourceNode resource) => resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.Unescaped) == "file";

        public override void Prepare(ResourceNode resource, Action<Result> callback)
        {
            ResourceInfo info = new ResourceInfo();
            Prepared += callback;
            // The path is unescaped first, so a URI holding %20 checks for a file with a space in
            // its name.
            if (File.Exists(Uri.UnescapeDataString(resource.Uri.AbsolutePath)))
            {
                info.localUri = resource.Uri;
                Singleton<WWWBytesReader>.Instance.Load(resource.Uri, (bytes)=> {
                    using (MemoryStream stream = new MemoryStream(bytes))
                    {
                        BinaryReader reader = new BinaryReader(stream);
                        try
                        {
                            // Header layout: five bytes compared with "SENSE", one skipped byte,
                            // three bytes of type name, one skipped byte, then two bytes of
                            // decimal text parsed as the version, so "12" gives 12. A file shorter
                            // than five bytes fails this comparison instead of throwing.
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
                            // Non-numeric version text, or a file too short to hold the version,
                            // throws in short.Parse and lands here. Only this path reports
                            // failure; a missing file or a foreign header still reports success.
                            info.state = ResourceState.Unknown;
                            resource.Info = info;
                            Finish(Result.Fail());
                        }
                    }
                });
            }
            else
            {
                info.state = ResourceState.Unexist;
                resource.Info = info;
                Finish(Result.Success());
            }
        }
    }
}
