/*
 * Wraps a SceneData as a resource-tree node that counts as initialized while that data is set.
 * After a load completes it applies the scene's first timeline, if one exists, before raising
 * Loaded. Unload destroys the scene's root GameObject.
 */
namespace BraraRo.IV.ResourceTree
{
    using RuntimeData;
    using BraraRo.IV.ResourceTree.IO;
    using UnityEngine;
    using UnityEngine.UI;

    public class SceneResource : ResourceNode
    {
        private SceneData scenedata;

        public SceneData SceneData
        {
            get
            {
                return this.scenedata;
            }

            // Unlike the Material, Mesh and Texture setters, assigning scene data does not raise
            // Changed.
            set
            {
                this.scenedata = value;
            }
        }

        public override bool Initialized
        {
            get
            {
                return SceneData != null;
            }
        }

        public override void Load(ContainerNode root = null)
        {
            Prepare((o) =>
            {
                if (Initialized || loadStrategy != null) return;

                if (loadStrategy == null || (saveStrategy == null && deleteStrategy == null))
                {
                    loadStrategy = ResourceStrategyFactory.GetLoadStrategy(this);
                    if (loadStrategy == null) return;

                    loadStrategy.OnLoaded += () =>
                    {
                        loadStrategy = null;
                        // When the loaded scene carries any timelines, the first entry is applied
                        // before Loaded fires, so listeners run after it has been applied.
                        if (scenedata.TimelineData.SceneTimelineData.Count > 0)
                        {
                            scenedata.TimelineData.ApplyTimeline(scenedata.TimelineData.SceneTimelineData[0]);
                        }

                        Loaded();
                    };
                    loadStrategy.Load(this, root);
                }

            });
        }

        public override void Unload()
        {
            if (SceneData != null)
            {
                // DestroyImmediate removes the root object at once rather than at the end of the
                // frame, and the data reference is dropped only when there was data.
                GameObject.DestroyImmediate(SceneData.Root);
                scenedata = null;
            }

        }
        public override void Save(ContainerNode root = null)
        {
            // A save is skipped when there is no scene data, or while a load, save or delete
            // strategy is still pending for this node.
            if (!Initialized || saveStrategy != null || loadStrategy != null || deleteStrategy != null) return;

            saveStrategy = ResourceStrategyFactory.GetSaveStrategy(this);
            if (saveStrategy != null)
            {
                saveStrategy.onSaved += () =>
                {
                    saveStrategy = null;
                    Saved();
                };
                saveStrategy.Save(this, root);
            }
        }
    }
}
