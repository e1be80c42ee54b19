/*
 * Empty component whose attribute makes Unity add a ProjectEditor to the same GameObject.
 */
using UnityEngine;

namespace BraraRo.IV.Test
{
    [RequireComponent(typeof(ProjectEditor))]
    public class ModelTool : MonoBehaviour
    {
    }
}
