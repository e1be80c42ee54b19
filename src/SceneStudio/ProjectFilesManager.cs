/*
 * The files a project carries beside its data (a page's marker image and the like), by their paths
 * in the project folder. RegisterFile adds a path once and ignores an empty one.
 */
using System.Collections.Generic;

namespace SceneStudio
{
    public class ProjectFilesManager : Singleton<ProjectFilesManager>
    {
        List<string> files = new List<string>();

        public string[] ProjectFiles
        {
            get
            {
                return files.ToArray();
            }
            set
            {
                files = new List<string>(value ?? new string[0]);
            }
        }

        public void RegisterFile(string file)
        {
            if (!string.IsNullOrEmpty(file) && !files.Contains(file))
            {
                files.Add(file);
            }
        }
    }
}
