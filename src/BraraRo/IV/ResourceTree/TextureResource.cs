/*
 * Holds a Unity Texture2D as a resource-tree node that is initialized while a texture is set.
 * Assigning a texture raises Changed, and load and save run through factory strategies that are
 * held in fields until their callbacks release them.
 */
namespace BraraRo.IV.ResourceTree
{
    using BraraRo.IV.ResourceTree.IO;
    using UnityEngine;

    public class TextureResource : ResourceNode
    {
        protected Texture2D texture2D;

        public Texture2D Texture2D
        {
            get
            {
                return texture2D;
            }
            set
            {
                texture2D = value;

                Changed();
            }
        }
        public override bool Initialized
        {
            get { return texture2D != null; }
        }
        public override void Unload()
        {
            // The texture object is destroyed and the reference cleared, which lets a later Load
            // bring it back.
            GameObject.Destroy(texture2D);
            texture2D = null;
        }
        public override void Load(ContainerNode root = null)
        {
            Prepare((o) =>
            {
                // Skips when a texture is already present or a load strategy is still outstanding.
                // When the factory has no strategy for this node, nothing is loaded.
                if (Initialized || loadStrategy != null) return;

                if (loadStrategy == null || (saveStrategy == null && deleteStrategy == null))
                {
                    loadStrategy = ResourceStrategyFactory.GetLoadStrategy(this);
                    if (loadStrategy == null) return;

                    // Attached before Load is called, so even a synchronous strategy clears the
                    // field and raises Loaded.
                    loadStrategy.OnLoaded += () =>
                    {
                        loadStrategy = null;
                        Loaded();
                    };
                    loadStrategy.Load(this, root);
                }
            });
        }

        public override void Save(ContainerNode root = null)
        {
            // Only a node holding a texture is saved, and only while no load, save or delete
            // strategy is pending.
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
