/*
 * Checks whether a folder holds a file whose name, without extension, matches name. Do scans the
 * folder's files and sets r if any match, then fires e1 on a match and e2 otherwise.
 */
using System;
using UnityEngine;
using System.IO;

namespace EzStoryboard.Nodes
{
    [StoryNode("Files Name分支", "File operations")]
    public class CompareFilesNameNode : StoryNode
    {
        [NodeMember("path",true)]
        public NodeProperty<string> path = new NodeProperty<string>("");

        [NodeMember("name", true)]
        public NodeProperty<string> name = new NodeProperty<string>("");

        [NodeMember("结果")]
        public NodeResource<bool> r = new NodeResource<bool>(false);

        [NodeMember("相等时", true)]
        public NodeEvent e1 = new NodeEvent();
        [NodeMember("不相等时", true)]
        public NodeEvent e2 = new NodeEvent();

        [NodeMember("Do", true)]
        public void Do()
        {
            // r is reset first so that a match from an earlier run does not carry over.
            r.GenericValue = false;
            string[] files = Directory.GetFiles(path);
            // The loop does not stop at the first match; a later match only sets r to true again.
            foreach (string file in files)
            {
                string n = Path.GetFileNameWithoutExtension(file);
                if (n.Equals(name))
                {
                    r.GenericValue = true;
                }
            }


            if(r.GenericValue == true)
            {
                e1.Send();
            }
            else
            {
                e2.Send();
            }
         
        }
    }
}
