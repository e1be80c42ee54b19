/*
 * Writes a MeshResource as version 1 of the "mes" layout. It uses WriteHeader from SaveStrategy_ES
 * and a custom EasySaveLoadMesh for the mesh data, then the same blend shape and frame records as
 * the 4.0 mesh writer. After writing, it stamps the resource's Info so other code can recognize it
 * as an available version 1 "MES" file.
 */
using UnityEngine;
using System;
using BraraRo.IV.RuntimeData;

namespace BraraRo.IV.ResourceTree.IO
{
	/// <summary>
	/// 资源保存对象 Mesh
	/// </summary>
	public class SaveStrategy_Mesh_ES_4_1 : SaveStrategy_ES<MeshResource>
	{
		public static Predicate<IResourceNode> Match = (IResourceNode resource) =>
		{
			return resource is MeshResource && resource.Uri.GetComponents(UriComponents.Scheme, UriFormat.SafeUnescaped) == "file";
		};

		public SaveStrategy_Mesh_ES_4_1(System.Uri uri) : base(uri)
		{
		}

		/// <summary>
		/// 保存资源 Mesh
		/// </summary>
		/// <param name="resource">Resource.</param>
		/// <param name="root">Root.</param>
		public override void Save(MeshResource resource, ContainerNode root)
		{
			using (ES2Writer writer = ES2Writer.Create(System.Uri.UnescapeDataString(uri.AbsolutePath)))
			{
				// The base class header replaces the three literal strings of the 4.0 layout. Only
				// a reader that calls the matching header read can parse this file.
				WriteHeader(writer, "mes", 1);
				// 写入Mesh
				writer.Write<Mesh>(resource.Mesh, new EasySaveLoadMesh());

				// Blendshape
				int blendShapeCount = resource.Mesh.blendShapeCount;

				// blendshape数量
				writer.Write<int>(blendShapeCount);

				// mesh顶点数量
				int vertexCount = resource.Mesh.vertexCount;
				for (int i = 0; i < blendShapeCount; i++)
				{
					// blendshape frame数量
					int blendShapeFrameCount = resource.Mesh.GetBlendShapeFrameCount(i);

					// blendshape frame数量
					writer.Write<int>(blendShapeFrameCount);

					// blendshpe名称
					string blendShapeName = resource.Mesh.GetBlendShapeName(i);
					writer.Write<string>(blendShapeName);

					for (int j = 0; j < blendShapeFrameCount; j++)
					{
						// 权重
						float frameWeight = resource.Mesh.GetBlendShapeFrameWeight(i, j);
						writer.Write<float>(frameWeight);

                        // 顶点数据
                        Vector3[] deltaVertices = new Vector3[vertexCount];
                        Vector3[] deltaNormals = new Vector3[vertexCount];
                        Vector3[] deltaTangents = new Vector3[vertexCount];
                        resource.Mesh.GetBlendShapeFrameVertices(i, j, deltaVertices, deltaNormals, deltaTangents);

                        // 顶点数据
                        writer.Write<Vector3>(deltaVertices);
                        writer.Write<Vector3>(deltaNormals);
                        writer.Write<Vector3>(deltaTangents);
					}
				}
				writer.Save(false);
			}
            // Info is replaced only after the writer is disposed and nothing threw. localUri
            // records the file that was just written.
            resource.Info = new ResourceInfo()
            {
                state = ResourceState.Available,
                typeName = "MES",
                version = 1,
                localUri = uri
            };
            // Raised after Info is updated, so onSaved handlers see the new state.
            Saved();
		}
	}

}
