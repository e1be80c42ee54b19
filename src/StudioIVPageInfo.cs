/*
 * Finds every .studio project file under the configured folder, loads each project and each of its
 * scenes, and collects each scene's page-info custom data into a list. That list is written as
 * _pageInfo.json in the same folder. Each project callback records its scene count in
 * projectScenes and starts the scene loads. Each scene callback unloads its scene, decrements that
 * count and calls LoadFinish. LoadFinish unloads a project when its count reaches zero and writes
 * the JSON once every project callback has run and no tracked project remains.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using BraraRo.IV;
using BraraRo.IV.Common;
using BraraRo.IV.ResourceTree;
using BraraRo.IV.RuntimeData;
using Newtonsoft.Json;

public class StudioIVPageInfo : MonoBehaviour
{
    #region 路径设置
    private enum RootPath { DataPath, StreamingAssetsPath, PersistentDataPath, TemporaryCachePath, Custom }
    [Header("资源路径")]
    [SerializeField]
    private RootPath assetPath = RootPath.StreamingAssetsPath;
    [Header("子应用目录")]
    [SerializeField]
    private string vercahePath = "appid_platform/";

    /// <summary>
    /// Appends a slash and vercahePath to the chosen Unity root folder; Combine is given a single
    /// argument, so it returns that string unchanged. Example: root "/r" with "appid_platform/"
    /// gives "/r/appid_platform/". With Custom, vercahePath is used alone, with backslashes turned
    /// into slashes. Setting the property switches to Custom.
    /// </summary>
    public string Path
    {
        get
        {
            string path = string.Empty;
            switch (assetPath)
            {
                //unity工程本地k文件夹下
                case RootPath.DataPath:
                    path = System.IO.Path.Combine(Application.dataPath + "/" + vercahePath);
                    break;
                //unity工程AR文件夹下
                case RootPath.StreamingAssetsPath:
                    path = System.IO.Path.Combine(Application.streamingAssetsPath + "/" + vercahePath);
                    break;
                //手机本地外部存储地址下
                case RootPath.PersistentDataPath:
                    path = System.IO.Path.Combine(Application.persistentDataPath + "/" + vercahePath);
                    break;
                //目前仅在 Android 平台上，返回手机本地缓存地址。
                case RootPath.TemporaryCachePath:
                    path = System.IO.Path.Combine(Application.temporaryCachePath + "/" + vercahePath);
                    break;
                case RootPath.Custom:
                    path = vercahePath.Replace("\\", "/");
                    break;
            }
            return path;
        }
        set
        {
            assetPath = RootPath.Custom;
            vercahePath = value;
        }
    }
    #endregion

    private List<FileInfo> studioProjects = new List<FileInfo>();

    /// <summary>
    /// Filled by the scene callbacks in the order they complete and serialized as a whole in
    /// LoadFinish.
    /// </summary>
    private List<SubScene.PageInfo> pageInfos = new List<SubScene.PageInfo>();

    // 记录projectResrouce里包含的scene数
    private Dictionary<Guid, int> projectScenes = new Dictionary<Guid, int>();

    // Number of project load callbacks that have not run yet.
    private int pendingProjects;

    /// <summary>
    /// 开始加载studio项目
    /// </summary>
    private void Start()
    {
        // Checks only the raw sub-path, not the resolved root; an empty value stops the scan
        // before any file is touched.
        if (String.IsNullOrEmpty(vercahePath))
        {
            UnityEngine.Debug.LogError("Project path cannot be empty!");
            return;
        }
        UnityEngine.Debug.Log("ProjectPath is " + Path);
        LoadProjects();
    }

    #region Methods

    private void LoadProjects()
    {
        // Searches all subfolders; GetFiles throws if the resolved folder does not exist.
        studioProjects = new DirectoryInfo(Path).GetFiles("*.studio", SearchOption.AllDirectories).ToList();
        UnityEngine.Debug.Log(studioProjects.Count + " projects found!");
        // If no project is found, no callback runs, so LoadFinish is never called and no JSON file
        // is written.
        pendingProjects = studioProjects.Count;
        foreach (var proejct in studioProjects)
        {
            LoadProjectResource(proejct.FullName);
        }
    }

    /// <summary>
    /// 加载studio项目
    /// </summary>
    /// <param name="projectPath"></param>
    private void LoadProjectResource(string projectPath)
    {
        ProjectResource projectResource = new ProjectResource()
        {
            Uri = new Uri(projectPath)
        };

        projectResource.Load();
        // On failure the project's scenes are never counted or loaded, so the project never enters
        // projectScenes.
        projectResource.WaitResource(state =>
        {
            if (state.success)
            {
                // 需要等加载完后才能正确获取到子scene数量
                if (!projectScenes.ContainsKey(projectResource.Guid))
                {
                    // The count is stored before any scene load starts, so the per-scene
                    // decrements reach zero only when the last scene reports; a Guid already
                    // present keeps its earlier count.
                    projectScenes.Add(projectResource.Guid, projectResource.Resources["studio"]["scenes"].Nodes.Count);
                }
                pendingProjects--;

                Guid[] sceneGuids = projectResource.Resources["studio"]["scenes"].Nodes.Select(node => node.Guid).ToArray();
                foreach (var i in sceneGuids)
                {
                    LoadSceneResource(projectResource, i);
                }
                if (sceneGuids.Length == 0)
                {
                    LoadFinish(projectResource);
                }
            }
            else
            {
                UnityEngine.Debug.LogError("Project " + projectResource.Name + " load failed!");
                pendingProjects--;
                LoadFinish(projectResource);
            }
        });
    }

    /// <summary>
    /// 读取studio项目中的scene
    /// </summary>
    /// <param name="projectResource">项目</param>
    /// <param name="sceneGuid">项目中的场景id</param>
    private void LoadSceneResource(ProjectResource projectResource, Guid sceneGuid)
    {
        // The scene is loaded against the project's resources, so the project must stay loaded
        // until LoadFinish unloads it.
        SceneResource sceneResource = projectResource.Resources["studio"]["scenes"].FindNodeByID<SceneResource>(sceneGuid, true);

        sceneResource.Load(projectResource.Resources);
        sceneResource.WaitResource(state =>
        {
            if (state.success)
            {           
                #region 读取page-info 信息写入pageinfo的部分  
                // Only the first page-info entry with a non-empty page-name is used: an empty name
                // continues to the next entry, and the break after the try ends the loop once a
                // page is added.
                foreach (CustomData customdata in sceneResource.SceneData.CustomDataList)
                {
                    if (customdata.Name .Equals("page-info"))
                    {               
                        try
                        {     
                            if ( String.IsNullOrEmpty(customdata.GetCustomField("page-name").Value.ToString()))
                            {
                                continue;
                            }
                            UnityEngine.Debug.Log(sceneResource.Name + " has pageInfo!");                     
                            UnityEngine.Debug.Log("ProjectPath:"+ projectResource.Uri.ToString().Substring(projectResource.Uri.ToString().IndexOf(Path, StringComparison.Ordinal) + Path.Length));                     
                            UnityEngine.Debug.Log("Guid:" + sceneResource.Guid);
                            UnityEngine.Debug.Log("SceneName:" + SceneNameOf(projectResource.Uri.ToString().Substring(projectResource.Uri.ToString().IndexOf(Path, StringComparison.Ordinal) + Path.Length)));
                            UnityEngine.Debug.Log("PageName:" + (customdata.GetCustomField("page-name").Value.ToString()));
                            UnityEngine.Debug.Log("ModelName:" + (customdata.GetCustomField("model-name").Value.ToString()));
                            UnityEngine.Debug.Log("SortingName:" + (customdata.GetCustomField("sort-name").Value.ToString()));
                            
                                // ProjectPath is the project URI after the first occurrence of
                                // Path. SceneName is that remainder without leading slashes, up
                                // to, but not including, its last slash, or empty if it has none.
                                // Example: a remainder of "/Solar/solar.studio" gives "Solar".
                                SubScene.PageInfo pagInfo = new SubScene.PageInfo()
                                {
                                    ProjectPath = projectResource.Uri.ToString().Substring(projectResource.Uri.ToString().IndexOf(Path, StringComparison.Ordinal) + Path.Length),
                                    SceneGuid = sceneResource.Guid.ToString(),
                                    SceneName = SceneNameOf(projectResource.Uri.ToString().Substring(projectResource.Uri.ToString().IndexOf(Path, StringComparison.Ordinal) + Path.Length)),
                                    PageName = customdata.GetCustomField("page-name").Value.ToString(),
                                    ModelName = customdata.GetCustomField("model-name").Value.ToString(),
                                    SortingName = customdata.GetCustomField("sort-name").Value.ToString()
                                };
                                // CoverName is empty when no cover is set. Otherwise it is
                                // "/Files/" plus the file name of the cover resource's URI; for
                                // example, a URI ending in "img/a.png" gives "/Files/a.png".
                                // MarkerName uses the marker resource's own Name.
                                pagInfo.CoverName = customdata.GetCustomField("cover").Value == null ? "" : "/Files/"+new FileInfo(((FileResource)customdata.GetCustomField("cover").Value)?.Uri.ToString()).Name;
                                pagInfo.MarkerName = customdata.GetCustomField("marker-data").Value == null ? "": ((FileResource)customdata.GetCustomField("marker-data").Value).Name;
                                pageInfos.Add(pagInfo);
                               
                            
                        }
                        catch (Exception e)
                        {
                            // Logs the original exception's full text; the unload and countdown
                            // below still run.
                            UnityEngine.Debug.LogError($"{e}");
                        }
                        break;
                    }
                }

                #endregion
            }
            else
            {
                UnityEngine.Debug.LogError("Scene " + sceneResource.Name + " load failed!");
            }

            // Runs after both success and failure, so each scene counts down once and LoadFinish
            // sees the project's remaining count.
            sceneResource.Unload();
            projectScenes[projectResource.Guid]--;
            LoadFinish(projectResource);          
        });

    }

    /// <summary>
    /// 判断project内的scene加载完成后释放projectResource资源
    /// </summary>
    /// <param name="projectResource"></param>
    private void LoadFinish(IResourceNode projectResource)
    {
        // A project is unloaded only after its last scene callback, since its scenes were loaded
        // against its resources.
        if (projectScenes.ContainsKey(projectResource.Guid) && projectScenes[projectResource.Guid] == 0)
        {
            projectResource.Unload();
            projectScenes.Remove(projectResource.Guid);
        }

        //所有project的scene加载完后生成_pageInfo.json
        if (projectScenes.Count == 0 && pendingProjects == 0)
        {
            // Reached once every project callback has run and every tracked project has been
            // removed; pageInfos then holds pages from all projects, in the order their callbacks ran.
            projectScenes = null;
            UnityEngine.Debug.Log(pageInfos.Count + " pageInfo added!");
            //序列化数组
            string jsonStr = JsonConvert.SerializeObject(pageInfos);
            //生成pageInfo json文件
            string path = System.IO.Path.Combine(Path, "_pageInfo.json");
            // Resets attributes such as read-only on an existing index so that the overwrite below
            // can open it.
            if (File.Exists(path))
            {
                File.SetAttributes(path, FileAttributes.Normal);
            }
            // Passing false for append replaces the whole file, and UTF8Encoding(false) writes no
            // byte order mark.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(
                    path,
                    false,
                    new System.Text.UTF8Encoding(false));
            sw.Write(jsonStr);
            sw.Flush();
            sw.Close();  
            UnityEngine.Debug.Log("_pageInfo has generated~");
        }
    }

    private string SceneNameOf(string projectPath)
    {
        string trimmed = projectPath.TrimStart('/');
        int end = trimmed.LastIndexOf("/", StringComparison.Ordinal);
        return end < 0 ? string.Empty : trimmed.Substring(0, end);
    }
    #endregion
}
