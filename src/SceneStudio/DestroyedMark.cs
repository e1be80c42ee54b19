/*
 * An empty component that carries no data and acts only by being attached to a GameObject.
 */
using UnityEngine;

namespace SceneStudio
{
    public class DestroyedMark : MonoBehaviour
    {
        
    }
}
