/*
 * Unity singleton that survives scene loads and fetches bytes from a Uri with WWW inside a
 * coroutine, then hands them to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BraraRo.IV.RuntimeData;

namespace BraraRo.IV.Common
{
    public class WWWBytesReader : Singleton<WWWBytesReader>
    {
        private void Start()
        {
            DontDestroyOnLoad(gameObject);
        }
        public void Load(Uri uri, Action<byte[]> loadAction)
        {
            StartCoroutine(GetBytesByWWW(uri, loadAction));
        }
        private IEnumerator GetBytesByWWW(Uri uri, Action<byte[]> loadAction)
        {
            // WWW receives the unescaped form of the absolute URI.
            var www = new WWW(Uri.UnescapeDataString(uri.AbsoluteUri));
            yield return www;
            // Every outcome invokes the callback: the downloaded bytes on success, null on
            // failure, so callers must handle null.
            if (www != null && string.IsNullOrEmpty(www.error))
            {
               
                loadAction(www.bytes);
            }
            else
            {
                Debug.LogWarning("Get bytes by WWW failed, path:" + Uri.UnescapeDataString(uri.AbsoluteUri));
                loadAction(null);
            }
            // Disposal happens after the callback has run.
            www.Dispose();
        }
    }
}
