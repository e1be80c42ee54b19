/*
 * Scales and moves a hierarchy so that the combined world bounds of all its MeshColliders fit a
 * box of the given size, with that box centred on the given position.
 */
using System.Linq;
using UnityEngine;
namespace SceneStudio
{
    public class MeshTools : MonoBehaviour
    {
        public static void MoveMesh(Transform targets, Vector3 position,Vector3 size)
        {
            float maxX = 0, minX = 0, maxY = 0, minY = 0, maxZ = 0, minZ = 0;
            bool first = true;
            // Only MeshColliders count, so renderers without a collider do not affect the fit.
            var bounds = targets.GetComponentsInChildren<MeshCollider>().Select(o => o.bounds);
            foreach (var o in bounds)
            {
                maxX = first ? o.max.x : Mathf.Max(maxX, o.max.x);
                maxY = first ? o.max.y : Mathf.Max(maxY, o.max.y);
                maxZ = first ? o.max.z : Mathf.Max(maxZ, o.max.z);
                minX = first ? o.min.x : Mathf.Min(minX, o.min.x);
                minY = first ? o.min.y : Mathf.Min(minY, o.min.y);
                minZ = first ? o.min.z : Mathf.Min(minZ, o.min.z);
                first = false;
            }

            // Centre of the combined box; x from -1 to 3 gives a centre of 1 and an extent of 4.
            Vector3 offset = new Vector3(maxX + minX, maxY + minY, maxZ + minZ) / 2;

            Vector3 boundsSize = new Vector3(maxX - minX, maxY - minY, maxZ - minZ) / 2;
            boundsSize *= 2;
            // The largest axis ratio wins, so every axis fits. Extents (4,2,1) into size (2,2,2)
            // give a ratio of 2, which halves the scale.
            float fitScale = Mathf.Max(boundsSize.x / size.x, boundsSize.y / size.y, boundsSize.z / size.z);

            targets.localScale /= fitScale;
            // Works out to position minus (offset - oldPosition)/fitScale. The centre's offset
            // from the pivot shrinks with the scale, so the scaled centre ends up on position.
            targets.position -= (offset - targets.position) / fitScale + targets.position - position;
        }


    }
}
