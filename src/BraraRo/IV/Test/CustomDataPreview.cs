/*
 * Holds an Inspector reference to a preview target GameObject and has no behaviour of its own.
 */
using UnityEngine;
using BraraRo.IV.Common;
using BraraRo.IV.RuntimeData;

namespace BraraRo.IV.Test
{
    public class CustomDataPreview : MonoBehaviour
    {
        public GameObject PreviewTarget;
    }

}
