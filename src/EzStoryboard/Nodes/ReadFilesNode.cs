/*
 * Reads the file rootPath//FileName and outputs only its first line in Content, then fires
 * finished; every line is read, but all lines after the first are discarded.
 */
using System.Collections;
using UnityEngine;
using System.IO;

namespace EzStoryboard.Nodes
{
    [StoryNode("Read Files", "File operations")]
    public class ReadFilesNode : StoryNode
    {

        [NodeMember("RootPath", true)]
        public NodeProperty<string> rootPath = new NodeProperty<string>("");

        [NodeMember("FileName", true)]
        public NodeProperty<string> FileName = new NodeProperty<string>("");

        [NodeMember("Content", true)]
        public NodeResource<string> Content = new NodeResource<string>("");

        [NodeMember("Finished", true)]
        public NodeEvent finished = new NodeEvent();

        [NodeMember("Read", true)]
        public void Read()
        {
            StreamReader sr = null;

                // A missing file makes the method return at once: Content keeps its old value and
                // finished does not fire, so downstream nodes are not triggered.
                if (!File.Exists(rootPath  + "//"+ FileName))
            {
                return;
            }
            sr = File.OpenText(rootPath + "//" + FileName);
            string input;
            ArrayList arrlist = new ArrayList();
            while ((input = sr.ReadLine()) != null)
            {
               arrlist.Add(input);
            }
            sr.Close();
            sr.Dispose();
            // An empty file gives no lines and sets Content to an empty string.
            Content.GenericValue = arrlist.Count > 0 ? arrlist[0].ToString() : "";
           
            finished.Send();
        }
    }
}
