/*
 * Builds a Unity object hierarchy from a downloaded scene file and attaches it to a SceneResource,
 * tracking when every dependent asset has finished loading. The public Load fetches the bytes and
 * hands them to the protected Load, which reads one flat stream in a fixed order: transforms, then
 * one pass per component kind over all objects, then scene custom data, timelines and bundle
 * animations. Meshes, materials, custom-data templates and animation clips that are not yet
 * initialized are loaded asynchronously; each such load raises Counter and its callback lowers it.
 * Loaded runs once parsing has set Finish and Counter is back to zero, whichever of the two
 * happens last.
 */
using Newtonsoft.Json;
using BraraRo.IV.Common;
using BraraRo.IV.RuntimeData;
using SimpleSQL;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace BraraRo.IV.ResourceTree.IO
{
    public class LoadStrategy_Scene_ES_4_1 : LoadStrategy_ES<SceneResource>
    {		
        /// <summary>
        /// Number of asynchronous resource loads started during parsing whose callbacks have not
        /// yet run.
        /// </summary>
        protected int counter;

        /// <summary>
        /// Becomes true only after the whole stream has been parsed; until then a zero counter must
        /// not trigger Loaded, because more loads may still be started.
        /// </summary>
        protected bool finish;

        /// <summary>
        /// Picks this strategy for scene resources that exist, have version 1 and type name "SCE";
        /// all four conditions must hold.
        /// </summary>
        public static Predicate<IResourceNode> Match = delegate (IResourceNode resource)
        {
            return resource is SceneResource && resource.Info.state != ResourceState.Unexist && resource.Info.version == 1 && resource.Info.typeName == "SCE";
        };
		
        /// <summary>
        /// The uri is kept by the base class and used by Load to fetch the file bytes.
        /// </summary>
        public LoadStrategy_Scene_ES_4_1(Uri uri) : base(uri)
        {
        }
		
        /// <summary>
        /// Setting the counter to zero after parsing has finished fires Loaded, so the last asset
        /// callback to complete ends the load.
        /// </summary>
        protected int Counter
        {
            get
            {
                return counter;
            }
            set
            {
                counter = value;
                if (finish && counter == 0)
                {
                    Loaded();
                }
            }
        }
		
        /// <summary>
        /// Setting this true when no loads are pending fires Loaded at once; otherwise the final
        /// Counter decrement does it.
        /// </summary>
        public bool Finish
        {
            get
            {
                return finish;
            }
            protected set
            {
                finish = value;
                if (finish && counter == 0)
                {
                    Loaded();
                }
            }
        }
		
        /// <summary>
        /// Parsing happens inside the download callback, so nothing is built until WWWBytesReader
        /// delivers the bytes.
        /// </summary>
        public override void Load(SceneResource resource, ContainerNode root)
        {
            Action<byte[]> loaded = delegate (byte[] bytes)
            {
                // The reader is disposed when parsing returns; the asynchronous callbacks started
                // during parsing only touch captured components and data objects, never the
                // reader.
                using (var reader = ES2Reader.Create(bytes, new ES2Settings()))
                {                    
                    Load(root, reader, resource);
                }
            };
            WWWBytesReader.Instance.Load(uri, loaded);
		}
        
        /// <summary>
        /// Every read below consumes the stream in a fixed sequence, so the order of calls here
        /// must match the layout of the file exactly; reading a section out of turn shifts every
        /// later value.
        /// </summary>
        protected void Load(ContainerNode root, ES2Reader reader, SceneResource resource)
        {
            // dictionary_ParentGuid records each child's parent Guid until all objects exist;
            // dictionary_Guid maps each object's Guid to its GameObject and is also the lookup
            // used for bones, timeline records and animation targets.
            Dictionary<GameObject, Guid> dictionary_ParentGuid = new Dictionary<GameObject, Guid>();
            Dictionary<Guid, GameObject> dictionary_Guid = new Dictionary<Guid, GameObject>();
            
            // The first transform record is applied to this object, whose SceneData component
            // becomes the resource's SceneData.
            GameObject rootObj = new GameObject();
            resource.SceneData = rootObj.AddComponent<SceneData>();
            
            // ReadHeader comes from the base class and must consume the header before the object
            // count is read.
            ReadHeader(reader);
            // Total number of transform records, including the one for rootObj.
            int num = reader.Read<int>();

            // One record is always read for rootObj, then num - 1 more; with num = 3 that is
            // rootObj plus two new objects, and with num 0 or 1 only rootObj is read.
            LoadModelTranform(rootObj, reader, dictionary_ParentGuid, dictionary_Guid);
			for (int i = 0; i < num - 1; i++)
			{
				LoadModelTranform(new GameObject(), reader, dictionary_ParentGuid, dictionary_Guid);
			}
			
			// Parenting waits until every object exists, since a child may appear in the stream
			// before its parent; a parent Guid not found in dictionary_Guid leaves the child at
			// the top level.
			if (dictionary_ParentGuid != null && dictionary_ParentGuid.Count >= 0 && dictionary_Guid != null && dictionary_Guid.Count >= 0)
			{
                foreach (var pair in dictionary_ParentGuid)
                {
                    if (dictionary_Guid.ContainsKey(pair.Value))
                    {
                        // Passing false keeps the transform values that were read while the object
                        // had no parent as its local values under the new parent.
                        pair.Key.transform.SetParent(dictionary_Guid[pair.Value].transform,false);
                    }
                }
			}
			
			// Each following pass reads one record per object, in the order dictionary_Guid
			// enumerates its values, so the file must list per-object records in that same order;
			// an object whose Guid was a duplicate is absent here and gets no records read.
			foreach (GameObject gameObject in dictionary_Guid.Values)
            {
                // The ObjectData added by this pass is required by LoadCustomData, which calls
                // GetComponent<ObjectData>() on the same objects.
                LoadGUID(gameObject.gameObject, reader);
            }
            foreach (GameObject gameObject in dictionary_Guid.Values)
            {
                LoadMeshFilter(gameObject.gameObject, reader, root);
            }
            foreach (GameObject gameObject in dictionary_Guid.Values)
            {
                LoadMeshRender(gameObject.gameObject, reader, root);
            }
            // Skinned renderers come after all transforms exist so bone Guids can be resolved
            // through dictionary_Guid.
            foreach (GameObject gameObject in dictionary_Guid.Values)
            {
                LoadSkinnedMeshRenderer(gameObject.gameObject, reader, root, dictionary_Guid);
            }
            foreach (GameObject gameObject in dictionary_Guid.Values)
            {
                // Colliders are read in three separate passes, sphere, box and capsule, each
                // covering every object before the next starts.
                LoadCollider<SphereCollider>(gameObject.gameObject, reader);
            }
            foreach (GameObject gameObject in dictionary_Guid.Values)
            {
                LoadCollider<BoxCollider>(gameObject.gameObject, reader);
            }
            foreach (GameObject gameObject in dictionary_Guid.Values)
            {
                LoadCollider<CapsuleCollider>(gameObject.gameObject, reader);
            }
            foreach (GameObject gameObject in dictionary_Guid.Values)
            {
                LoadLight(gameObject.gameObject, reader);
            }
            foreach (GameObject gameObject in dictionary_Guid.Values)
            {
                LoadCustomData(gameObject.gameObject, reader, root, resource.SceneData.Root);
			}
			// Scene-level custom data follows all per-object custom data in the stream.
			LoadSceneCustomData(resource, reader, root);
			LoadTimelines(resource, reader, dictionary_Guid, root, rootObj, resource.SceneData.Root);
			foreach (GameObject gameObject in dictionary_Guid.Values)
            {
                // Bundle animations are the last section; they are read after the timelines even
                // when the timeline version is not understood.
                LoadBundleAnimation(gameObject.gameObject, reader, root);
            }
            if (dictionary_ParentGuid != null && dictionary_ParentGuid.Count >= 0)
            {
                // Only the local lookup tables are cleared; the objects and their parenting stay
                // in place.
                dictionary_ParentGuid.Clear();
            }
            if (dictionary_Guid != null && dictionary_Guid.Count >= 0)
            {
                dictionary_Guid.Clear();
            }
            // Marks parsing done; if no asset loads are pending this fires Loaded immediately.
            Finish = true;
        }
        
        /// <summary>
        /// Record layout: Guid, transform values written into the object's Transform, name, a
        /// has-parent flag, and a parent Guid only when that flag is true.
        /// </summary>
        private void LoadModelTranform(GameObject @object, ES2Reader reader, Dictionary<GameObject, Guid> dictionary_ParentGuid, Dictionary<Guid, GameObject> dictionary_Guid)
        {
            Guid guid = reader.Read<Guid>();
            reader.Read<Transform>(@object.transform);
		    @object.name = reader.Read<string>();
			bool hasParent = reader.Read<bool>();
			// A repeated Guid keeps the first object in the lookup; the later object is still
			// created and its record is consumed, but it is not visited by the per-object passes.
			if (dictionary_Guid!= null && !dictionary_Guid.ContainsKey(guid))
			{
				dictionary_Guid.Add(guid, @object);
			}
			if (hasParent)
			{
				// The parent Guid is stored now and resolved in Load after all objects are
				// created.
				Guid parentGuid = reader.Read<Guid>();
				if (dictionary_ParentGuid != null && !dictionary_ParentGuid.ContainsKey(@object))
				{
					dictionary_ParentGuid.Add(@object, parentGuid);
				}
			}
        }
        
        /// <summary>
        /// Reads the object's Guid again and stores it on a new ObjectData component.
        /// </summary>
        private void LoadGUID(GameObject @object, ES2Reader reader)
        {
            Guid guid = reader.Read<Guid>();
            @object.AddComponent<ObjectData>().Guid = guid;
		}
        
        /// <summary>
        /// Reads a presence flag, then a has-mesh flag and mesh Guid; a MeshFilter is added
        /// whenever the first flag is true, even if no mesh is assigned.
        /// </summary>
        private void LoadMeshFilter(GameObject @object, ES2Reader reader, ContainerNode root)
        {
            bool flag = reader.Read<bool>();
			if (flag)
			{
				MeshFilter meshFilter = @object.AddComponent<MeshFilter>();
				bool flag2 = reader.Read<bool>();
				if (flag2)
				{
					Guid guid = reader.Read<Guid>();
					// The boolean argument is passed to FindNodeByID under the "studio" node for
					// every lookup in this class.
					MeshResource meshResource = root["studio"].FindNodeByID<MeshResource>(guid, true);
					if (meshResource == null)
					{
						// A missing mesh leaves the filter empty; nothing further is read for this
						// record, which matches the layout since the Guid was the last field.
						return;
					}
					if (!meshResource.Initialized)
					{
						// The counter is raised before the callback is registered so the decrement
						// inside it always has a pending load to balance.
						meshResource.Load(root);
						this.Counter++;
						meshResource.WaitResource(delegate(Result res)
						{
							if (res.success)
							{
								meshFilter.sharedMesh = meshResource.Mesh;
							}
							this.Counter--;
						});
						return;
					}
					meshFilter.sharedMesh = meshResource.Mesh;
                }
			}
        }
        
        /// <summary>
        /// Layout: presence flag, has-materials flag, then an array of material Guids giving one
        /// slot per Guid.
        /// </summary>
        private void LoadMeshRender(GameObject @object, ES2Reader reader, ContainerNode root)
        {
            bool flag = reader.Read<bool>();
			if (flag)
			{
				MeshRenderer meshRenderer = @object.AddComponent<MeshRenderer>();
				bool flag2 = reader.Read<bool>();
				if (flag2)
				{
					Guid[] array = reader.ReadArray<Guid>();
					Material[] materials = new Material[array.Length];
					// Assigning an array of nulls first gives the renderer the right slot count
					// even if some materials are missing or still loading.
					meshRenderer.sharedMaterials = materials;
					for (int i = 0; i < array.Length; i++)
					{
						// A Guid that matches no material leaves its slot null.
						MaterialResource materialResource = root["studio"].FindNodeByID<MaterialResource>(array[i], true);
						if (materialResource != null)
						{
							if(materialResource.Initialized)
							{
								materials[i] = materialResource.Material;
								meshRenderer.sharedMaterials = materials;
							}
							else
							{
								// The loop variable is copied so each callback writes its own
								// slot; a lambda capturing i directly would see the value it has
								// after the loop ends.
								int index = i;
								materialResource.Load(root);
								this.Counter++;
								materialResource.WaitResource(delegate(Result res)
								{
									if (res.success)
									{
										materials[index] = materialResource.Material;
										// The array is reassigned after each fill so the renderer
										// receives the updated slot rather than relying on a
										// shared reference.
										meshRenderer.sharedMaterials = materials;
									}
									this.Counter--;
								});
							}
						}
					}
				}
			}
        }
        
        /// <summary>
        /// Layout: presence flag, bone Guid array, quality as int, motion-vector flag, offscreen
        /// flag, optional mesh Guid, optional material Guid array.
        /// </summary>
        private void LoadSkinnedMeshRenderer(GameObject @object, ES2Reader reader, ContainerNode root, Dictionary<Guid, GameObject> dictionary_Guid)
        {
            bool flag = reader.Read<bool>();
			if (flag)
			{
				SkinnedMeshRenderer skinnedMeshRenderer = @object.AddComponent<SkinnedMeshRenderer>();
				// Unknown bone Guids become null entries instead of being dropped, so bone
				// positions stay aligned with the mesh's bone indices; for Guids [A, X, B] with X
				// unknown the result is [A, null, B].
				skinnedMeshRenderer.bones = (from o in reader.ReadArray<Guid>()
				select dictionary_Guid.ContainsKey(o) ? dictionary_Guid[o].transform : null).ToArray<Transform>();
				skinnedMeshRenderer.quality = (SkinQuality)reader.Read<int>();
				skinnedMeshRenderer.skinnedMotionVectors = reader.Read<bool>();
				skinnedMeshRenderer.updateWhenOffscreen = reader.Read<bool>();
				// The mesh is loaded the same way as in LoadMeshFilter, but a missing mesh does
				// not return early because the material section still has to be read.
				bool flag2 = reader.Read<bool>();
				if (flag2)
				{
					Guid guid = reader.Read<Guid>();
					MeshResource meshResource = root["studio"].FindNodeByID<MeshResource>(guid, true);
					if (meshResource != null)
					{
						if (!meshResource.Initialized)
						{
							meshResource.Load(root);
							this.Counter++;
							meshResource.WaitResource(delegate(Result res)
							{
								if (res.success)
								{
									skinnedMeshRenderer.sharedMesh = meshResource.Mesh;
								}
								this.Counter--;
							});
						}
						else
						{
							skinnedMeshRenderer.sharedMesh = meshResource.Mesh;
						}
					}
				}
				// Materials fill slots exactly as in LoadMeshRender, including the copied index
				// for deferred slots.
				bool flag3 = reader.Read<bool>();
				if (flag3)
				{
					Guid[] array = reader.ReadArray<Guid>();
					Material[] materials = new Material[array.Length];
					skinnedMeshRenderer.sharedMaterials = materials;
					for (int i = 0; i < array.Length; i++)
					{
						MaterialResource materialResource = root["studio"].FindNodeByID<MaterialResource>(array[i], true);
						if (materialResource != null)
						{
							if(materialResource.Initialized)
							{
								materials[i] = materialResource.Material;
								skinnedMeshRenderer.sharedMaterials = materials;
							}
							else
							{
								int index = i;
								materialResource.Load(root);
								this.Counter++;
								materialResource.WaitResource(delegate(Result res)
								{
									if (res.success)
									{
										materials[index] = materialResource.Material;
										skinnedMeshRenderer.sharedMaterials = materials;
									}
									this.Counter--;
								});
							}
						}
					}
				}
			}
        }
        
        /// <summary>
        /// Layout: presence flag, component count, then that many serialized components of type T;
        /// the components are added first so ReadArray can fill the existing instances in place.
        /// </summary>
        private void LoadCollider<T>(GameObject @object, ES2Reader reader) where T : Collider
        {
            bool flag = reader.Read<bool>();
			if (flag)
			{
				int num = reader.Read<int>();
				T[] array = new T[num];
				for (int i = 0; i < num; i++)
				{
					array[i] = @object.AddComponent<T>();
				}
				// With a count of 2, two T components are added and both receive values from the
				// same ReadArray call.
				reader.ReadArray<T>(array);
			}
        }
        
        /// <summary>
        /// Layout: presence flag followed by the serialized light values, written into a newly
        /// added Light.
        /// </summary>
        private void LoadLight(GameObject @object, ES2Reader reader)
        {
            bool flag = reader.Read<bool>();
			if (flag)
			{
				Light light = @object.AddComponent<Light>();
				reader.Read<Light>(light);
			}
        }
        
        /// <summary>
        /// Layout per entry: name, field count, then per field a type name, field name and value,
        /// and finally the template Guid as a byte array.
        /// </summary>
        private void LoadCustomData(GameObject @object, ES2Reader reader, ContainerNode root, UnityEngine.GameObject gameObject)
        {
            int num = reader.Read<int>();
            for (int i = 0; i < num; i++)
			{
				BraraRo.IV.RuntimeData.CustomData customdata = new BraraRo.IV.RuntimeData.CustomData();
				customdata.Name = reader.Read<string>();
				int num2 = reader.Read<int>();
				for (int j = 0; j < num2; j++)
				{
					string text = reader.Read<string>();
					string name = reader.Read<string>();
					// The value encoding depends on the type name, so ReadUntypedValue must run
					// before GetCustomField and before the next field's strings are read.
					object value = ReadUntypedValue(reader, text, root, gameObject);
					ICustomField item = Common.CustomDataTypeHelper.GetCustomField(text);
					item.Name = name;
					item.Value = value;
					customdata.Fields.Add(item);
				}
                // new Guid(byte[]) requires exactly 16 bytes and throws otherwise.
                Guid id = new Guid(reader.ReadArray<byte>());
                BraraRo.IV.ResourceTree.CustomDataTemplateResource resource = root["studio"].FindNodeByID<BraraRo.IV.ResourceTree.CustomDataTemplateResource>(id, true);
                if (resource != null)                
                {
                    // When the template has to be loaded, the entry is added only after a
                    // successful load; a failed load drops it from the object.
                    if (!resource.Initialized)
                    {
                        resource.Load(root);
                        this.Counter++;
                        resource
                            .WaitResource(delegate (Result res)
                            {
                                if (res.success)
                                {
                                    customdata.Template = resource.CustomDataTemplate;
                                    @object.GetComponent<ObjectData>().CustomDataList.Add(customdata);
                                }
                                Counter--;
                            }
                        );
                    }
                    else
                    {
                        customdata.Template = resource.CustomDataTemplate;
                        @object.GetComponent<ObjectData>().CustomDataList.Add(customdata);
                    }
                }
                else
                {
                    // Without a matching template the entry is still kept, just with no template
                    // set.
                    @object.GetComponent<ObjectData>().CustomDataList.Add(customdata);
                }
			}
        }
        
		/// <summary>
		/// Same entry layout as per-object custom data, but the entries are attached to the scene's
		/// SceneData.
		/// </summary>
		private void LoadSceneCustomData(SceneResource resource, ES2Reader reader, ContainerNode root)
		{
            int num = reader.Read<int>();
            // Cleared before reading so only the entries from this file remain, apart from
            // deferred ones that are appended when their templates arrive.
            resource.SceneData.CustomDataList.Clear();
            for (int i = 0; i < num; i++)
			{
				BraraRo.IV.RuntimeData.CustomData customdata = new BraraRo.IV.RuntimeData.CustomData();
				customdata.Name = reader.Read<string>();
				int num2 = reader.Read<int>();
				for (int j = 0; j < num2; j++)
				{
					string text = reader.Read<string>();
					string name = reader.Read<string>();
					// No GameObject context is passed for scene-level values.
					object value = ReadUntypedValue(reader, text, root, null);
					ICustomField item = Common.CustomDataTypeHelper.GetCustomField(text);
					item.Name = name;
					item.Value = value;
					customdata.Fields.Add(item);
				}
                Guid id = new Guid(reader.ReadArray<byte>());
                BraraRo.IV.ResourceTree.CustomDataTemplateResource resource2 = root["studio"].FindNodeByID<BraraRo.IV.ResourceTree.CustomDataTemplateResource>(id, true);
                if (resource2 != null)                
                {
                    if (!resource2.Initialized)
                    {
                        resource2.Load(root);
                        this.Counter++;
                        resource2
                            .WaitResource(delegate (Result res)
                            {
                                if (res.success)
                                {
                                    customdata.Template = resource2.CustomDataTemplate;
                                    resource.SceneData.CustomDataList.Add(customdata);
                                }
                                Counter--;
                            }
                        );
                    }
                    else
                    {
                        customdata.Template = resource2.CustomDataTemplate;
                        resource.SceneData.CustomDataList.Add(customdata);
                    }
                }
                else
                {
                    resource.SceneData.CustomDataList.Add(customdata);
                }
			}
		}
        
		/// <summary>
		/// Only version "1.0" is parsed; for any other string no timeline data is read and the next
		/// reads start right after the version string.
		/// </summary>
		private void LoadTimelines(SceneResource resource, ES2Reader reader, Dictionary<Guid, GameObject> objDic, ContainerNode root, UnityEngine.GameObject @object, UnityEngine.GameObject rootObject)
		{
			string timelinesVersion = reader.Read<string>();
			if (timelinesVersion == "1.0")
			{
				LoadTimelines_1_0(resource, reader, objDic, root, @object, rootObject);
			}
		}
		
        /// <summary>
        /// Per timeline: name, image Guid as a string, transform records, animation groups, then
        /// custom data; all timelines are collected before the scene's list is replaced.
        /// </summary>
        private void LoadTimelines_1_0(SceneResource resource, ES2Reader reader, Dictionary<Guid, GameObject> objDic, ContainerNode root, UnityEngine.GameObject @object, UnityEngine.GameObject rootObject)
        {
            int num = reader.Read<int>();
            List<AnimationStepData> list = new List<AnimationStepData>();
            for (int i = 0; i < num; i++)
            {
                AnimationStepData timelineDescription = new AnimationStepData(@object);
                timelineDescription.Name = reader.Read<string>();
                // The Guid is parsed from text, so a string that is not a valid Guid format throws
                // here.
                timelineDescription.ImageReferenced = new Guid(reader.Read<string>());
                int num2 = reader.Read<int>();
                Dictionary<Guid, AnimationStepData.RecordTransform> dictionary = new Dictionary<Guid, AnimationStepData.RecordTransform>();
                for (int j = 0; j < num2; j++)
                {
                    Guid guid = reader.Read<Guid>();
                    // Values for objects not in the scene are still read and discarded so the
                    // following records stay aligned.
                    if (!objDic.ContainsKey(guid))
                    {
                        reader.Read<Vector3>();
                        reader.Read<Quaternion>();
                        reader.Read<Vector3>();
                        reader.Read<bool>();
                        continue;
                    }
                    AnimationStepData.RecordTransform recordTransform = new AnimationStepData.RecordTransform(objDic[guid].transform, false);
                    recordTransform.localPosition = reader.Read<Vector3>();
                    recordTransform.localRotation = reader.Read<Quaternion>();
                    recordTransform.localScale = reader.Read<Vector3>();
                    recordTransform.active = reader.Read<bool>();
                    // A Guid repeated within one timeline would make Dictionary.Add throw.
                    dictionary.Add(guid, recordTransform);
                }
                timelineDescription.RecordDic = dictionary;

                //group
                int num3 = reader.Read<int>();
                // Each group has a name and a count of animation items read by
                // LoadAnimationItem_1_0.
                for (int j = 0; j < num3; j++)
                {
                    AnimationGroupData group = new AnimationGroupData();
                    group.Name = reader.Read<string>();
                    int num4 = reader.Read<int>();
                    for (int k = 0; k < num4; k++)
                    {
                        group.Animations.Add(LoadAnimationItem_1_0(reader, objDic, root, rootObject));
                    }
                    timelineDescription.Groups.Add(group);
                }

                //custom data
                int num5 = reader.Read<int>();
                // Timeline custom data uses the same layout and template handling as the other
                // custom-data sections, adding the entry to CustomDatas.
                for (int j = 0; j < num5; j++)
                {
                    BraraRo.IV.RuntimeData.CustomData customdata = new BraraRo.IV.RuntimeData.CustomData();
                    customdata.Name = reader.Read<string>();
                    int num6 = reader.Read<int>();
                    for (int k = 0; k < num6; k++)
                    {
                        string text = reader.Read<string>();
                        string name = reader.Read<string>();
                        object value = ReadUntypedValue(reader, text, root, rootObject);
                        ICustomField item = Common.CustomDataTypeHelper.GetCustomField(text);
                        item.Name = name;
                        item.Value = value;
                        customdata.Fields.Add(item);
                    }
                    Guid id = new Guid(reader.ReadArray<byte>());
                    BraraRo.IV.ResourceTree.CustomDataTemplateResource resource2 = root["studio"].FindNodeByID<BraraRo.IV.ResourceTree.CustomDataTemplateResource>(id, true);
                    if (resource2 != null)
                    {
                        if (!resource2.Initialized)
                        {
                            resource2.Load(root);
                            this.Counter++;
                            resource2
                                .WaitResource(delegate (Result res)
                                {
                                    if (res.success)
                                    {
                                        customdata.Template = resource2.CustomDataTemplate;
                                        timelineDescription.CustomDatas.Add(customdata);
                                    }
                                    Counter--;
                                }
                            );
                        }
                        else
                        {
                            customdata.Template = resource2.CustomDataTemplate;
                            timelineDescription.CustomDatas.Add(customdata);
                        }
                    }
                    else
                    {
                        timelineDescription.CustomDatas.Add(customdata);
                    }
                }
                list.Add(timelineDescription);
            }
            // The previous timelines are replaced only after every timeline has been read.
            resource.SceneData.TimelineData.SceneTimelineData.Clear();
            resource.SceneData.TimelineData.SceneTimelineData.AddRange(list);
        }
        
        /// <summary>
        /// Reads an item type as int and dispatches on it; each branch reads its own layout, and an
        /// object Guid that is not found leaves Target null while its remaining fields are still
        /// read.
        /// </summary>
        private AnimationItemData LoadAnimationItem_1_0(ES2Reader reader, Dictionary<Guid, GameObject> objDic, ContainerNode root, UnityEngine.GameObject rootObject)
		{
			int num = reader.Read<int>();
			if (num != (int)AnimationItemType.Transform)
			{
				if (num != (int)AnimationItemType.Active)
				{
					if (num != (int)AnimationItemType.Model)
					{
                        // An unknown type reads nothing more and returns null, which the caller
                        // adds to the group as is.
                        if (num != (int)AnimationItemType.Custom)
                            return null;

                        CustomAnimationItemData customAnimationItem = new CustomAnimationItemData();
                        BraraRo.IV.RuntimeData.CustomData customdata = new BraraRo.IV.RuntimeData.CustomData();
                        customdata.Name = reader.Read<string>();
                        int num2 = reader.Read<int>();
                        for (int j = 0; j < num2; j++)
                        {
                            string text = reader.Read<string>();
                            string name = reader.Read<string>();
                            object value = ReadUntypedValue(reader, text, root, rootObject);
                            ICustomField item = Common.CustomDataTypeHelper.GetCustomField(text);
                            item.Name = name;
                            item.Value = value;
                            customdata.Fields.Add(item);
                        }
                        // The custom data is attached before the template is known, so the item
                        // carries its fields even if the template load later fails.
                        customAnimationItem.AnimationCustomData = customdata;
                        Guid id = new Guid(reader.ReadArray<byte>());
                        BraraRo.IV.ResourceTree.CustomDataTemplateResource resource = root["studio"].FindNodeByID<BraraRo.IV.ResourceTree.CustomDataTemplateResource>(id, true);
                        if (resource == null)
                        {
                            // A missing template still returns the item, only without a template.
                            return customAnimationItem;
                        }
                        if (!resource.Initialized)
                        {
                            resource.Load(root);
                            this.Counter++;
                            resource
                                .WaitResource(delegate (Result res)
                                {
                                    if (res.success)
                                    {
                                        customdata.Template = resource.CustomDataTemplate;
                                        customAnimationItem.AnimationCustomData = customdata;
                                    }
                                    this.Counter--;
                                }
                            );
                        }
                        else
                        {
                            customdata.Template = resource.CustomDataTemplate;
                            customAnimationItem.AnimationCustomData = customdata;
                        }
                        // Returned at once; a deferred template is filled in on the same
                        // customdata object when its load completes.
                        return customAnimationItem;
                    }
                    else
                    {
                        // Model layout: target Guid, name, then total time, delay, start time,
                        // speed and duration as floats in that order.
                        ModelAnimationItemData modelAnimationItem = new ModelAnimationItemData();
                        Guid guid4 = reader.Read<Guid>();
                        if (objDic.ContainsKey(guid4))
                        {
                            modelAnimationItem.Target = objDic[guid4].transform;
                        }
                        modelAnimationItem.Name = reader.Read<string>();
                        modelAnimationItem.TotalTime = reader.Read<float>();
                        modelAnimationItem.DelayTime = reader.Read<float>();
                        modelAnimationItem.StartTime = reader.Read<float>();
                        modelAnimationItem.Speed = reader.Read<float>();
                        modelAnimationItem.DurationTime = reader.Read<float>();
                        return modelAnimationItem;
                    }
				}
				else
				{
					// Active layout puts the active flag before the name, unlike the tween and
					// model layouts.
					ActiveAnimationItemData activeAnimationItem = new ActiveAnimationItemData();
					Guid guid3 = reader.Read<Guid>();
					if (objDic.ContainsKey(guid3))
					{
						activeAnimationItem.Target = objDic[guid3].transform;
					}
					activeAnimationItem.Active = reader.Read<bool>();
					activeAnimationItem.Name = reader.Read<string>();
					return activeAnimationItem;
				}
			}
			else
			{
				// Tween layout: target Guid, name, three channel flags, coordinate type as int,
				// duration, target position, rotation and scale, then easing as int.
				TweenAnimationItemData tweenAnimationItem = new TweenAnimationItemData();
				Guid guid = reader.Read<Guid>();
				if (objDic.ContainsKey(guid))
				{
					tweenAnimationItem.Target = objDic[guid].transform;
				}
				tweenAnimationItem.Name = reader.Read<string>();
				tweenAnimationItem.PositionActive = reader.Read<bool>();
				tweenAnimationItem.RotationActive = reader.Read<bool>();
				tweenAnimationItem.ScaleActive = reader.Read<bool>();
				tweenAnimationItem.TransformType = (TweenAnimationItemData.CoordinateSystemType)reader.Read<int>();
				tweenAnimationItem.Duration = reader.Read<float>();
				tweenAnimationItem.TargetPosition = reader.Read<Vector3>();
				tweenAnimationItem.TargetRotation = reader.Read<Vector3>();
				tweenAnimationItem.TargetScale = reader.Read<Vector3>();
				tweenAnimationItem.TransformationType = (TweenAnimationItemData.Ease)reader.Read<int>();
                return tweenAnimationItem;
			}
		}
        
        /// <summary>
        /// Layout: presence flag, has-clip flag, then a clip Guid; the Animation component is added
        /// only when the presence flag is true and is set not to play automatically.
        /// </summary>
        private void LoadBundleAnimation(GameObject @object, ES2Reader reader, ContainerNode root)
        {
            bool flag = reader.Read<bool>();
            Animation animation = new Animation();
            if(flag)
            {
                animation = @object.AddComponent<Animation>();
                animation.playAutomatically = false;
            }else{
                return ;
            }
            if (reader.Read<bool>())
            {
                Guid guid = reader.Read<Guid>();
                AnimationResource resource = root["studio"].FindNodeByID<AnimationResource>(guid, true);
                if (resource == null)
                {
                    // A missing clip leaves the added Animation component with no clip.
                    return;
                }
                if (resource.Initialized)
                {
                    animation.clip = resource.Clip;
                    // The clip is set as the default and also registered under the name "Default",
                    // then Play is immediately followed by Stop.
                    animation.AddClip(resource.Clip, "Default");
                    animation.Play();
                    animation.Stop();
                }
                else
                {
                    // The clip is attached only after a successful load; on failure the Animation
                    // component added above is destroyed.
                    resource.Load(root, false);
                    this.Counter++;
                    resource.WaitResource(delegate (Result res)
                    {
                        if (res.success)
                        {
                            animation.clip = resource.Clip;
                            animation.AddClip(resource.Clip, "Default");
                            animation.Play();
                            animation.Stop();
                        }else{
                            GameObject.DestroyImmediate(animation);
					    }
                        this.Counter--;
                    });
                }
            }
        }
    }
}
