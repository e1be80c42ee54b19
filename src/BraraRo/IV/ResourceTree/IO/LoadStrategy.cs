/*
 * Generic base for load strategies. It stores the source URI and exposes the OnLoaded event. The
 * non-generic Load(IResourceNode, ...) checks the runtime type and passes matching nodes to the
 * typed abstract Load. Subclasses call Loaded when their data is in place, which may be in a later
 * callback. Each subclass hides the static Match with its own predicate.
 */
namespace BraraRo.IV.ResourceTree.IO
{
    using System;

    /// <summary>
    /// 加载策略
    /// </summary>
    /// <typeparam name="T">资源节点类型</typeparam>
    public abstract class LoadStrategy<T> : ILoadStrategy<T>, ILoadStrategy where T : IResourceNode
    {
        /// <summary>
        /// 资源统一资源标识符
        /// </summary>
        protected Uri uri;
        /// <summary>
        /// [静态] 是否匹配的具体委托
        /// </summary>
        public static System.Predicate<IResourceNode> Match;
        /// <summary>
        /// 资源统一资源标识符
        /// </summary>
        public Uri Uri { get { return uri; } }
        /// <summary>
        /// 加载完成的回调事件
        /// </summary>
        public event System.Action OnLoaded = () => { };
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uri">资源统一资源标识符</param>
        public LoadStrategy(Uri uri)
        {
            this.uri = uri;
        }
        /// <summary>
        /// 加载资源
        /// </summary>
        /// <param name="resource">资源节点</param>
        /// <param name="root">资源树根节点</param>
        public virtual void Load(IResourceNode resource, ContainerNode root)
        {
            // A null resource returns at once, and OnLoaded is not raised.
            if (resource == null)
            {
                return;
            }
            // A resource whose type cannot be assigned to T is ignored silently, and OnLoaded is
            // not raised for it either.
            if (typeof(T).IsAssignableFrom(resource.GetType()))
            {
                T r = (T)resource;
                Load(r, root);
            }
        }
        /// <summary>
        /// 加载资源
        /// </summary>
        /// <param name="resource">资源节点</param>
        /// <param name="root">资源树根节点</param>
        public abstract void Load(T resource, ContainerNode root);

        /// <summary>
        /// 加载完成
        /// </summary>
        protected void Loaded()
        {
            OnLoaded();
        }
    }
}
