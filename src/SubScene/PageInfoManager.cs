/*
 * Fills AllPageInfo, the page catalogue keyed by page name, then raises OnAllPageInfoLoaded. Type
 * 0 reads it from a single AllPageInfo.json, and type 1 scans the project folders under the
 * storyboard player's path. Each key maps to a list whose first entry is the page shown as a tile,
 * and further folders with the same page name are appended to it. AssetPath is reused later to
 * build cover URLs, so LoadAllPageInfo must run before the tile view reads the catalogue.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using DalvoRia;
using System.Linq;
using EzStoryboard.Player;

namespace SubScene
{
    class PageInfoManager : SceneStudio.Singleton<PageInfoManager>
    {
        /// <summary>
        /// File names are appended to this directly, so it must end with a separator.
        /// </summary>
        public string AssetPath { get; set; } = "";
        public Dictionary<string, List<PageInfo>> AllPageInfo { get; private set; } = new Dictionary<string, List<PageInfo>>();

        public void LoadAllPageInfo(int type = 0)
        {

            // Clearing first means a failed load leaves an empty catalogue rather than stale
            // pages.
            AllPageInfo.Clear();

            AssetPath = GetComponent<EzStoryboardPlayer>().Path.Trim();

            var urlPrefix = "file:///";
            if (AssetPath.Contains("jar:file:///"))
                urlPrefix = "";

            switch (type)
            {
                case 0:
                    WWW www = new WWW(urlPrefix + AssetPath + "AllPageInfo.json");
                    // Spins until the request completes, so the call returns only after the file
                    // has been read.
                    do
                    {
                    }
                    while (www.isDone == false);
                    // On a read error AllPageInfo stays empty and the event still fires.
                    if (string.IsNullOrEmpty(www.error))
                    {
                        AllPageInfo = JsonConvert.DeserializeObject<Dictionary<string, List<PageInfo>>>(www.text);
                        Debug.Log("Loaded AllPageInfo from AllPageInfo.json~");
                    }
                    www.Dispose();
                    break;

                case 1:

                    var dirInfo = new DirectoryInfo(AssetPath);
                    foreach (var subDir in dirInfo.GetDirectories())
                    {
                        //----判断提取的子目录名字是否存在
                        if (File.Exists(Path.Combine(subDir.FullName, "project.sproj")))//----项目工程文件
                        {
                            // Each project folder's page.data holds one page's JSON.
                            WWW www_PageInfo = new WWW(urlPrefix + Path.Combine(subDir.FullName, "page.data"));
                            do
                            {
                            }
                            while (www_PageInfo.isDone == false);

                            PageInfo pageInfo = new PageInfo();

                            if (string.IsNullOrEmpty(www_PageInfo.error))
                            {
                                pageInfo = JsonConvert.DeserializeObject<PageInfo>(www_PageInfo.text);
                                pageInfo.SceneName = subDir.Name;
                                // The unmodified name is kept because PageName is overwritten on
                                // the next line, before FigureNumber is cut from the raw name.
                                var rawPageName = pageInfo.PageName;
                                // "Heart^Fig 3" splits into PageName "Heart" and FigureNumber "Fig
                                // 3". Without a caret the whole name is kept and FigureNumber is
                                // empty, and line breaks are stripped from every text field.
                                pageInfo.PageName = pageInfo.PageName.Contains('^') ? pageInfo.PageName.Replace("\r", "").Replace("\n", "").Substring(0, pageInfo.PageName.Replace("\r", "").Replace("\n", "").IndexOf('^')) : pageInfo.PageName.Replace("\r", "").Replace("\n", "");
                                pageInfo.FigureNumber = rawPageName.Contains('^') ? rawPageName.Replace("\r", "").Replace("\n", "").Substring(rawPageName.Replace("\r", "").Replace("\n", "").IndexOf('^') + 1) : "";
                                pageInfo.ModelName = pageInfo.ModelName.Replace("\r", "").Replace("\n", "");
                                pageInfo.MarkerName = pageInfo.MarkerName.Replace("\r", "").Replace("\n", "");
                                pageInfo.SortingName = pageInfo.SortingName.Replace("\r", "").Replace("\n", "");
                                // "./cover.png" loses its leading dot and becomes "/cover.png", so
                                // appending it after SceneName points inside the scene folder.
                                pageInfo.CoverName = pageInfo.CoverName.Contains("./") ? pageInfo.CoverName.Substring(1).Replace("\r", "").Replace("\n", "") : pageInfo.CoverName.Replace("\r", "").Replace("\n", "");
                            }
                            else
                            {
                                // A folder whose page data can't be read has no page name, so it
                                // is left out of the catalogue.
                                www_PageInfo.Dispose();
                                continue;
                            }
                            // A second folder with the same page name joins the existing group and
                            // marks the group's first entry as having models.
                            if (AllPageInfo.ContainsKey(pageInfo.PageName))
                            {
                                AllPageInfo[pageInfo.PageName][0].HaveModels = true;
                                AllPageInfo[pageInfo.PageName].Add(pageInfo);
                            }
                            else
                            {
                                var pageInfoGroup = new List<PageInfo>() { pageInfo };
                                AllPageInfo.Add(pageInfo.PageName, pageInfoGroup);
                            }

                            www_PageInfo.Dispose();
                        }
                    }
                    Debug.Log("Loaded AllPageInfo from PersistentPage.Load~");
                    break;

                default:
                    Debug.LogError("There's no such choice!");
                    break;
            }

            //----UnityEvent
            OnAllPageInfoLoaded.Invoke();

        }

        /// <summary>
        /// Raised at the end of every LoadAllPageInfo call, whether the load succeeded, failed or
        /// the type was unknown.
        /// </summary>
        public UnityEvent OnAllPageInfoLoaded = new UnityEvent();
    }
}
