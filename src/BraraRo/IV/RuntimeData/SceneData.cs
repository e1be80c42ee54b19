/*
 * The component on a loaded scene's root object: the root itself, the scene's custom data and its
 * timelines.
 */
namespace BraraRo.IV.RuntimeData
{
    using Common;
    using UnityEngine;

    public class SceneData : MonoBehaviour
    {
        private readonly TimelineData timelineData = new TimelineData();

        private readonly ObservableList<CustomData> customDataList = new ObservableList<CustomData>();

        public GameObject Root
        {
            get { return gameObject; }
        }

        public ObservableList<CustomData> CustomDataList
        {
            get { return customDataList; }
        }

        public TimelineData TimelineData
        {
            get { return timelineData; }
        }
    }
}
