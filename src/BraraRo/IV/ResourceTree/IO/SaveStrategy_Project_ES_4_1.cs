/*
 * Writes a ProjectResource to a local file in the ES2 format that the project load strategies read
 * back. The file holds the node tree, the unit scale, then each custom data entry with its typed
 * fields and a template GUID. SaveStrategy_Project_ES_4_0 begins with three literal header
 * strings. SaveStrategy_Project_ES_4_1 instead calls WriteHeader and writes the editor version,
 * and after a successful write it marks the resource's Info as an available version 1 "PRO" file.
 * In both, a failure is logged and rethrown before Saved is raised.
 */
using UnityEngine;
using System.Collections.Generic;
using BraraRo.IV.Common;
using BraraRo.IV.RuntimeData;
using System.Linq;
using System;

namespace BraraRo.IV.ResourceTree.IO
{
	/// <summary>
	/// 资源保存对象 Project
	/// </summary>
	public class SaveStrategy_Project_ES_4_0 : SaveStrategy_ES<ProjectResource>
	{
		/// <summary>
		/// Only project resources with a file scheme match, because the writer is created on a
		/// local path.
		/// </summary>
		public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
		{
			return resource is ProjectResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.SafeUnescaped) == "file";
		};

		public SaveStrategy_Project_ES_4_0(Uri uri) : base(uri)
		{
		}

		/// <summary>
		/// 保存资源
		/// </summary>
		/// <param name="resource">Resource.</param>
		/// <param name="root">Root.</param>
		public override void Save(ProjectResource resource, ContainerNode root)
		{

			try
			{
				// The unescaped absolute path is used both to open the writer and, below, to
				// derive the project folder.
				using (ES2Writer writer = ES2Writer.Create(System.Uri.UnescapeDataString(uri.AbsolutePath)))
				{
					#region 节点写入
					// Declared null first so the lambda assigned below can call itself for child
					// containers.
					Action<INode> WriteNode = null;
					// Maps each Guid to the node instances already written under it. Detection
					// works by reference, so a second instance sharing a Guid is still written in
					// full.
					Dictionary<Guid, List<INode>> guidDic = new Dictionary<Guid, List<INode>>();

					var path = Uri.UnescapeDataString(uri.AbsolutePath).Split('/', '\\');
					var currentProjectUri = "";

					for (int i = 0; i < path.Length - 1; i++)
					{
						currentProjectUri += path[i] + "/";
					}
					var projectDir = new Uri("file://" + currentProjectUri);

					// Only a scratch value: every branch sets it just before writing it.
					var isRelativePath = true;

					WriteNode = (INode inode) =>
					{
						// An instance already written becomes a lone -1 record, which the loader
						// skips; this also stops cycles from recursing forever.
						if (guidDic.ContainsKey(inode.Guid))
						{
							for (var i = 0; i < guidDic[inode.Guid].Count; i++)
							{
								if (guidDic[inode.Guid][i] == inode)
								{
									writer.Write<int>(-1);
									return;
								}
							}
						}

						if (!guidDic.ContainsKey(inode.Guid))
						{
							guidDic.Add(inode.Guid, new List<INode>());
							guidDic[inode.Guid].Add(inode);
						}
						else
						{
							guidDic[inode.Guid].Add(inode);
						}

						// Resource record: type code, GUID string, name, relative flag, path. The
						// loader reads these in exactly this order.
						if (inode is ResourceNode)
						{
							writer.Write<int>(GetNodeType(inode));

							writer.Write<string>(inode.Guid.ToString());
							writer.Write<string>(inode.Name);

							var uri = (inode as ResourceNode).Uri;

							// URIs with a "type" parameter are tested against the project folder
							// with Uri.IsBaseOf. Others are tested by substring match on their
							// unescaped absolute strings.
							var paramV = uri.Params();
							if (paramV.ContainsKey("type"))
							{
								if (projectDir.IsBaseOf(uri))
								{
									// The folder prefix is stripped from the path. For example,
									// "/C:/proj/tex/a.png" becomes "tex/a.png", which the loader
									// appends to its own project folder URI.
									var writeString = Uri.UnescapeDataString((inode as ResourceNode).Uri.AbsolutePath).Replace(Uri.UnescapeDataString(projectDir.AbsolutePath), "");
									isRelativePath = true;
									writer.Write<bool>(isRelativePath);
									writer.Write<string>(writeString);
								}
								else
								{
									isRelativePath = false;
									writer.Write<bool>(isRelativePath);
									// Outside the project folder, the full URI string is stored
									// and the loader rebuilds it unchanged.
									writer.Write<string>((inode as ResourceNode).Uri.ToString());
								}
							}
							else
							{
								if (Uri.UnescapeDataString(uri.AbsoluteUri).Contains(Uri.UnescapeDataString(projectDir.AbsoluteUri)))
								{
									var writeString = Uri.UnescapeDataString((inode as ResourceNode).Uri.AbsolutePath).Replace(Uri.UnescapeDataString(projectDir.AbsolutePath), "");
									isRelativePath = true;
									writer.Write<bool>(isRelativePath);
									writer.Write<string>(writeString);
								}
								else
								{
									isRelativePath = false;
									writer.Write<bool>(isRelativePath);
									writer.Write<string>((inode as ResourceNode).Uri.ToString());
								}
							}
						}
						else if (inode is ContainerNode)
						{
							// Container record: code 0, GUID string, name, child count, then each
							// child record.
							writer.Write<int>(0);

							writer.Write<string>(inode.Guid.ToString());
							writer.Write<string>(inode.Name);

							if ((inode as ContainerNode).Nodes == null)
							{
								writer.Write<int>(0);
							}
							else
							{
								// Only non-null children are counted, and each of them is written
								// below. Repeats still count because they emit -1, so the loader
								// reads exactly this many records.
								writer.Write<int>((from INode x in (inode as ContainerNode).Nodes where x != null select x).ToList().Count);

								(inode as ContainerNode).Nodes.ForEach((x) =>
							{
								if (x != null)
										WriteNode(x);
							});
							}
						}
					};
					// 写入文件头
					writer.Write<string>("STUDIO");
					writer.Write<string>("Project");
					writer.Write<string>("4.0");

					// The root is the project's Resources container. The loader fills that same
					// container when it reads the root.
					WriteNode(resource.Resources);
					#endregion

					// 单位设置
					var projectData = resource.ProjectData;
					// The unit scale must follow the tree directly, because the loader reads it
					// right after the root record.
					writer.Write<string>(projectData.UnitScale);

					// 自定义数据处理
					writer.Write<int>(projectData.CustomDataList.Count);
					foreach (var customData in projectData.CustomDataList)
					{
						writer.Write<string>(customData.Name);
						writer.Write<int>(customData.Fields.Count);
						for (int i = 0; i < customData.Fields.Count; i++)
						{
							writer.Write<string>(customData.Fields[i].Type.ToString());
							writer.Write<string>(customData.Fields[i].Name);
							// The type is written as a string before the value, so the loader can
							// choose the decoder and field class from it.
							SaveUntypedValue(writer, customData.Fields[i].Type.ToString(), customData.Fields[i].Value);
						}

						// The template is stored as the GUID of the tree node FindResource returns
						// for it. When there is no template, or it is not found in the tree,
						// Guid.Empty is stored.
						Guid templateResourceGuid = customData.Template != null && resource.Resources.FindResource(customData.Template, false) != null ? resource.Resources.FindResource(customData.Template, false).Guid : Guid.Empty;

						// ToByteArray gives 16 bytes, written as an array so the loader's
						// ReadArray<Byte> can rebuild the Guid.
						writer.Write<byte>(templateResourceGuid.ToByteArray());
					}

					writer.Save(false);

				}
			}
			catch (Exception ex)
			{
				Debug.Log(ex);
				throw;
			}


			// Reached only when the write completed without an exception.
			Saved();
		}

		/// <summary>
		/// 获取节点的类型
		/// </summary>
		/// <returns>The node type.</returns>
		/// <param name="node">Node.</param>
		private int GetNodeType(INode node)
		{
			// The first matching type wins, so order matters if any of these classes derive from
			// one another. Any other node gives -2. The codes must equal those GetNodeResource
			// maps back on load.
			if (node is ProjectResource)
			{
				return 1;
			}
			else if (node is MaterialResource)
			{
				return 2;
			}
			else if (node is SceneResource)
			{
				return 3;
			}
			else if (node is AnimationResource)
			{
				return 4;
			}
			else if (node is FileResource)
			{
				return 5;
			}
			else if (node is MeshResource)
			{
				return 6;
			}
			else if (node is TextureResource)
			{
				return 8;
			}
			else if (node is ProjectCustomDataTemplateResource)
			{
				return 9;
			}
			else if (node is SceneCustomDataTemplateResource)
			{
				return 10;
			}
			else if (node is AnimationCustomDataTemplateResource)
			{
				return 11;
			}
			else if (node is ObjectCustomDataTemplateResource)
			{
				return 12;
			}
			else if (node is TimelineCustomDataTemplateResource)
			{
				return 13;
			}
			else
			{
				return -2;
			}
		}
	}

    /// <summary>
    /// Version 1 project writer. The tree and custom data records are the same as in the 4.0
    /// writer; the header, the editor version and the Info update afterwards are what differ.
    /// </summary>
    public class SaveStrategy_Project_ES_4_1 : SaveStrategy_ES<ProjectResource>
    {
        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            return resource is ProjectResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.SafeUnescaped) == "file";
        };

        public SaveStrategy_Project_ES_4_1(Uri uri) : base(uri)
        {
        }

        /// <summary>
        /// 保存资源
        /// </summary>
        /// <param name="resource">Resource.</param>
        /// <param name="root">Root.</param>
        public override void Save(ProjectResource resource, ContainerNode root)
        {

            try
            {
                using (ES2Writer writer = ES2Writer.Create(System.Uri.UnescapeDataString(uri.AbsolutePath)))
                {
                    #region 节点写入
                    Action<INode> WriteNode = null;
                    // Holds the instances written per Guid; a repeated instance is written as -1.
                    Dictionary<Guid, List<INode>> guidDic = new Dictionary<Guid, List<INode>>();

                    var path = Uri.UnescapeDataString(uri.AbsolutePath).Split('/', '\\');
                    var currentProjectUri = "";

                    for (int i = 0; i < path.Length - 1; i++)
                    {
                        currentProjectUri += path[i] + "/";
                    }
                    // As in the 4.0 writer, this is the folder of the target file as a file URI
                    // with a trailing slash.
                    var projectDir = new Uri("file://" + currentProjectUri);

                    var isRelativePath = true;

                    WriteNode = (INode inode) =>
                    {
                        if (guidDic.ContainsKey(inode.Guid))
                        {
                            for (var i = 0; i < guidDic[inode.Guid].Count; i++)
                            {
                                if (guidDic[inode.Guid][i] == inode)
                                {
                                    // The -1 record tells LoadStrategy_Project_ES_4_1 to create
                                    // nothing for this entry.
                                    writer.Write<int>(-1);
                                    return;
                                }
                            }
                        }

                        if (!guidDic.ContainsKey(inode.Guid))
                        {
                            guidDic.Add(inode.Guid, new List<INode>());
                            guidDic[inode.Guid].Add(inode);
                        }
                        else
                        {
                            guidDic[inode.Guid].Add(inode);
                        }

                        if (inode is ResourceNode)
                        {
                            writer.Write<int>(GetNodeType(inode));

                            writer.Write<string>(inode.Guid.ToString());
                            writer.Write<string>(inode.Name);

                            var uri = (inode as ResourceNode).Uri;

                            var paramV = uri.Params();
                            if (paramV.ContainsKey("type"))
                            {
                                if (projectDir.IsBaseOf(uri))
                                {
                                    // Stores the path relative to the project folder, for the
                                    // loader to append to its own folder URI.
                                    var writeString = Uri.UnescapeDataString((inode as ResourceNode).Uri.AbsolutePath).Replace(Uri.UnescapeDataString(projectDir.AbsolutePath), "");
                                    isRelativePath = true;
                                    writer.Write<bool>(isRelativePath);
                                    writer.Write<string>(writeString);
                                }
                                else
                                {
                                    isRelativePath = false;
                                    writer.Write<bool>(isRelativePath);
                                    writer.Write<string>((inode as ResourceNode).Uri.ToString());
                                }
                            }
                            else
                            {
                                if (Uri.UnescapeDataString(uri.AbsoluteUri).Contains(Uri.UnescapeDataString(projectDir.AbsoluteUri)))
                                {
                                    var writeString = Uri.UnescapeDataString((inode as ResourceNode).Uri.AbsolutePath).Replace(Uri.UnescapeDataString(projectDir.AbsolutePath), "");
                                    isRelativePath = true;
                                    writer.Write<bool>(isRelativePath);
                                    writer.Write<string>(writeString);
                                }
                                else
                                {
                                    isRelativePath = false;
                                    writer.Write<bool>(isRelativePath);
                                    writer.Write<string>((inode as ResourceNode).Uri.ToString());
                                }
                            }
                        }
                        else if (inode is ContainerNode)
                        {
                            writer.Write<int>(0);

                            writer.Write<string>(inode.Guid.ToString());
                            writer.Write<string>(inode.Name);

                            if ((inode as ContainerNode).Nodes == null)
                            {
                                writer.Write<int>(0);
                            }
                            else
                            {
                                // Counts only non-null children, matching the records written
                                // below, with repeats included as -1.
                                writer.Write<int>((from INode x in (inode as ContainerNode).Nodes where x != null select x).ToList().Count);

                                (inode as ContainerNode).Nodes.ForEach((x) =>
                                {
                                    if (x != null)
                                        WriteNode(x);
                                });
                            }
                        }
                    };
                    // 写入文件头
                    WriteHeader(writer, "pro", 1);

                    // 写入编辑器版本
                    writer.Write<string>(resource.ProjectData.EditorVersion);

                    // The header and editor version come before the root, matching ReadHeader and
                    // the EditorVersion read in LoadStrategy_Project_ES_4_1.
                    WriteNode(resource.Resources);
                    #endregion

                    // 单位设置
                    var projectData = resource.ProjectData;
                    writer.Write<string>(projectData.UnitScale);

                    // 自定义数据处理
                    writer.Write<int>(projectData.CustomDataList.Count);
                    foreach (var customData in projectData.CustomDataList)
                    {
                        writer.Write<string>(customData.Name);
                        writer.Write<int>(customData.Fields.Count);
                        for (int i = 0; i < customData.Fields.Count; i++)
                        {
                            writer.Write<string>(customData.Fields[i].Type.ToString());
                            writer.Write<string>(customData.Fields[i].Name);
                            SaveUntypedValue(writer, customData.Fields[i].Type.ToString(), customData.Fields[i].Value);
                        }

                        // Guid.Empty is written when the entry has no template or it is not in the
                        // tree.
                        Guid templateResourceGuid = customData.Template != null && resource.Resources.FindResource(customData.Template, false) != null ? resource.Resources.FindResource(customData.Template, false).Guid : Guid.Empty;

                        writer.Write<byte>(templateResourceGuid.ToByteArray());
                    }

                    writer.Save(false);

                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
                throw;
            }
            // Info is set only after a successful write. typeName "PRO" and version 1 are the
            // values LoadStrategy_Project_ES_4_1.Match checks.
            resource.Info = new ResourceInfo()
            {
                state = ResourceState.Available,
                typeName = "PRO",
                version = 1,
                localUri = uri
            };

            // Raised after Info is updated, so handlers see the saved state.
            Saved();
        }

        /// <summary>
        /// 获取节点的类型
        /// </summary>
        /// <returns>The node type.</returns>
        /// <param name="node">Node.</param>
        private int GetNodeType(INode node)
        {
            // Same codes as the 4.0 writer; a change here needs the same change in both
            // GetNodeResource copies.
            if (node is ProjectResource)
            {
                return 1;
            }
            else if (node is MaterialResource)
            {
                return 2;
            }
            else if (node is SceneResource)
            {
                return 3;
            }
            else if (node is AnimationResource)
            {
                return 4;
            }
            else if (node is FileResource)
            {
                return 5;
            }
            else if (node is MeshResource)
            {
                return 6;
            }
            else if (node is TextureResource)
            {
                return 8;
            }
            else if (node is ProjectCustomDataTemplateResource)
            {
                return 9;
            }
            else if (node is SceneCustomDataTemplateResource)
            {
                return 10;
            }
            else if (node is AnimationCustomDataTemplateResource)
            {
                return 11;
            }
            else if (node is ObjectCustomDataTemplateResource)
            {
                return 12;
            }
            else if (node is TimelineCustomDataTemplateResource)
            {
                return 13;
            }
            else
            {
                return -2;
            }
        }
    }

}
