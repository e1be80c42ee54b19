/*
 * The part of ResourceNode each kind of resource fills in: whether its data is in memory, and how
 * it loads, saves and unloads that data through the strategy factory.
 */
namespace BraraRo.IV.ResourceTree
{
    public abstract partial class ResourceNode
    {
        /// <summary>
        /// Whether the resource's data is in memory; each kind answers from its own data.
        /// </summary>
        public virtual bool Initialized { get; set; }

        /// <summary>
        /// Prepares the resource (reads its header) and loads it with the strategy that fits; root is
        /// the tree its references are looked up in.
        /// </summary>
        public abstract void Load(ContainerNode root = null);

        /// <summary>
        /// Writes the resource to its Uri; root is the tree its references are looked up in.
        /// </summary>
        public abstract void Save(ContainerNode root = null);

        /// <summary>
        /// Lets go of the resource's data; the node stays in the tree.
        /// </summary>
        public abstract void Unload();
    }
}
