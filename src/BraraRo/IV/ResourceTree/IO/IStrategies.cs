/*
 * The contracts of the strategies the factory hands out: a load strategy fills a resource and
 * raises OnLoaded, a save strategy writes one and raises onSaved, a delete strategy removes the
 * file and raises onDeleted.
 */
namespace BraraRo.IV.ResourceTree.IO
{
    using System;

    public interface ILoadStrategy
    {
        event Action OnLoaded;

        void Load(IResourceNode resource, ContainerNode root);
    }

    public interface ILoadStrategy<T> where T : IResourceNode
    {
        void Load(T resource, ContainerNode root);
    }

    public interface ISaveStrategy
    {
        event Action onSaved;

        void Save(IResourceNode resource, ContainerNode root);
    }

    public interface ISaveStrategy<T> where T : IResourceNode
    {
        void Save(T resource, ContainerNode root);
    }

    public interface IDeleteStrategy
    {
        event Action onDeleted;

        void DeleteFile();
    }
}
