/*
 * A timeline step of a scene: the snapshot of every object's transform and activity the step starts
 * from, the groups of animation items it plays one after the other (the items of a group play
 * together), and the step's custom data.
 */
namespace BraraRo.IV.RuntimeData
{
    using System;
    using System.Collections.Generic;
    using Common;
    using UnityEngine;

    public class AnimationStepData
    {
        /// <summary>
        /// One object's local position, rotation, scale and activity as the step starts.
        /// </summary>
        public class RecordTransform
        {
            public Vector3 localPosition;
            public Quaternion localRotation = Quaternion.identity;
            public Vector3 localScale = Vector3.one;
            public bool active = true;

            private readonly Transform target;

            /// <param name="record">Whether to take the values from the transform now.</param>
            public RecordTransform(Transform target, bool record)
            {
                this.target = target;
                if (record && target != null)
                {
                    localPosition = target.localPosition;
                    localRotation = target.localRotation;
                    localScale = target.localScale;
                    active = target.gameObject.activeSelf;
                }
            }

            public Transform Target
            {
                get { return target; }
            }

            /// <summary>
            /// Puts the object back as recorded.
            /// </summary>
            public void Apply()
            {
                if (target == null)
                {
                    return;
                }
                target.localPosition = localPosition;
                target.localRotation = localRotation;
                target.localScale = localScale;
                target.gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// A new step whose snapshot records every object of the scene under root as it is now.
        /// </summary>
        public AnimationStepData(GameObject root)
        {
            if (root == null)
            {
                return;
            }
            foreach (var objectData in root.GetComponentsInChildren<ObjectData>(true))
            {
                RecordDic[objectData.Guid] = new RecordTransform(objectData.transform, true);
            }
        }

        public string Name { get; set; }

        public Guid ImageReferenced { get; set; }

        public Dictionary<Guid, RecordTransform> RecordDic { get; set; } = new Dictionary<Guid, RecordTransform>();

        public ObservableList<AnimationGroupData> Groups { get; } = new ObservableList<AnimationGroupData>();

        public ObservableList<CustomData> CustomDatas { get; } = new ObservableList<CustomData>();
    }

    public class AnimationGroupData
    {
        public string Name { get; set; }

        public ObservableList<AnimationItemData> Animations { get; } = new ObservableList<AnimationItemData>();
    }
}
