/*
 * Folder node of the resource tree. It owns an observable list of child nodes and keeps two
 * indexes in step with it: a Guid-to-node dictionary over the direct children, and a list of the
 * children that are themselves folders. The list's add and remove events update both indexes, and
 * its change events are forwarded to this folder's own events and to the change notification
 * inherited from Node. The indexers search only the folder children, Guid search walks the
 * dictionaries folder by folder, and name search walks the child lists depth first.
 */
namespace BraraRo.IV.ResourceTree
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common;

    // 一个文件夹节点
    public class ContainerNode : Node
    {
        public event OnChange OnCollectionChange = () => { };
        public event OnChange OnCollectionItemChange = () => { };

        // 子
        private ObservableList<INode> nodes = new ObservableList<INode>();

        /// <summary>
        /// Keyed by each direct child's Guid. Two children with the same Guid cannot both be
        /// indexed, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        public Dictionary<Guid, INode> guidAndReources = new Dictionary<Guid, INode>();

        /// <summary>
        /// Holds only the children that are folders, in the order they were added; all three
        /// indexers read this list, not Nodes.
        /// </summary>
        public List<ContainerNode> containerNodesChildren = new List<ContainerNode>();

        public ContainerNode()
        {
            nodes.OnCollectionChange += CollectionChanged;
            nodes.OnCollectionItemChange += CollectionItemChanged;
            nodes.OnCollectionAddItem += onCollectionAddItem;
            nodes.OnCollectionRemoveItem += onCollectionRemoveItem;
        }

        public ObservableList<INode> Nodes
        {
            get { return nodes; }
        }

        public ContainerNode this[Guid guid]
        {
            get
            {
                if (nodes == null)
                {
                    return null;
                }

                return containerNodesChildren.FirstOrDefault(node => node.Guid == guid);
            }
        }

        public ContainerNode this[string name]
        {
            get
            {
                if (nodes == null)
                {
                    return null;
                }

                return containerNodesChildren.FirstOrDefault(node => node.Name == name);
            }
        }

        /// <summary>
        /// The index counts folder children only: if Nodes holds a file, folder A and folder B,
        /// this[0] is A, this[1] is B and this[2] is null.
        /// </summary>
        public ContainerNode this[int index]
        {
            get
            {
                if (nodes == null || containerNodesChildren.Count <= index)
                {
                    return null;
                }

                return containerNodesChildren[index];
            }
        }




        /// <summary>
        /// Throws InvalidCastException when the found node is not a T, and returns default(T) when
        /// nothing matches.
        /// </summary>
        public virtual T FindNodeByID<T>(Guid guid, bool recursively = true)
        {
            INode node = RecursivelyFindNode(this, guid, null, recursively);
            if (node != null)
            {
                return (T)node;
            }

            return default(T);
        }




        /// <summary>
        /// Passes Guid.Empty so that the search runs by name alone.
        /// </summary>
        public virtual T FindNodeByName<T>(string name, bool recursively = true)
        {
            INode node = RecursivelyFindNode(this, Guid.Empty, name, recursively);
            if (node != null)
            {
                return (T)node;
            }

            return default(T);
        }

        private INode RecursivelyFindNode(INode node, Guid guid, string name = null, bool recursively = true)
        {
            // Guid search checks this folder's own dictionary first. Only when recursive does it
            // then check each child folder's dictionary before that folder's own subfolders, depth
            // first. The node argument is not used on this path.
            if (guid != Guid.Empty)
            {
                if (guidAndReources.ContainsKey(guid))
                {
                    return guidAndReources[guid];
                }
                else
                {
                    Func<List<ContainerNode>, INode> finder=null;
                    finder= (containerNodes) =>
                        {
                            for (int i = 0; i < containerNodes.Count; i++)
                            {
                                if (containerNodes[i].guidAndReources.ContainsKey(guid))
                                {
                                    return containerNodes[i].guidAndReources[guid]; 
                                }
                                else
                                {
                                   // On a miss in this folder's dictionary, the search descends
                                   // into its subfolders before trying the next sibling.
                                   INode returned = finder(containerNodes[i].containerNodesChildren);
                                   if (returned!=null)
                                   {
                                       return returned;
                                   }
                                    
                                }
                            }

                            return null;
                        };
                    return recursively ? finder(containerNodesChildren) : null;
                }

            }
            else if (guid == Guid.Empty && name != null)
            {
                // Name search walks Nodes depth first from the given node and skips any node whose
                // Guid was already visited, so a node reachable twice is searched only once.
                List<Guid> visitedGuids = new List<Guid>();
                Func<INode, INode> recursive = null;
                recursive = (funcnode) =>
                {
                    if (visitedGuids.Contains(funcnode.Guid))
                    {
                        return null;
                    }
                    else
                    {
                        visitedGuids.Add(funcnode.Guid);
                    }

                    if (!(funcnode is ContainerNode))
                    {
                        return null;
                    }

                    ContainerNode containerNode = funcnode as ContainerNode;
                    if (containerNode.Nodes == null)
                    {
                        return null;
                    }

                    foreach (var childNode in containerNode.Nodes)
                    {
                        // Each child is compared, then, when recursive, searched before the next
                        // sibling. A match deep inside an earlier child therefore wins over a
                        // later sibling with the same name.
                        if (name != null && name == childNode.Name || guid != Guid.Empty && childNode.Guid == guid)
                        {
                            return childNode;
                        }

                        if (recursively)
                        {
                            INode returnNode = recursive(childNode);
                            if (returnNode != null)
                            {
                                return returnNode;
                            }
                        }
                    }

                    return null;
                };

                return recursive(node);
            }

            // Reached when the Guid is empty and the name is null.
            return null;
        }

        /// <summary>
        /// Raises this folder's collection event first, then the node change event inherited from
        /// Node.
        /// </summary>
        public void CollectionChanged()
        {
            OnCollectionChange();
            Changed();
        }

        public void CollectionItemChanged()
        {
            OnCollectionItemChange();
            Changed();
        }

        /// <summary>
        /// Adds the child to the folder list when it is a folder, and always to the Guid
        /// dictionary. A duplicate Guid throws only after the folder list has already been updated.
        /// </summary>
        private void onCollectionAddItem(INode node)
        {
            if (node is ContainerNode)
            {
                containerNodesChildren.Add(node as ContainerNode);
            }
            guidAndReources.Add(node.Guid, node);

        }

        private void onCollectionRemoveItem(INode node)
        {
            if (node is ContainerNode)
            {
                containerNodesChildren.Remove(node as ContainerNode);
            }

        
            guidAndReources.Remove(node.Guid);
        }

        /// <summary>
        /// Discards both indexes and rebuilds them from Nodes in list order, which brings the
        /// dictionary back in line after a child's Guid was reassigned. A duplicate Guid throws
        /// partway through the rebuild.
        /// </summary>
        public void RefreshDictionaryAndNodes()
        {
            guidAndReources.Clear();
            containerNodesChildren.Clear();
            for (int i = 0; i < nodes.Count; i++)
            {
                guidAndReources.Add(nodes[i].Guid, nodes[i]);
                if (nodes[i] is ContainerNode)
                {
                    containerNodesChildren.Add(nodes[i] as ContainerNode);
                }
            }
        }
    }
}
