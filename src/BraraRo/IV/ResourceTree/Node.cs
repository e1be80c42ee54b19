/*
 * Base class for tree nodes: it holds an identifier and a name, and raises OnChange when the name
 * is set or when Changed is called.
 */
namespace BraraRo.IV.ResourceTree
{
    using System;
    using Common;

    // 节点基类
    public abstract class Node : INode, IObservable<INode>
    {

        // 节点id
        protected Guid guid = Guid.Empty;

        // 节点名
        protected string name = string.Empty;

        // 节点改变回调
        public event OnChange OnChange = () => { };

        // 添加节点回调
        public event OnChangeWithParameter<INode> OnCollectionAddItem;

        // 移除节点回调
        public event OnChangeWithParameter<INode> OnCollectionRemoveItem;

        /// <summary>
        /// Each node built this way gets a fresh Guid; the other constructors take one from the
        /// caller.
        /// </summary>
        public Node()
        {
            guid = Guid.NewGuid();
        }

        public Node(Guid guid)
        {
            this.guid = guid;
        }

        public Node(Guid guid, string name)
        {
            this.guid = guid;
            this.name = name;
        }

        /// <summary>
        /// Setting the Guid raises no event, so a parent ContainerNode keeps the old dictionary key
        /// until its indexes are rebuilt.
        /// </summary>
        public Guid Guid
        {
            get { return guid; }
            set { guid = value; }
        }

        public virtual string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnChange();
            }
        }

        // 外部调用
        public void Changed()
        {
            OnChange();
        }
    }
}
