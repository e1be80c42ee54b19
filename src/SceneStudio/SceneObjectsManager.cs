/*
 * Holds the studio's scene root, under which models are loaded and saved, and lists the objects
 * under it that carry an ObjectData, inactive ones included. Without a root set in the scene the
 * manager's own GameObject is the root. Clear destroys everything under the root at once, so a
 * model loaded right after finds none of the old objects.
 */
using UnityEngine;

namespace SceneStudio
{
    public class SceneObjectsManager : Singleton<SceneObjectsManager>
    {
        [SerializeField]
        GameObject sceneRoot;

        public GameObject SceneRoot
        {
            get
            {
                return sceneRoot != null ? sceneRoot : gameObject;
            }
        }

        public ObjectData[] Objects
        {
            get
            {
                return SceneRoot.GetComponentsInChildren<ObjectData>(true);
            }
        }

        public void Clear()
        {
            foreach (Transform child in SceneRoot.transform)
            {
                DestroyImmediate(child.gameObject);
            }
        }
    }
}
