using System.Linq;
using UnityEngine;
namespace SceneStudio
{
    public class MeshTools : MonoBehaviour
    {
        public static void MoveMesh(Transform targets, Vector3 position,Vector3 size)
        {
            float maxX = 0, minX = 0, maxY = 0, minY = 0, maxZ = 0, minZ = 0;
            var bounds = targets.GetComponentsInChildren<MeshCollider>().Select(o => o.bounds);
            foreach (var o in bounds)
            {
                maxX = maxX == 0 ? o.max.x : Mathf.Max(maxX, o.max.x);
                maxY = maxY == 0 ? o.max.y : Mathf.Max(maxY, o.max.y);
                maxZ = maxZ == 0 ? o.max.z : Mathf.Max(maxZ, o.max.z);
                minX = minX == 0 ? o.min.x : Mathf.Min(minX, o.min.x);
                minY = minY == 0 ? o.min.y : Mathf.Min(minY, o.min.y);
                minZ = minZ == 0 ? o.min.z : Mathf.Min(minZ, o.min.z);
            }

            Vector3 offset = new Vector3(maxX + minX, maxY + minY, maxZ + minZ) / 2;

            Vector3 v = new Vector3(maxX - minX, maxY - minY, maxZ - minZ) / 2;
            v *= 2;
            float someScale = Mathf.Max(v.x / size.x, v.y / size.y, v.z / size.z);

            targets.localScale /= someScale;
            targets.position -= (offset - targets.position) / someScale + targets.position - position;
        }


    }
}
