/*
 * Ensures a folder named FolderName exists under rootPath, then outputs its path in Folder and
 * fires finished.
 */
using UnityEngine;
using System.IO;

namespace EzStoryboard.Nodes
{
    [StoryNode("Create Folder", "File operations")]
    public class CreateFolderNode : StoryNode
    {
        [NodeMember("RootPath", true)]
        public NodeProperty<string> rootPath = new NodeProperty<string>("");

        [NodeMember("FolderName", true)]
        public NodeProperty<string> FolderName = new NodeProperty<string>("");

        [NodeMember("Folder", true)]
        public NodeResource<string> Folder = new NodeResource<string>();

        [NodeMember("Finished", true)]
        public NodeEvent finished = new NodeEvent();

        [NodeMember("Create", true)]
        public void Create()
        {
            // An existing folder is left as it is, and Folder gets the same string either way;
            // e.g. rootPath "Data" and FolderName "Saves" give "Data/Saves".
            if (!Directory.Exists(rootPath + "/" + FolderName))
            {
                Directory.CreateDirectory(rootPath + "/" + FolderName);
            }
            Folder.GenericValue = rootPath + "/" + FolderName;
            finished.Send();
        }
    }
}
