/*
 * Writes Content as a line into rootPath/FileName, creating the folder first if needed, then
 * publishes the joined path in files and fires finished.
 */
using UnityEngine;
using System.IO;

namespace EzStoryboard.Nodes
{
    [StoryNode("Create Files", "File operations")]
    public class CreateFilesNode : StoryNode
    {
        [NodeMember("RootPath",true)]
        public NodeProperty<string> rootPath = new NodeProperty<string>("");

        [NodeMember("FileName", true)]
        public NodeProperty<string> FileName = new NodeProperty<string>("");

        [NodeMember("Content", true)]
        public NodeProperty<string> Content = new NodeProperty<string>("0");

        [NodeMember("Files", true)]
        public NodeResource<string> files = new NodeResource<string>();

        [NodeMember("Finished", true)]
        public NodeEvent finished = new NodeEvent();

        [NodeMember("Create", true)]
        public void  Create()
        {
            FileInfo f = new FileInfo(rootPath + "/" + FileName);
            StreamWriter sw;
            // The folder must exist before CreateText runs, because CreateText does not create
            // missing directories.
            if (!Directory.Exists(rootPath))
            {
                Directory.CreateDirectory(rootPath);
            }
            // Both branches call CreateText, which makes a new file or truncates an existing one,
            // so earlier content is replaced rather than appended.
            if (!f.Exists)
            {
                sw = f.CreateText();
            }
            else
            {
                sw = f.CreateText();
            }

            sw.WriteLine(Content);
            sw.Close();
            sw.Dispose();
            // files is set only after the writer is closed, so a node triggered by finished can
            // open the file.
            files.GenericValue = rootPath + "/" + FileName;
            finished.Send();
        }
    }
}
