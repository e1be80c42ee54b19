/*
 * Base resource-node logic that keeps a resource's Uri and metadata and carries out load, save,
 * delete and prepare through strategy objects from ResourceStrategyFactory, with completion
 * reported through the OnLoad, OnSave and OnDelete events. A strategy field is non-null while its
 * operation runs, and a completion handler clears it. The static Load overloads start loading
 * several nodes and invoke one callback after each node has reported through WaitResource.
 */
using System;
using System.Collections.Generic;
using BraraRo.IV.Common;
using BraraRo.IV.ResourceTree.IO;

namespace BraraRo.IV.ResourceTree
{
    public abstract partial class ResourceNode : Node, IResourceNode
    {
        protected Uri uri;
        public virtual Uri Uri
        {
            get
            {
                return uri;
            }
            set
            {
                if (value != null)
                {
                    // Stores a new Uri rebuilt from the string form instead of the caller's
                    // instance; assigning null clears it.
                    uri = new Uri(value.ToString());
                }
                else
                {
                    uri = null;
                }
            }
        }

        /// <summary>
        /// Set to true only by the Info setter; Prepare treats it as metadata already present and
        /// skips work unless forced.
        /// </summary>
        protected bool Ready = false;

        protected ResourceInfo info = new ResourceInfo();
        public ResourceInfo Info
        {
            get
            {
                return info;
            }
            set
            {
                Ready = true;
                info = value;
            }
        }

        protected ILoadStrategy loadStrategy;
        protected ISaveStrategy saveStrategy;
        protected IDeleteStrategy deleteStrategy;

        /// <summary>
        /// Empty default handlers let Loaded, Saved and Deleted raise these events without a null
        /// check.
        /// </summary>
        public event Action<Result> OnLoad = (o) => { };
        public event Action<Result> OnSave = (o) => { };
        public event Action<Result> OnDelete = (o) => { };

        protected PrepareStrategy prepareStrategy;

        public virtual void Load(Uri uri, ContainerNode root = null)
        {
            Uri = uri;
            Load(root);
        }

        /// <summary>
        /// 加载资源节点
        /// </summary>
        /// <param name="resources">里面的资源会被加载进资源库 </param>
        public static void Load(ResourceNode[] resources, ContainerNode node, Action callback)
        {
            // count holds the resources still pending; each WaitResource report lowers it and the
            // one reaching zero fires callback, e.g. three resources call back after the third
            // report.
            var count = resources.Length;
            // With no resources nothing would ever lower count, so the callback runs at once.
            if(count == 0 && callback != null)
            {
                callback();
                return;
            }
            foreach (var item in resources)
            {
                item.Load(node);
                // Failed results also lower count, so callback means every resource finished, not
                // that all succeeded.
                item.WaitResource((result) =>
                {
                    count--;
                    if (count == 0 && callback != null)
                    {
                        callback();
                    }
                });
            }
        }

        public static void Load(Dictionary<ResourceNode, ContainerNode> resourceDic, Action callback)
        {
            // Same countdown as the array overload, but each node loads into its own paired
            // container.
            var count = resourceDic.Count;
            if (count == 0 && callback != null)
            {
                callback();
                return;
            }
            resourceDic.ForEach(x =>
            {
                x.Key.Load(x.Value);
                x.Key.WaitResource((result) =>
                {
                    count--;
                    if (count == 0 && callback != null)
                    {
                        callback();
                    }
                });
            });
        }

        public virtual void Save(Uri uri, ContainerNode root = null)
        {
            Uri = uri;
            Save(root);
        }

        public virtual void Delete()
        {
            // Any held strategy means an operation is running, so the delete request is dropped
            // without notice.
            if (loadStrategy != null || saveStrategy != null || deleteStrategy != null)
            {
                return;
            }
            deleteStrategy = ResourceStrategyFactory.GetDeleteStrategy(this);
            if (deleteStrategy != null)
            {
                deleteStrategy.onDeleted += () =>
                {
                    // The field is cleared before Deleted so that OnDelete handlers see no
                    // operation in progress.
                    deleteStrategy = null;
                    Deleted();
                };
                deleteStrategy.DeleteFile();
            }
        }

        /// <summary>
        /// 等待资源初始化完成后触发回调
        /// </summary>
        public void WaitResource(Action<Result> onLoaded)
        {
            // Already initialized reports success now; a running load or prepare defers to OnLoad;
            // otherwise nothing will load and it fails now.
            if (Initialized)
            {
                onLoaded(Result.Success());
            }
            else if (loadStrategy != null || prepareStrategy != null)
            {
                Action<Result> func = null;
                // func refers to itself so it can unsubscribe after its first call, notifying each
                // caller only once.
                func = (result) =>
                {
                    onLoaded(result);
                    OnLoad -= func;
                };
                OnLoad += func;
            }
            else
            {
                onLoaded(Result.Fail());
            }
        }

        public virtual void Prepare(Action<Result> prepared, bool force = false)
        {
            if (Ready && !force)
            {
                prepared(Result.Success());
                return;
            }
            if (prepareStrategy != null)
            {
                // A prepare is under way: wait for it rather than read the file a second time.
                prepareStrategy.Prepared += prepared;
                return;
            }
            prepareStrategy = ResourceStrategyFactory.GetPrepareStrategy(this);
            if (prepareStrategy != null)
            {
                // Clearing the field when preparation ends lets a later Prepare call obtain a new
                // strategy.
                prepareStrategy.Prepared += (o) =>
                {
                    prepareStrategy = null;
                };
                prepareStrategy.Prepare(this, prepared);
            }
            else
            {
                // Without a prepare strategy there is nothing to prepare, which counts as success.
                prepared(Result.Success());
            }
        }

        protected void Loaded(Result result = null)
        {
            // A missing result is reported as success.
            OnLoad(result == null ? Result.Success() : result);
            Changed();
        }

        /// <summary>
        /// 存储完成事件
        /// </summary>
        protected void Saved(Result result = null)
        {
            OnSave(result == null ? Result.Success() : result);
        }

        /// <summary>
        /// 删除完成事件
        /// </summary>
        protected void Deleted(Result result = null)
        {
            OnDelete(result == null ? Result.Success() : result);
        }
    }
}
