/*
 * Captures one frame of a target camera for any number of requesters. TakeImage queues a callback
 * and, if no capture is running, creates a copy of the target camera that carries a
 * CameraImageReaderComponent. When that component reads its first rendered frame, OnFinished
 * destroys the copy and hands the same texture to every queued callback. The most recently enabled
 * reader is exposed as Instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SceneStudio
{
    public class CameraImageReader : MonoBehaviour
    {
        private static CameraImageReader instance;

        [SerializeField]
        Camera targetCamera;

        List<System.Action<Texture2D>> callbacks = new List<System.Action<Texture2D>>();

        Camera takeImageCamera;

        public static CameraImageReader Instance
        {
            get
            {
                return instance;
            }
        }

        public Camera TargetCamera
        {
            get
            {
                return targetCamera;
            }
            set
            {
                targetCamera = value;

                // A capture in progress restarts on the new camera, and queued callbacks stay
                // queued.
                if (takeImageCamera)
                {
                    Destroy(takeImageCamera.gameObject);

                    CreateTakeImageCamera();
                }
            }
        }

        CameraImageReader lastReader;

        private void OnEnable()
        {
            // Keeps the previous Instance so that disabling this reader hands it back.
            lastReader = instance;

            instance = this;
        }

        private void OnDisable()
        {
            instance = lastReader;
            lastReader = null;
        }

        public void TakeImage(System.Action<Texture2D> callback)
        {
            callbacks.Add(callback);

            // Requests made while a capture is running share its result.
            if (takeImageCamera)
            {
                return;
            }

            CreateTakeImageCamera();
        }

        void CreateTakeImageCamera()
        {
            if (targetCamera == null)
            {
                // Without a target nothing is captured, and the callbacks stay queued.
                Debug.LogError("没有可截图的摄像机");

                return;
            }

            var takeImageCameraObj = new GameObject("Take Image Camera");

            takeImageCamera = takeImageCameraObj.AddComponent<Camera>();

            // Parenting the copy at zero offset keeps it at the target's pose as the target moves.
            takeImageCameraObj.transform.parent = targetCamera.transform;
            takeImageCameraObj.transform.localPosition = Vector3.zero;
            takeImageCameraObj.transform.localRotation = Quaternion.identity;
            takeImageCameraObj.transform.localScale = Vector3.zero;

            takeImageCamera.CopyFrom(targetCamera);

            takeImageCameraObj.gameObject.AddComponent<CameraImageReaderComponent>().TakeImage(OnFinished);
        }

        void OnFinished(Texture2D texture)
        {
            Destroy(takeImageCamera.gameObject);
            takeImageCamera = null;

            // Iterates a copy so that removing callbacks inside the loop does not break
            // enumeration.
            var callbackArray = callbacks.ToArray();

            foreach (var callback in callbackArray)
            {
                callback(texture);

                callbacks.Remove(callback);
            }
        }
    }
}
