/*
 * Counts the files directly inside path, not those in subfolders, and stores the number in count.
 */
using UnityEngine;
using System.IO;

namespace EzStoryboard.Nodes
{
    [StoryNode("Get Files Number", "File operations")]
    public class GetFilesNumberNode : StoryNode
    {
        [NodeMember("path",true)]
        public NodeProperty<string> path = new NodeProperty<string>("");

        [NodeMember("Count", true)]
        public NodeResource<int> count = new NodeResource<int>();

        [NodeMember("Get", true)]
        public void Get()
        {

            // No event fires, so the count has to be read after Get runs.
            count.GenericValue = Directory.GetFiles(path).Length;
        }
    }
}
