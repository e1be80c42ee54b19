/*
 * Wraps a Unity AnimationClip and its AnimationClipData as a resource node that can be loaded,
 * saved and unloaded. Loading and saving go through strategies from ResourceStrategyFactory. Each
 * strategy is kept in a field while it runs and cleared in its completion handler, which then
 * calls Loaded or Saved. Those fields also mark the node as busy: a load is refused while one is
 * pending, and a save is refused while any load, save or delete is pending or before the clip
 * exists.
 */
namespace BraraRo.IV.ResourceTree
{
    using System;
    using Common;
    using ResourceTree.IO;
    using UnityEngine;

    // 动画资源
    public class AnimationResource : ResourceNode
    {
        // 动画数据
        protected AnimationClipData clipdata = new AnimationClipData();

        // 动画片段
        private AnimationClip clip = null;

        public AnimationClipData ClipData
        {
            get { return clipdata; }
            set { clipdata = value; }
        }

        public AnimationClip Clip
        {
            get { return clip; }
            set { clip = value; }
        }

        /// <summary>
        /// Reports whether a clip exists. Setting true creates an empty AnimationClip, setting
        /// false clears its curves and destroys it, and setting the value it already has does
        /// nothing.
        /// </summary>
        public override bool Initialized
        {
            get
            {
                return this.Clip != null;
            }

            set
            {
                if (value != (this.clip != null))
                {
                    if (value)
                    {
                        this.clip = new AnimationClip();
                    }
                    else
                    {
                        this.clip.ClearCurves();
                        UnityEngine.Object.Destroy(this.clip);
                    }
                }
            }
        }

        /// <summary>
        /// The clip data is cleared before the null check, so it is emptied even when no clip
        /// exists.
        /// </summary>
        public override void Unload()
        {
            clipdata.Clear();
            if (this.Clip == null)
            {
                return;
            }

            this.Clip.ClearCurves();
            UnityEngine.Object.Destroy(this.Clip);
        }

        public override void Load(ContainerNode root = null)
        {
            // The load runs in the callback passed to Prepare and returns early when a clip
            // already exists or a load is still pending.
            Prepare((o) =>
            {
                if (this.Initialized || this.loadStrategy != null)
                {
                    return;
                }

                if (this.loadStrategy == null || (this.saveStrategy == null && this.deleteStrategy == null))
                {
                    this.loadStrategy = ResourceStrategyFactory.GetLoadStrategy(this);
                    if (this.loadStrategy == null)
                    {
                        return;
                    }

                    this.loadStrategy.OnLoaded += () =>
                    {
                        // The pending field is cleared before Loaded runs, so by then the node no
                        // longer counts as busy loading.
                        this.loadStrategy = null;

                        // 清空数据信息
                        clipdata.Clear();
                        Loaded();
                    };

                    this.loadStrategy.Load(this, root);
                }
            });
        }

        /// <summary>
        /// Works like the Load override above, except that passing persistData as true keeps
        /// clipdata after the load instead of clearing it.
        /// </summary>
        public void Load(ContainerNode root = null, bool persistData = false)
        {
            Prepare((o) =>
            {
                if (this.Initialized || this.loadStrategy != null)
                {
                    return;
                }

                if (this.loadStrategy == null || (this.saveStrategy == null && this.deleteStrategy == null))
                {
                    this.loadStrategy = ResourceStrategyFactory.GetLoadStrategy(this);
                    if (this.loadStrategy == null)
                    {
                        return;
                    }

                    this.loadStrategy.OnLoaded += () =>
                    {
                        this.loadStrategy = null;

                        // 清空数据信息
                        if (!persistData)
                        {
                            clipdata.Clear();
                        }

                        Loaded();
                    };

                    this.loadStrategy.Load(this, root);
                }
            });
        }

        public override void Save(ContainerNode root = null)
        {
            // A save needs an existing clip and no pending load, save or delete; otherwise the
            // call is silently ignored.
            if (!this.Initialized || this.saveStrategy != null || this.loadStrategy != null || this.deleteStrategy != null)
            {
                return;
            }

            this.saveStrategy = ResourceStrategyFactory.GetSaveStrategy(this);
            // When the factory returns no strategy, no save starts and saveStrategy stays null.
            if (this.saveStrategy != null)
            {
                this.saveStrategy.onSaved += () =>
                {
                    this.saveStrategy = null;
                    Saved();
                };

                this.saveStrategy.Save(this, root);
            }
        }

    }
}
