/*
 * Storyboard node that, when its Delete input fires, deletes every file in the RootPath folder
 * matching the Pattern wildcard and then sends Finished. Only the folder's top level is searched,
 * so subfolders are untouched, and the default *.* removes every file there. A missing folder or
 * an undeletable file throws, which stops the loop and Finished is not sent.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// A node that deletes files.
/// </summary>
[EzStoryboard.StoryNode("Delete Files", "File operations")]
public sealed class DeleteFilesNode : EzStoryboard.StoryNode
{
    /// <summary>
    /// Root dictionary path property.
    /// </summary>
    [EzStoryboard.NodeMember("RootPath", true)]
    public EzStoryboard.StoryNode.NodeProperty<string> rootPath = new EzStoryboard.StoryNode.NodeProperty<string>("");

    /// <summary>
    /// Extension property.
    /// </summary>
    [EzStoryboard.NodeMember("Pattern", true)]
    public EzStoryboard.StoryNode.NodeProperty<string> extension = new EzStoryboard.StoryNode.NodeProperty<string>("*.*");

    /// <summary>
    /// Delete.
    /// </summary>
    [EzStoryboard.NodeMember("Delete", true)]
    public void Delete()
    {
        string dir = rootPath;
        string filePattern = extension;
        DirectoryInfo dirInfo = new DirectoryInfo(dir);
         
        foreach (var file in dirInfo.GetFiles(filePattern))
        {
            file.Delete();
        }

        finished.Send();
    }


    /// <summary>
    /// Finished event.
    /// </summary>
    [EzStoryboard.NodeMember("Finished", true)]
    public EzStoryboard.StoryNode.NodeEvent finished = new EzStoryboard.StoryNode.NodeEvent();
}
