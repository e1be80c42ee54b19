/*
 * Snapshots and restores the local position, rotation, scale and active state of a set of
 * transforms. Each transform gets a Recorder keyed by its instance ID. Record re-reads all live
 * transforms, Apply writes the stored values back, and CopyFrom replaces this set with independent
 * copies of another recorder's snapshots. Transforms destroyed after being added are skipped by
 * Record and Apply but stay in the set, and disposing only clears the set.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace SceneStudio
{
    public class ObjectsRecorder : System.IDisposable
    {
        /// <summary>
        /// One transform's snapshot, whose values change only through Record or the setters and
        /// never because the transform itself moves.
        /// </summary>
        public class Recorder
        {
            Transform transform;

            public Recorder(Transform transform)
            {
                this.transform = transform;
            }

            public Transform Transform
            {
                get
                {
                    return transform;
                }
            }

            Vector3 localPosition;

            public Vector3 LocalPosition
            {
                get
                {
                    return localPosition;
                }
                set
                {
                    localPosition = value;
                }
            }

            Quaternion localRotation;

            public Quaternion LocalRotation
            {
                get
                {
                    return localRotation;
                }
                set
                {
                    localRotation = value;
                }
            }

            Vector3 localScale;

            public Vector3 LocalScale
            {
                get
                {
                    return localScale;
                }
                set
                {
                    localScale = value;
                }
            }

            bool active;

            public bool Active
            {
                get
                {
                    return active;
                }
                set
                {
                    active = value;
                }
            }

            public void Record()
            {
                localPosition = transform.localPosition;
                localRotation = transform.localRotation;
                localScale = transform.localScale;

                // activeSelf is stored rather than activeInHierarchy, so a child under an inactive
                // parent is restored with its own flag.
                active = transform.gameObject.activeSelf;
            }

            public void Apply()
            {
                // Position, rotation and scale are written before SetActive, so an object being
                // activated is already in place.
                transform.localPosition = localPosition;
                transform.localRotation = localRotation;
                transform.localScale = localScale;

                transform.gameObject.SetActive(active);
            }

            public Recorder Copy()
            {
                // MemberwiseClone copies the value fields, so the copy's snapshot changes
                // independently while both still point at the same Transform.
                return MemberwiseClone() as Recorder;
            }
        }

        /// <summary>
        /// 销毁标记
        /// </summary>
        protected bool disposed;

        /// <summary>
        /// Keyed by GetInstanceID, so each transform has at most one Recorder.
        /// </summary>
        protected Dictionary<int, Recorder> recorders = new Dictionary<int, Recorder>();

        Recorder this[Transform transform]
        {
            get
            {
                // Returns null for a transform that was never added or has been removed.
                if (recorders.ContainsKey(transform.GetInstanceID()))
                {
                    return recorders[transform.GetInstanceID()];
                }

                return null;
            }
        }

        public Recorder[] Recorders
        {
            get
            {
                // Returns a new array, so later changes to the set do not affect it.
                return recorders.Values.ToArray();
            }
        }

        public ObjectsRecorder()
        {

        }

        public ObjectsRecorder(Transform transform)
        {
            var recorder = new Recorder(transform);

            recorder.Record();

            recorders.Add(transform.GetInstanceID(), recorder);
        }

        public ObjectsRecorder(Transform[] transforms)
        {
            foreach (var transform in transforms)
            {
                var recorder = new Recorder(transform.transform);

                recorder.Record();

                // Dictionary.Add throws if the array holds the same transform twice, whereas Add
                // below skips duplicates.
                recorders.Add(transform.GetInstanceID(), recorder);
            }
        }

        ~ObjectsRecorder()
        {
            // The finalizer only sets the flag and leaves the dictionary to the garbage collector.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);

            // Finalization is suppressed because cleanup has already run.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    recorders.Clear();
                }

                // Indicate that the instance has been disposed
                disposed = true;
            }
        }

        public void Add(Transform transform)
        {
            // A transform that is already present keeps its earlier snapshot, so call Record to
            // refresh it.
            if (!recorders.ContainsKey(transform.GetInstanceID()))
            {
                var recorder = new Recorder(transform.transform);

                recorder.Record();

                recorders.Add(transform.GetInstanceID(), recorder);
            }
        }

        public void Remove(Transform transform)
        {
            if (recorders.ContainsKey(transform.GetInstanceID()))
            {
                recorders.Remove(transform.GetInstanceID());
            }
        }

        public void Record()
        {
            foreach (var recorder in recorders.Values)
            {
                // A destroyed Transform compares equal to null in Unity, so its stale entry is
                // skipped but kept.
                if (recorder.Transform != null)
                {
                    recorder.Record();
                }
            }
        }

        public void Apply()
        {
            recorders.Values.ToList().ForEach(x =>
            {
                if (x.Transform != null)
                {
                    x.Apply();
                }
            });
        }

        public void CopyFrom(ObjectsRecorder recorder)
        {
            // The current set is discarded first. Afterwards both recorders hold the same
            // transforms with separate snapshot values, and the source is unchanged.
            recorders.Clear();

            foreach (var item in recorder.recorders)
            {
                var copy = item.Value.Copy();

                recorders.Add(item.Key, copy);
            }
        }
    }
}
