/*
 * Reads a project file in the ES2 format back into a ProjectResource. The data comes in this
 * order: the node tree of containers and resource references, then the unit scale string, then the
 * custom data entries with their templates. The 4.0 strategy opens a local file path. Its _www
 * subclass fetches bytes through WWWBytesReader and hands them to the same parser. The 4.1
 * strategy always fetches bytes and reads a header and an editor version before the tree. Each
 * strategy raises Loaded only after parsing returns. The numeric node codes must match GetNodeType
 * in the project save strategies.
 */
using System;
using BraraRo.IV.Common;
using BraraRo.IV.RuntimeData;
using UnityEngine;

namespace BraraRo.IV.ResourceTree.IO
{
	public class LoadStrategy_Project_ES_4_0 : LoadStrategy_ES<ProjectResource>
	{
		/// <summary>
		/// Accepts only project resources whose URI scheme is file, because this strategy opens the
		/// file directly by path.
		/// </summary>
		public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
		{
			return resource is ProjectResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.SafeUnescaped) == "file";
		};

		public LoadStrategy_Project_ES_4_0(System.Uri uri) : base(uri)
		{
		}

		public override void Load(ProjectResource resource, ContainerNode root)
		{
			try
			{
				// The URI path is unescaped before opening, so for example a %20 in the URI
				// becomes a real space in the file path given to ES2Reader.
				using (ES2Reader reader = ES2Reader.Create(System.Uri.UnescapeDataString(uri.AbsolutePath)))
				{
					Load(resource,reader);
				}
				// Loaded is raised only after the reader is disposed and parsing did not throw.
				Loaded();
			}
			catch (Exception ex)
			{
				// The exception is logged and then rethrown, so Loaded is never raised on failure
				// and the caller still sees the error.
				Debug.Log(ex);
				throw;
			}
		}

		/// <summary>
		/// Parses the stream in a fixed order: three header strings, the node tree, the unit scale,
		/// then the custom data. Each read must mirror SaveStrategy_Project_ES_4_0.Save step for
		/// step, or every later value is read from the wrong position.
		/// </summary>
		protected void Load(ProjectResource resource,ES2Reader reader)
		{
			#region 节点读取
			INode rootNode = null;


			string[] path;
            string currentProjectUri;

            path = Uri.UnescapeDataString(resource.Uri.AbsoluteUri).Split('/', '\\');
            currentProjectUri = "";

			for (int i = 0; i < path.Length - 1; i++)
			{
                currentProjectUri += path[i] + "/";
            }

            var projectDir = new Uri(currentProjectUri);

            Action<INode> ReadNode = null;
            // ReadNode is assigned after being declared null so the lambda can call itself for
            // nested containers. It consumes exactly one node record, plus the records of all
            // descendants of a container.
            ReadNode = (INode inode) =>
			{
                int type = reader.Read<int>();
                // -1 is what the save strategies write for a node instance they already wrote, so
                // this record produces no node.
                if (type == -1)
				{
						return;
				}
				if (type == 0)
				{
						ContainerNode container = new ContainerNode();
						// The root call passes null, so the fresh ContainerNode is dropped and the
						// project's existing Resources container receives the root GUID, name and
						// children.
						if (inode == null)
						{
								container = resource.Resources;
						}
						else
						{
								(inode as ContainerNode).Nodes.Add(container);
						}

						container.Guid = new System.Guid(reader.Read<string>());
						container.Name = reader.Read<string>();

						// The count includes any -1 records, because the writer counts every
						// non-null child, including repeats.
						int nodeCount = reader.Read<int>();
						for (int i = 0; i < nodeCount; i++)
						{
								ReadNode(container);
						}
				}
				else
				{
						// Any nonzero code is a resource record: GUID string, name, a
						// relative-path flag, then the path string.
						ResourceNode node = GetNodeResource(type);
						node.Guid = new System.Guid(reader.Read<string>());
						node.Name = reader.Read<string>();

                        bool isRelativePath = reader.Read<bool>();
                        if (isRelativePath)
                        {
                            node.Uri = new Uri(projectDir.ToString() + reader.Read<string>());
                        }
                        else
                        {
                            node.Uri = new Uri(reader.Read<string>());
                        }

                        (inode as ContainerNode).Nodes.Add(node);
                    }
                
			};

			// 文件头
			reader.Read<string>();
			reader.Read<string>();
			reader.Read<string>();

			// The three strings just read are the header SaveStrategy_Project_ES_4_0 writes
			// ("STUDIO", "Project", "4.0"); they are discarded without checking.
			ReadNode(rootNode);
			#endregion

			// 3d单位
			resource.ProjectData.UnitScale = reader.Read<string>();

			// 自定义
			int customDataCount = reader.Read<int>();
			// Each entry is a name, a field count, that many fields (type string, field name,
			// value), then the template GUID as a byte array.
			for (int i = 0; i < customDataCount; i++)
			{
				CustomData customdata = new CustomData();
				customdata.Name = reader.Read<string>();

				int customDataFieldCount = reader.Read<int>();
			 for (int c = 0; c < customDataFieldCount; c++)
				{
					string type = reader.Read<string>();
					string fieldName = reader.Read<string>();

					// The type string read above selects both how the value is decoded and, below,
					// which field class holds it. The node tree is already populated at this
					// point.
					var fieldValue = ReadUntypedValue(reader, type, resource.Resources);

					var field = CustomDataTypeHelper.GetCustomField(type);
					field.Name = fieldName;
					field.Value = fieldValue;

					customdata.Fields.Add(field);
				}
				// The 16 bytes written by Guid.ToByteArray on save; Guid.Empty is stored when the
				// entry had no template in the tree.
				Guid templateResourceGuid = new Guid(reader.ReadArray<Byte>());

			 // Templates are looked up only under the "studio" child of the project's resources.
			 CustomDataTemplateResource template = resource.Resources["studio"].FindNodeByID<CustomDataTemplateResource>(templateResourceGuid, true);

				// An uninitialized template is loaded first. The entry is added to CustomDataList
				// only when the wait reports success, so it may be added later than the entries
				// after it, or not at all.
				if (template != null && template.Initialized == false)
				{
					template.Load(resource.Resources);
					template.WaitResource((Common.Result res) =>
				{
					if (res.success)
					{
							customdata.Template = template.CustomDataTemplate;
							resource.ProjectData.CustomDataList.Add(customdata);
						}
				});
				}
				else
				{
					// An initialized template is attached right away. When no template is found,
					// the entry is still added, just without a template.
					if (template != null)
						customdata.Template = template.CustomDataTemplate;
					resource.ProjectData.CustomDataList.Add(customdata);
				}
			}
		}

		/// <summary>
		/// 根据类型创建节点
		/// </summary>
		/// <returns>The node resource.</returns>
		/// <param name="type">Type.</param>
		private ResourceNode GetNodeResource(int type)
		{
			// Maps stored node codes to new resource objects: the inverse of GetNodeType in the
			// save strategies. Any code not listed here gives null.
			if (type == 1)
			{
				return new ProjectResource();
			}
			else if (type == 2)
			{
				return new MaterialResource();
			}
			else if (type == 3)
			{
				return new SceneResource();
			}
			else if (type == 4)
			{
				return new AnimationResource();
			}
			else if (type == 5)
			{
				return new FileResource();
			}
			else if (type == 6)
			{
				return new MeshResource();
			}
			else if (type == 8)
			{
				return new TextureResource();
			}
			else if (type == 9)
			{
				return new ProjectCustomDataTemplateResource();
			}
			else if (type == 10)
			{
				return new SceneCustomDataTemplateResource();
			}
			else if (type == 11)
			{
				return new AnimationCustomDataTemplateResource();
			}
			else if (type == 12)
			{
				return new ObjectCustomDataTemplateResource();
			}
			else if (type == 13)
			{
				return new TimelineCustomDataTemplateResource();
			}
			else
			{
				return null;
			}
		}

	}

	/// <summary>
	/// Handles project URIs that cannot be opened as local paths by downloading the bytes first,
	/// then using the inherited parser.
	/// </summary>
	public class LoadStrategy_Project_ES_4_0_www : LoadStrategy_Project_ES_4_0
	{
		public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
		{
			// Accepts project resources whose scheme is http or jar.
			return resource is ProjectResource && (resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.SafeUnescaped) == "http" || resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.SafeUnescaped) == "jar");
		};

		public LoadStrategy_Project_ES_4_0_www(Uri uri) : base(uri)
		{}

		public override void Load(ProjectResource resource, ContainerNode root)
		{
			// Runs once the bytes arrive: parses them with default ES2Settings and raises Loaded
			// only after the reader is disposed.
			Action<byte[]> SendBack = (byte[] bytes) => {
				using (ES2Reader reader = ES2Reader.Create(bytes, new ES2Settings()))
				{
					Load(resource,reader);
				}
				Loaded();
			};

			WWWBytesReader.Instance.Load(uri,SendBack);
		}
	}

    /// <summary>
    /// Version 1 project loader. It differs from the 4.0 loader by fetching bytes for every URI and
    /// by reading a header and an editor version before the node tree.
    /// </summary>
    public class LoadStrategy_Project_ES_4_1 : LoadStrategy_ES<ProjectResource>
    {
        public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
        {
            // Selected by the resource's Info rather than its scheme: the file must exist and be
            // recorded as version 1 of type "PRO". These are the values
            // SaveStrategy_Project_ES_4_1 stores after saving.
            return resource is ProjectResource && resource.Info.state != ResourceState.Unexist && resource.Info.version == 1 && resource.Info.typeName == "PRO";
        };

        public LoadStrategy_Project_ES_4_1(System.Uri uri) : base(uri)
        {
        }

        public override void Load(ProjectResource resource, ContainerNode root)
        {
            // Parses from the downloaded bytes; Loaded is raised inside this callback after the
            // reader is disposed.
            Action<byte[]> SendBack = (byte[] bytes) =>
            {
                using (ES2Reader reader = ES2Reader.Create(bytes, new ES2Settings()))
                {
                    Load(resource, reader);
                }
                Loaded();
            };

            WWWBytesReader.Instance.Load(uri, SendBack);
        }

        /// <summary>
        /// The same tree and custom data layout as the 4.0 parser. Only the header differs, so a
        /// change to either record format must be made in both copies.
        /// </summary>
        protected void Load(ProjectResource resource, ES2Reader reader)
        {
            #region 节点读取
            INode rootNode = null;

            string[] path;
            string currentProjectUri;

            // The same folder derivation as in the 4.0 loader: drop the file name segment and keep
            // a trailing "/".
            path = Uri.UnescapeDataString(resource.Uri.AbsoluteUri).Split('/', '\\');
            currentProjectUri = "";

            for (int i = 0; i < path.Length - 1; i++)
            {
                currentProjectUri += path[i] + "/";
            }

            var projectDir = new Uri(currentProjectUri);

            Action<INode> ReadNode = null;
            ReadNode = (INode inode) =>
            {
                int type = reader.Read<int>();
                // A -1 marks a node instance the writer had already emitted, so it is skipped.
                if (type == -1)
                {
                    return;
                }
                if (type == 0)
                {
                    ContainerNode container = new ContainerNode();
                    if (inode == null)
                    {
                        container = resource.Resources;
                    }
                    else
                    {
                        (inode as ContainerNode).Nodes.Add(container);
                    }

                    container.Guid = new System.Guid(reader.Read<string>());
                    container.Name = reader.Read<string>();

                    int nodeCount = reader.Read<int>();
                    for (int i = 0; i < nodeCount; i++)
                    {
                        ReadNode(container);
                    }
                }
                else
                {
                    ResourceNode node = GetNodeResource(type);
                    node.Guid = new System.Guid(reader.Read<string>());
                    node.Name = reader.Read<string>();

                    bool isRelativePath = reader.Read<bool>();
                    if (isRelativePath)
                    {
                        node.Uri = new Uri(projectDir.ToString() + reader.Read<string>());
                    }
                    else
                    {
                        node.Uri = new Uri(reader.Read<string>());
                    }

                    (inode as ContainerNode).Nodes.Add(node);
                }

            };
            // ReadHeader consumes what WriteHeader(writer, "pro", 1) wrote. The editor version
            // string follows it directly, before the root container record.
            ReadHeader(reader);
            resource.ProjectData.EditorVersion = reader.Read<string>();

            ReadNode(rootNode);
            #endregion

            // 3d单位
            resource.ProjectData.UnitScale = reader.Read<string>();

            // 自定义
            int customDataCount = reader.Read<int>();
            for (int i = 0; i < customDataCount; i++)
            {
                CustomData customdata = new CustomData();
                customdata.Name = reader.Read<string>();

                int customDataFieldCount = reader.Read<int>();
                for (int c = 0; c < customDataFieldCount; c++)
                {
                    string type = reader.Read<string>();
                    string fieldName = reader.Read<string>();

                    var fieldValue = ReadUntypedValue(reader, type, resource.Resources);

                    var field = CustomDataTypeHelper.GetCustomField(type);
                    field.Name = fieldName;
                    field.Value = fieldValue;

                    customdata.Fields.Add(field);
                }
                // Guid.Empty is stored when the entry had no template in the tree at save time.
                Guid templateResourceGuid = new Guid(reader.ReadArray<Byte>());

                CustomDataTemplateResource template = resource.Resources["studio"].FindNodeByID<CustomDataTemplateResource>(templateResourceGuid, true);

                // Entries whose template must load first are added only on success, so list order
                // may differ from file order.
                if (template != null && template.Initialized == false)
                {
                    template.Load(resource.Resources);
                    template.WaitResource((Common.Result res) =>
                    {
                        if (res.success)
                        {
                            customdata.Template = template.CustomDataTemplate;
                            resource.ProjectData.CustomDataList.Add(customdata);
                        }
                    });
                }
                else
                {
                    if (template != null)
                        customdata.Template = template.CustomDataTemplate;
                    resource.ProjectData.CustomDataList.Add(customdata);
                }
            }
        }

        /// <summary>
        /// 根据类型创建节点
        /// </summary>
        /// <returns>The node resource.</returns>
        /// <param name="type">Type.</param>
        private ResourceNode GetNodeResource(int type)
        {
            // Must stay in step with GetNodeType in SaveStrategy_Project_ES_4_1; unknown codes
            // give null.
            if (type == 1)
            {
                return new ProjectResource();
            }
            else if (type == 2)
            {
                return new MaterialResource();
            }
            else if (type == 3)
            {
                return new SceneResource();
            }
            else if (type == 4)
            {
                return new AnimationResource();
            }
            else if (type == 5)
            {
                return new FileResource();
            }
            else if (type == 6)
            {
                return new MeshResource();
            }
            else if (type == 8)
            {
                return new TextureResource();
            }
            else if (type == 9)
            {
                return new ProjectCustomDataTemplateResource();
            }
            else if (type == 10)
            {
                return new SceneCustomDataTemplateResource();
            }
            else if (type == 11)
            {
                return new AnimationCustomDataTemplateResource();
            }
            else if (type == 12)
            {
                return new ObjectCustomDataTemplateResource();
            }
            else if (type == 13)
            {
                return new TimelineCustomDataTemplateResource();
            }
            else
            {
                return null;
            }
        }
    }
}
