/*
 * The contracts of the tree's nodes: every node has an id and a name, a resource node has a Uri,
 * the Info its header gave and data it can unload, and a node tells observers of its changes.
 */
namespace BraraRo.IV.ResourceTree
{
    using System;
    using Common;

    public interface INode
    {
        Guid Guid { get; set; }

        string Name { get; set; }
    }

    public interface IResourceNode : INode
    {
        Uri Uri { get; set; }

        ResourceInfo Info { get; set; }

        void Unload();
    }

    public interface IObservable<T>
    {
        event OnChange OnChange;

        event OnChangeWithParameter<T> OnCollectionAddItem;

        event OnChangeWithParameter<T> OnCollectionRemoveItem;
    }

    /// <summary>
    /// What preparing found at a resource's Uri: nothing, a file without a known header, or a file
    /// with one.
    /// </summary>
    public enum ResourceState
    {
        Unknown,
        Unexist,
        Available
    }
}
