/*
 * Joins the first line of each file directly in rootPath into one string, stores it in Content and
 * fires finished.
 */
using UnityEngine;
using System.IO;

namespace EzStoryboard.Nodes
{
    [StoryNode("ReadLink AllFiles", "File operations")]
    public class ReadLinkAllFilesNode : StoryNode
    {
        [NodeMember("RootPath",true)]
        public NodeProperty<string> rootPath = new NodeProperty<string>("");
        [NodeMember("Content", true)]
        public NodeResource<string> Content = new NodeResource<string>();

        [NodeMember("Finished", true)]
        public NodeEvent finished = new NodeEvent();

        [NodeMember("Read", true)]
        public void Read()
        {
            DirectoryInfo TheFolder = new DirectoryInfo(rootPath);
            string Contents = "";
            //遍历文件夹
            foreach (FileInfo NextFile in TheFolder.GetFiles())
            {
                using (StreamReader sr = new StreamReader(NextFile.FullName))
                {
                    // Lines are appended with no separator, so files holding "ab" and "cd" give
                    // "abcd". An empty file adds nothing, because ReadLine returns null and
                    // concatenating null adds no text.
                    Contents += sr.ReadLine();
                }
            }

            Content.GenericValue =  Contents.ToString();

            finished.Send();
        }
    }
}
