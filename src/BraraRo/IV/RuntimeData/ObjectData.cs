/*
 * The component that makes an object part of a scene: its id in the scene file and its custom data.
 */
namespace BraraRo.IV.RuntimeData
{
    using System;
    using Common;
    using UnityEngine;

    public class ObjectData : MonoBehaviour
    {
        private readonly ObservableList<CustomData> customDataList = new ObservableList<CustomData>();

        public Guid Guid { get; set; } = Guid.NewGuid();

        public ObservableList<CustomData> CustomDataList
        {
            get { return customDataList; }
        }
    }
}
