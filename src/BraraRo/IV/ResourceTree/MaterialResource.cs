/*
 * Wraps a Unity Material as a resource-tree node and keeps the material's name equal to the node's
 * Name, raising Changed whenever either is edited. Load and Save each get a strategy from
 * ResourceStrategyFactory and hold it in a field until that strategy's completion callback clears
 * it. While the field is non-null an operation is running, and overlapping calls are turned away.
 */
namespace BraraRo.IV.ResourceTree
{
    using BraraRo.IV.ResourceTree.IO;
    using UnityEngine;

    public class MaterialResource : ResourceNode
    {
        protected Material material;

        public Material Material
        {
            get
            {
                return material;
            }
            // Expects a non-null material, because the new material's name is overwritten with the
            // node's Name straight after assignment.
            set
            {
                this.material = value;

                Material.name = Name;

                Changed();
            }
        }
        public override string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                if (Material != null)
                {
                    Material.name = value;
                }

                Changed();
            }
        }
        public override bool Initialized
        {
            get { return Material != null; }
            // Setting true writes a new Standard-shader material directly into the field,
            // bypassing the Material setter, so no name is copied and Changed is not raised.
            // Setting false destroys the current material. Nothing happens when the value already
            // matches the current state.
            set
            {
                if (value != (Material != null))
                {
                    if (value)
                    {
                        material = new Material(Shader.Find("Standard"));
                    }
                    else
                    {
                        GameObject.Destroy(Material);
                    }
                }
            }
        }

        public override void Unload()
        {
            GameObject.Destroy(Material);
            material = null;
        }
        public override void Load(ContainerNode root = null)
        {
            // Runs inside Prepare and returns at once if the material is already present or a load
            // is still in flight.
            Prepare((o) =>
            {
                if (Initialized || loadStrategy != null) return;

                if (loadStrategy == null || (saveStrategy == null && deleteStrategy == null))
                {
                    loadStrategy = ResourceStrategyFactory.GetLoadStrategy(this);
                    if (loadStrategy == null) return;

                    // Subscribed before Load is called, so a strategy that finishes synchronously
                    // still clears the field and raises Loaded.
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
            // No save starts without a material to write, or while any load, save or delete
            // strategy is still pending.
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
