/*
 * Raises intEvent with the dropdown's selected index when Invoke is called, including from the
 * inspector's context menu, and does nothing if no dropdown is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SceneStudio
{
    public class DropdownValueEvent : MonoBehaviour
    {
        [SerializeField]
        protected Dropdown dropdown;

        [SerializeField]
        protected IntEvent intEvent;

        [ContextMenu("Invoke")]
        public void Invoke()
        {
            if (dropdown)
            {
                intEvent.Invoke(dropdown.value);
            }
        }
    }
}
