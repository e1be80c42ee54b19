/*
 * Builds the tile list from the page catalogue in PageInfoManager. For each page group it
 * downloads the first page's cover image over WWW, makes a sprite from it and adds a
 * CustomTileViewItem to the CustomTileView's DataSource. The work runs as a coroutine started from
 * Start, so AllPageInfo must already be filled by then, and an empty catalogue gives an empty
 * list. OnTileViewDataLoaded fires once, after every group has been handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UIWidgets;
using UnityEngine;
using DalvoRia;

namespace SubScene
{
    [RequireComponent(typeof(CustomTileView))]
    public class CustomTileViewDataSource : MonoBehaviour
    {
        /// <summary>
        /// Raised once, at the end of GenerateItems, after the last item has been added.
        /// </summary>
        public UnityEvent OnTileViewDataLoaded = new UnityEvent();

        protected virtual void Start()
        {
            StartCoroutine(GenerateItems(PageInfoManager.Instance.AllPageInfo));

        }

        public IEnumerator GenerateItems(Dictionary<string, List<PageInfo>> allPageInfo)
        {

            var tileView = GetComponent<CustomTileView>();
            tileView.Init();

            var items = tileView.DataSource;
            items.BeginUpdate();

            items.Clear();
            var Icon = default(Sprite);

            foreach (var pageInfoGroup in allPageInfo.Values)
            {
                // Only the first page of each group becomes a tile, and later entries in the group
                // share its PageName.
                var pageInfo = pageInfoGroup[0];
                
                //jar:file:/// Android's StreamingAssetsPath
                WWW www = new WWW((PageInfoManager.Instance.AssetPath.Contains("jar:file:///") ? "" : "file:///") + PageInfoManager.Instance.AssetPath + pageInfo.SceneName + pageInfo.CoverName);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    var texture = new Texture2D(www.texture.width, www.texture.height);
                    www.LoadImageIntoTexture(texture);
                    // The sprite covers the whole texture, with its pivot at the centre.
                    Icon = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));
                    www.Dispose();
                    www = null;
                }
                else
                {
                    Debug.LogWarning(www.url + ":" + www.error);
                    www.Dispose();
                    www = null;
                    // A failed download leaves the tile without a cover instead of stopping the
                    // loop.
                    Icon = null;
                }
                items.Add(new CustomTileViewItem
                {
                    ProjectPath = pageInfo.ProjectPath,
                    SceneGuid = pageInfo.SceneGuid,
                    SceneName = pageInfo.SceneName,
                    CoverIcon = Icon,
                    PageName = pageInfo.PageName,
                    ModelName = pageInfo.ModelName,
                    FigureNumber = pageInfo.FigureNumber,
                    HaveModels = pageInfo.HaveModels,
                    SortingName = pageInfo.SortingName
                });
                GC.Collect();
            }

            items.EndUpdate();
            Icon = null;
            GC.Collect();

            Debug.Log("Custom tile view data loaded!");
            OnTileViewDataLoaded.Invoke();
        }
    }
}
