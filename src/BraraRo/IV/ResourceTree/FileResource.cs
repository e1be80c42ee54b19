/*
 * Resource node whose payload is an arbitrary object held in Data. Loading uses a strategy from
 * ResourceStrategyFactory, which stays in loadStrategy until it reports completion. Unloading just
 * drops the reference to the payload.
 */
namespace BraraRo.IV.ResourceTree
{
    using Common;
    using ResourceTree.IO;
    using UnityEngine;

    // 文件资源
    public class FileResource : ResourceNode
    {
        private object data = null;
        /// <summary>
        /// Always reports false, so Load is never skipped as already initialised; only a pending
        /// load stops it.
        /// </summary>
        public override bool Initialized
        {
            get
            {
                return false;
            }
        }

        public object Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        public override void Unload()
        {
            data = null;
        }

        public override void Load(ContainerNode root = null)
        {
            // Runs inside the Prepare callback. When the factory returns no strategy, nothing
            // loads and no Loaded call follows.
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
                        // Clearing the field before Loaded lets a later Load start again.
                        this.loadStrategy = null;
                        Loaded();
                    };

                    this.loadStrategy.Load(this, root);
                }
            });
        }

        public override void Save(ContainerNode root = null)
        {
            if (!this.Initialized || this.saveStrategy != null || this.loadStrategy != null || this.deleteStrategy != null)
            {
                return;
            }

            this.saveStrategy = ResourceStrategyFactory.GetSaveStrategy(this);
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
