/*
 * The studio components that mark scene objects, kept by ComponentManager and saved by object ID:
 * a recognition marker with its sizes, an info point with its text and media paths, and the bare
 * roaming, default-transform and viewport marks, whose files hold only the IDs of the objects they
 * are on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SceneStudio
{
    public class MarkerData : MonoBehaviour
    {
        public string MarkerType;
        public Vector2 OriginalSize;
        public Vector2 Size;
    }

    public class PointData : MonoBehaviour
    {
        public string Description;
        public List<string> ImagePath = new List<string>();
        public List<string> AudioPath = new List<string>();
        public List<string> MoviePath = new List<string>();
    }

    public class RoamingServiceData : MonoBehaviour
    {
    }

    public class DefaultTransformData : MonoBehaviour
    {
    }

    public class ViewPortData : MonoBehaviour
    {
    }
}
