/*
 * Acts as the root node of a project: it holds the project's runtime data plus a ContainerNode
 * tree of resources, which it can build from a fixed template, walk, unload and save. SaveAll
 * first saves the project itself, and that save gives blank-URI resources an address under the
 * project's Uri. It then saves every resource node in the tree against the resources container.
 * Unload and SaveAll walk the tree recursively and keep their own visited sets, so a node reached
 * twice is handled only once.
 */
namespace BraraRo.IV.ResourceTree
{
    using BraraRo.IV.Common;
    using BraraRo.IV.ResourceTree.IO;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    public class ProjectResource : ResourceNode
    {
        protected RuntimeData.ProjectData projectdata = new RuntimeData.ProjectData();
        protected ContainerNode resources = new ContainerNode();
        public RuntimeData.ProjectData ProjectData
        {
            get { return projectdata; }
            set { projectdata = value; }
        }
        public ContainerNode Resources
        {
            get { return resources; }
        }
        public override bool Initialized
        {
            // A freshly constructed project counts as initialized only once the tree has at least
            // one top-level node, for example after CreatePreparedTree or a load.
            get { return resources.Nodes.Count > 0; }
        }
        public override void Unload()
        {
            Action<INode> unloadAction = null;
            List<Guid> guidList = new List<Guid>();
            // Nodes are deduplicated by Guid, so a second node that shares a Guid with one already
            // seen is skipped along with its whole subtree. Anything that is not a ResourceNode is
            // treated as a ContainerNode and descended into.
            unloadAction = (inode) =>
            {
                if (inode == null) return;
                if (guidList.Contains(inode.Guid)) return;
                else
                {
                    guidList.Add(inode.Guid);
                }

                if (inode is ResourceNode)
                {
                    (inode as ResourceNode).Unload();
                }
                else
                {
                    (inode as ContainerNode).Nodes.ForEach(unloadAction);
                }
            };
            unloadAction(resources);


            // The data and the tree are cleared only after every resource node has released its
            // content.
            projectdata.Clear();
            resources.Nodes.Clear();

        }
        public override void Load(ContainerNode root = null)
        {
            Prepare((o) =>
            {
                // Unlike the leaf resources, there is no Initialized check here, so an already
                // loaded project can be loaded again; only a load still in flight blocks it.
                if (loadStrategy != null) return;

                if (loadStrategy == null || (saveStrategy == null && deleteStrategy == null))
                {
                    if (loadStrategy == null)
                        loadStrategy = ResourceStrategyFactory.GetLoadStrategy(this);
                    if (loadStrategy == null) return;

                    loadStrategy.OnLoaded += () =>
                    {
                        loadStrategy = null;
                        // Starts loading each node under the "screenshots" entry against the
                        // resources container. Loaded is raised right after these calls return and
                        // does not wait for their completion callbacks.
                        resources["screenshots"].Nodes.ForEach((y) =>
                        {
                            (y as ResourceNode).Load(resources);
                        });
                        Loaded();

                    };
                    loadStrategy.Load(this, root);
                }
            });
        }
        public override void Save(ContainerNode root = null)
        {
            // Resources without a URI get one before the save strategy runs. The project's own
            // save always passes a null root, whatever root was given.
            if (!Initialized || saveStrategy != null || loadStrategy != null || deleteStrategy != null) return;
            FillingResourceUri();

            saveStrategy = ResourceStrategyFactory.GetSaveStrategy(this);
            if (saveStrategy != null)
            {
                saveStrategy.onSaved += () =>
                {
                    saveStrategy = null;
                    Saved();
                };
                saveStrategy.Save(this, null);
            }
        }
        /// <summary>
        /// Saves the project node and then every resource in the tree.
        /// </summary>
        public void SaveAll()
        {
            // Runs first so that FillingResourceUri has addressed blank-URI resources before they
            // are saved. If Save returns early from its guard, that step is skipped too.
            Save();
            Action<INode> save_action = null;
            Dictionary<Guid, List<INode>> guidDic = new Dictionary<Guid, List<INode>>();
            // Unlike Unload, deduplication here compares node instances by reference within each
            // Guid bucket. Two distinct nodes with the same Guid are both saved, and the same
            // instance reached twice is saved once.
            save_action = (inode) =>
            {
                if (inode == null) return;
                if (guidDic.ContainsKey(inode.Guid))
                {
                    for (int i = 0; i < guidDic[inode.Guid].Count; ++i)
                    {
                        if (guidDic[inode.Guid][i] == inode) return;
                    }
                }
                else
                {
                    guidDic.Add(inode.Guid, new List<INode>());
                }
                guidDic[inode.Guid].Add(inode);
                if (inode is ResourceNode)
                {
                    (inode as ResourceNode).Save(resources);
                }
                else
                {
                    (inode as ContainerNode).Nodes.ForEach(save_action);
                }
            };
            save_action(resources);
        }

        /// <summary>
        /// 创建工程资源模版目录
        /// </summary>
        public void CreatePreparedTree()
        {
            // Existing nodes are dropped without being unloaded. The result is studio (scenes,
            // materials, textures, imports, templates, files) and screenshots, and templates holds
            // project, scene, object, timeline and animation.
            resources.Nodes.Clear();
            ContainerNode studio = new ContainerNode();
            studio.Name = "studio";
            ContainerNode screenshots = new ContainerNode();
            screenshots.Name = "screenshots";

            ContainerNode scenes = new ContainerNode();
            ContainerNode materials = new ContainerNode();
            ContainerNode textures = new ContainerNode();
            ContainerNode imports = new ContainerNode();
            ContainerNode templates = new ContainerNode();
            ContainerNode files = new ContainerNode();
            scenes.Name = "scenes";
            materials.Name = "materials";
            textures.Name = "textures";
            imports.Name = "imports";
            templates.Name = "templates";
            files.Name = "files";
            ContainerNode project = new ContainerNode();
            ContainerNode scene = new ContainerNode();
            ContainerNode obj = new ContainerNode();
            ContainerNode timeline = new ContainerNode();
            ContainerNode animation = new ContainerNode();
            project.Name = "project";
            scene.Name = "scene";
            obj.Name = "object";
            timeline.Name = "timeline";
            animation.Name = "animation";
            templates.Nodes.Add(project);
            templates.Nodes.Add(scene);
            templates.Nodes.Add(obj);
            templates.Nodes.Add(timeline);
            templates.Nodes.Add(animation);
            studio.Nodes.Add(scenes);
            studio.Nodes.Add(materials);
            studio.Nodes.Add(textures);
            studio.Nodes.Add(imports);
            studio.Nodes.Add(templates);
            studio.Nodes.Add(files);
            resources.Nodes.Add(studio);
            resources.Nodes.Add(screenshots);
        }

        private void FillingResourceUri()
        {
            Action<INode> fill_action = null;
            // Visits the whole tree and gives each resource node with a null or empty URI one
            // built from the project's Uri. The relative part joins ".", the resources folder,
            // UriParts.ReturnGuid(), a type-specific extension and a query naming the format and
            // type. Node types not tested below keep their empty URI.
            fill_action = (inode) =>
           {
               if (inode is ContainerNode)
               {
                   foreach (INode node in (inode as ContainerNode).Nodes)
                   {
                       fill_action(node);
                   }
               }
               else if (inode is ResourceNode)
               {
                   ResourceNode rnode = inode as ResourceNode;
                   if (rnode.Uri == null || rnode.Uri.ToString() == "")
                   {
                       if (rnode is AnimationResource)
                       {
                           // Each branch differs only in the file extension and the type part of
                           // the query, and the five template kinds all share templateType.
                           rnode.Uri = new Uri(Uri, "." + FolderAspecct.Resources + UriParts.ReturnGuid() + FileExtension.sanimation + "?" + UriParts.format + UriParts.esfileFormat + UriParts.type + UriParts.animationType);
                       }
                       if (rnode is MaterialResource)
                       {
                           rnode.Uri = new Uri(Uri, "." + FolderAspecct.Resources + UriParts.ReturnGuid() + FileExtension.smaterial + "?" + UriParts.format + UriParts.esfileFormat + UriParts.type + UriParts.materialType);
                       }
                       if (rnode is MeshResource)
                       {
                           rnode.Uri = new Uri(Uri, "." + FolderAspecct.Resources + UriParts.ReturnGuid() + FileExtension.smesh + "?" + UriParts.format + UriParts.esfileFormat + UriParts.type + UriParts.meshType);
                       }
                       if (rnode is SceneResource)
                       {
                           rnode.Uri = new Uri(Uri, "." + FolderAspecct.Resources + UriParts.ReturnGuid() + FileExtension.sscene + "?" + UriParts.format + UriParts.esfileFormat + UriParts.type + UriParts.sceneType);
                       }
                       if (rnode is TextureResource)
                       {
                           rnode.Uri = new Uri(Uri, "." + FolderAspecct.Resources + UriParts.ReturnGuid() + FileExtension.stexture + "?" + UriParts.format + UriParts.esfileFormat + UriParts.type + UriParts.textureType);
                       }
                       if (rnode is AnimationCustomDataTemplateResource)
                       {
                           rnode.Uri = new Uri(Uri, "." + FolderAspecct.Resources + UriParts.ReturnGuid() + FileExtension.sanimationtemplate + "?" + UriParts.format + UriParts.esfileFormat + UriParts.type + UriParts.templateType);
                       }
                       if (rnode is ObjectCustomDataTemplateResource)
                       {
                           rnode.Uri = new Uri(Uri, "." + FolderAspecct.Resources + UriParts.ReturnGuid() + FileExtension.sobjecttemplate + "?" + UriParts.format + UriParts.esfileFormat + UriParts.type + UriParts.templateType);
                       }
                       if (rnode is ProjectCustomDataTemplateResource)
                       {
                           rnode.Uri = new Uri(Uri, "." + FolderAspecct.Resources + UriParts.ReturnGuid() + FileExtension.sprojcettemplate + "?" + UriParts.format + UriParts.esfileFormat + UriParts.type + UriParts.templateType);
                       }
                       if (rnode is SceneCustomDataTemplateResource)
                       {
                           rnode.Uri = new Uri(Uri, "." + FolderAspecct.Resources + UriParts.ReturnGuid() + FileExtension.sscenetemplate + "?" + UriParts.format + UriParts.esfileFormat + UriParts.type + UriParts.templateType);
                       }
                       if (rnode is TimelineCustomDataTemplateResource)
                       {
                           rnode.Uri = new Uri(Uri, "." + FolderAspecct.Resources + UriParts.ReturnGuid() + FileExtension.stimelinetemplate + "?" + UriParts.format + UriParts.esfileFormat + UriParts.type + UriParts.templateType);
                       }
                   }

               }

           };
            fill_action(resources);
        }
        public ContainerNode GetNodeParent(INode inode)
        {
            Func<ContainerNode, ContainerNode> getParent = null;
            // A depth-first search that returns the first container whose direct children include
            // the node. It checks the resources container itself first, so a top-level node
            // returns resources, a node inside studio/templates returns templates, and a node not
            // in the tree returns null.
            getParent = (node) =>
            {
                if (node.Nodes.Contains(inode))
                {
                    return node;
                }
                else
                {
                    for (int i = 0; i < node.Nodes.Count; ++i)
                    {
                        if (node.Nodes[i] is ContainerNode)
                        {
                            ContainerNode parent = getParent.Invoke(node.Nodes[i] as ContainerNode);
                            if (parent != null) return parent;
                        }
                    }
                    return null;
                }
            };
            return getParent.Invoke(resources);
        }
        public override void Delete()
        {
        }
    }
}
