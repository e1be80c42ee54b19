/*
 * Extension methods that search a resource tree made of ContainerNode objects. Each container
 * holds a Nodes list of children, which can be resource nodes or further containers. Each
 * FindResource overload runs the same depth-first walk and returns the first child that wraps the
 * given asset. Containers already visited are tracked by Guid and skipped unless duplicatedSearch
 * is true. FindAllResourceNodes and HasChildNode walk the same structure but track visited
 * containers by reference, so each container is entered once.
 */
namespace BraraRo.IV.ResourceTree {
	using System.Collections.Generic;
	using BraraRo.IV.Common;
	using BraraRo.IV.RuntimeData;
	using UnityEngine;

	/// <summary>
	/// 资源树扩展方法
	/// </summary>
	public static class ResourcesExtention {

        /// <summary>
        /// 在容器节点中查找网格资源对应的资源节点
        /// </summary>
        /// <param name="containernode">容器节点</param>
        /// <param name="mesh">网格资源</param>
        /// <param name="duplicatedSearch">是否要对重复检索项再检索</param>
        /// <returns>网格资源对应的资源节点</returns>
		public static MeshResource FindResource (this ContainerNode containernode, Mesh mesh, bool duplicatedSearch = false) {
            // Holds the Guid of every container entered during this call, including the root. The
            // list lives in the closure, so it is shared by all recursive calls and starts empty
            // on each call to FindResource.
            List<System.Guid> guidList = new List<System.Guid>();
            // The delegate is declared as null first and assigned afterwards so the lambda can
            // call itself through the captured variable.
            System.Func<ContainerNode, MeshResource> search = null;
            search = (node) => {
                // With duplicatedSearch false, a container whose Guid has already been seen
                // returns null at once. This way a container reachable from two parents is
                // searched only once. With true, it is searched again each time it is reached.
                if(guidList.Contains(node.Guid) && !duplicatedSearch) {
                    return null;
                }

                guidList.Add(node.Guid);
                
                // A container whose Nodes is null counts as empty and yields null.
                if(node.Nodes != null) {
                    for(int i = 0; i < node.Nodes.Count; ++i) {
                        // Children are checked in list order, and a container child is searched
                        // completely before its later siblings. For example, root [A, m1] with A
                        // [m2], searched for m2's mesh, enters A at i = 0 and returns m2 without
                        // looking at m1. This uses Unity's overloaded ==, so a null mesh argument
                        // matches the first MeshResource whose Mesh is null or destroyed.
                        if(node.Nodes[i] != null && node.Nodes[i] is MeshResource && (node.Nodes[i] as MeshResource).Mesh == mesh) {
                            return node.Nodes[i] as MeshResource;
                        }
                        if(node.Nodes[i] is ContainerNode) {
                            // The recursive result is returned only when it is non-null. Otherwise
                            // the loop goes on to the next sibling, so a miss deep in one branch
                            // does not end the search.
                            MeshResource res = search(node.Nodes[i] as ContainerNode);
                            if(res != null) {
                                return res;
                            }
                        }
                    }
                }

                return null;
            };
            
            // The root container is the starting point. Only its descendants are compared, never
            // the root itself.
            return search(containernode);
        }

        /// <summary>
        /// 在容器节点中查找纹理资源对应的资源节点
        /// </summary>
        /// <param name="containernode">容器节点</param>
        /// <param name="texture2D">纹理资源</param>
        /// <param name="duplicatedSearch">是否要对重复检索项再检索</param>
        /// <returns>纹理资源对应的资源节点</returns>
		public static TextureResource FindResource (this ContainerNode containernode, Texture2D texture2D, bool duplicatedSearch = false) {
            // Same walk as the mesh overload, keyed on TextureResource.Texture2D.
            List<System.Guid> guidList = new List<System.Guid>();
            System.Func<ContainerNode, TextureResource> search = null;
            search = (node) => {
                if(guidList.Contains(node.Guid) && !duplicatedSearch) {
                    return null;
                }

                guidList.Add(node.Guid);

                if(node.Nodes != null) {
                    for(int i = 0; i < node.Nodes.Count; ++i) {
                        // Compared by reference using Unity's ==, so a destroyed texture compares
                        // equal to null.
                        if(node.Nodes[i] != null && node.Nodes[i] is TextureResource && (node.Nodes[i] as TextureResource).Texture2D == texture2D) {
                            return node.Nodes[i] as TextureResource;
                        }
						if(node.Nodes[i] is ContainerNode) {
							TextureResource res = search(node.Nodes[i] as ContainerNode);
							if(res != null) {
								return res;
							}
						}
                    }
                }

                return null;
            };

            return search(containernode);
        }

        /// <summary>
        /// 在容器节点中查找动画剪辑资源对应的资源节点
        /// </summary>
        /// <param name="containernode">容器节点</param>
        /// <param name="clip">动画剪辑资源</param>
        /// <param name="duplicatedSearch">是否要对重复检索项再检索</param>
        /// <returns>动画剪辑资源对应的资源节点</returns>
		public static AnimationResource FindResource (this ContainerNode containernode, AnimationClip clip, bool duplicatedSearch = false) {
            // Same walk as the mesh overload, keyed on AnimationResource.Clip.
            List<System.Guid> guids = new List<System.Guid>();
            System.Func<ContainerNode, AnimationResource> search = null;
            search = (node) => {
                if(guids.Contains(node.Guid) && !duplicatedSearch) {
                    return null;
                }

                guids.Add(node.Guid);

                if(node.Nodes != null) {
                    for(int i = 0; i < node.Nodes.Count; ++i) {
                        if(node.Nodes[i] != null && node.Nodes[i] is AnimationResource && (node.Nodes[i] as AnimationResource).Clip == clip) {
                            return node.Nodes[i] as AnimationResource;
                        }
                        if(node.Nodes[i] is ContainerNode) {
                            AnimationResource res = search(node.Nodes[i] as ContainerNode);
                            if(res != null) {
                                return res;
                            }
                        }
                    }
                }

                return null;
            };

            return search(containernode);
        }

        /// <summary>
        /// 在容器节点中查找材质资源对应的资源节点
        /// </summary>
        /// <param name="containernode">容器节点</param>
        /// <param name="material">材质资源</param>
        /// <param name="duplicatedSearch">是否要对重复检索项再检索</param>
        /// <returns>材质资源对应的资源节点</returns>
		public static MaterialResource FindResource (this ContainerNode containernode, Material material, bool duplicatedSearch = false) {
            // Same walk as the mesh overload, keyed on MaterialResource.Material.
            List<System.Guid> guidList = new List<System.Guid>();
            System.Func<ContainerNode, MaterialResource> search = null;
            search = (node) => {
                if(guidList.Contains(node.Guid) && !duplicatedSearch) {
                    return null;
                }

                guidList.Add(node.Guid);

                if(node.Nodes != null) {
                    for(int i = 0; i < node.Nodes.Count; ++i) {
                        if(node.Nodes[i] != null && node.Nodes[i] is MaterialResource && (node.Nodes[i] as MaterialResource).Material == material) {
                            return node.Nodes[i] as MaterialResource;
                        }
						if(node.Nodes[i] is ContainerNode) {
							MaterialResource res = search(node.Nodes[i] as ContainerNode);
							if(res != null) {
								return res;
							}
						}
                    }
                }

                return null;
            };

            return search(containernode);
        }

        /// <summary>
        /// 在容器节点中查找场景资源对应的资源节点
        /// </summary>
        /// <param name="containernode">容器节点</param>
        /// <param name="scene">场景资源</param>
        /// <param name="duplicatedSearch">是否要对重复检索项再检索</param>
        /// <returns>场景资源对应的资源节点</returns>
        public static SceneResource FindResource (this ContainerNode containernode, SceneData scene, bool duplicatedSearch = false) {
            // Same walk as the mesh overload, keyed on SceneResource.SceneData.
            List<System.Guid> guidList = new List<System.Guid>();
            System.Func<ContainerNode, SceneResource> search = null;
            search = (node) => {
                if(guidList.Contains(node.Guid) && !duplicatedSearch) {
                    return null;
                }

                guidList.Add(node.Guid);

                if(node.Nodes != null) {
                    for(int i = 0; i < node.Nodes.Count; ++i) {
                        if(node.Nodes[i] != null && node.Nodes[i] is SceneResource && (node.Nodes[i] as SceneResource).SceneData == scene) {
                            return node.Nodes[i] as SceneResource;
                        }
						if(node.Nodes[i] is ContainerNode) {
							SceneResource res = search(node.Nodes[i] as ContainerNode);
							if(res != null) {
								return res;
							}
						}
                    }
                }

                return null;
            };

            return search(containernode);
        }

        /// <summary>
        /// 在容器节点中查找自定义数据资源对应的资源节点
        /// </summary>
        /// <param name="containernode">容器节点</param>
        /// <param name="customdatatemplate">自定义数据资源</param>
        /// <param name="duplicatedSearch">是否要对重复检索项再检索</param>
        /// <returns>自定义数据资源对应的资源节点</returns>
        public static CustomDataTemplateResource FindResource (this ContainerNode containernode, CustomDataTemplate customdatatemplate, bool duplicatedSearch = false) {
            // Same walk as the other overloads, but the match is by name rather than by reference.
            List<System.Guid> guidList = new List<System.Guid>();
            System.Func<ContainerNode, CustomDataTemplateResource> search = null;
            search = (node) => {
                if(guidList.Contains(node.Guid) && !duplicatedSearch) {
                    return null;
                }

                guidList.Add(node.Guid);

                if(node.Nodes != null) {
                    for(int i = 0; i < node.Nodes.Count; ++i) {
                        // Two different template objects with equal Name values are treated as the
                        // same resource. customdatatemplate.Name is read only when a
                        // CustomDataTemplateResource child is met, so a null argument fails only
                        // at that point.
                        if(node.Nodes[i] != null && node.Nodes[i] is CustomDataTemplateResource && (node.Nodes[i] as CustomDataTemplateResource).Name == customdatatemplate.Name) {
                            return node.Nodes[i] as CustomDataTemplateResource;
                        }
						if(node.Nodes[i] is ContainerNode) {
							CustomDataTemplateResource res = search(node.Nodes[i] as ContainerNode);
							if(res != null) {
								return res;
							}
						}
                    }
                }

                return null;
            };

            return search(containernode);
        }

        /// <summary>
        /// 查找容器节点下的所有资源节点
        /// </summary>
        /// <param name="containernode">容器节点</param>
        /// <returns>容器节点下的所有资源节点</returns>
        public static List<ResourceNode> FindAllResourceNodes (this ContainerNode containernode) {
            // Collects every non-container descendant in depth-first order. containerNodeList
            // records containers by reference so each one is expanded at most once.
            List<ResourceNode> nodes = new List<ResourceNode>();
            List<INode> containerNodeList = new List<INode>();
            System.Action<ObservableList<INode>> search = null;
            search = (inodeList) => {
                for(int i = 0; i < inodeList.Count; ++i) {
                    if(inodeList[i] is ContainerNode) {
                        // A container that appears a second time is not expanded again, so its
                        // resources are not added twice.
                        if(!containerNodeList.Contains(inodeList[i])) {
                            containerNodeList.Add(inodeList[i]);
                            search((inodeList[i] as ContainerNode).Nodes);
                        }
                    } else {
                        // Every child that is not a container is added with an as cast, so a null
                        // child or a child that is not a ResourceNode is added as a null entry.
                        nodes.Add(inodeList[i] as ResourceNode);
                    }
                }
            };
            search(containernode.Nodes);

            return nodes;
        }

        /// <summary>
        /// 检查资源节点下是否包含某个资源节点
        /// </summary>
        /// <param name="containerNode">资源节点</param>
        /// <param name="node">要被检查的资源节点</param>
        /// <returns>true:包含；false:不包含</returns>
        public static bool HasChildNode (this ContainerNode containerNode, INode node) {
            // Holds the containers already entered, so shared containers are searched only once.
            List<INode> containerNodeList = new List<INode>();
            System.Func<ObservableList<INode>, bool> containsNode = null;
            containsNode = (inodeList) => {
                // The direct children of the current list are checked before going deeper, so a
                // match one level down is found before any nested container is walked.
                if(inodeList.Contains(node)) {
                    return true;
                }
                for(int i = 0; i < inodeList.Count; ++i) {
                    // Each unvisited container child is recorded before its children are searched,
                    // and the search stops at the first true.
                    if(inodeList[i] is ContainerNode && !containerNodeList.Contains(inodeList[i])) {
                        containerNodeList.Add(inodeList[i]);
                        if(containsNode((inodeList[i] as ContainerNode).Nodes)) {
                            return true;
                        }
                    } else if (containerNodeList.Contains(inodeList[i])) {
                        Debug.Log(inodeList[i].Guid);
                    }
                }
                return false;
            };
            containerNodeList.Clear();
            // The search starts from the root's children, so passing the root itself as node gives
            // false unless the root also appears among its own descendants.
            return containsNode(containerNode.Nodes);
        }
	}
}
