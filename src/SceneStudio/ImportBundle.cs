/*
 * Loads asset bundles one at a time inside a coroutine, resolves the shaders on each prefab's
 * materials again, instantiates each prefab and passes the copy to a caller callback. For each
 * bundle path it also looks for an "anim.txt" in the same folder and parses it with
 * PersistentAnimationClip.Load. If the copy has any Animator and a clip was found, the clip is
 * added to AnimationManager and registered under the copy's name and its ObjectData ID.
 * StartAllLoad and EndAllLoad bracket the whole batch. The static accessor creates a host
 * GameObject on demand, so the coroutine always has a MonoBehaviour to run on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using System.IO;
using Newtonsoft.Json;
using DG.Tweening;



namespace SceneStudio
{
    public class ImportBundle : MonoBehaviour
    {
        private const string animName = "anim.txt";
        static ImportBundle instance;
        /// <summary>
        /// Adding the component to a new active GameObject runs Awake at once, and Awake sets
        /// instance, so the getter returns the new component in the same call.
        /// </summary>
        public static ImportBundle Instance
        {
            get
            {
                if (instance == null)
                {
                    new GameObject("ImportBundle", typeof(ImportBundle));                    
                }
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
        }

        public IEnumerator ImportBundles(List<string> filePaths,System.Action StartAllLoad = null,System.Action EndAllLoad = null,System.Action<GameObject> result = null)
        {
            if (StartAllLoad != null)
            {
                StartAllLoad();
            }
            // Lets one frame pass after StartAllLoad before the first download starts.
            yield return null;

            foreach (var path in filePaths)
            {

                // The clip file must sit beside the bundle; a bundle in folder Models is paired
                // with Models/anim.txt.
                string animFilePath = Path.GetDirectoryName(path) + Path.AltDirectorySeparatorChar + animName;
                AnimationClipData clip = null;
                if(File.Exists(animFilePath))
                {
                    clip = PersistentAnimationClip.Load(animFilePath);
                }

                WWW www = new WWW(path);
                yield return www;
                var bundle = www.assetBundle;
                // A path that yields no bundle is skipped without an error, and the clip read for
                // it is dropped.
                if (bundle == null)
                {
                    www.Dispose();
                    continue;
                }
                // Loading as object returns every asset in the bundle; only GameObjects are used
                // below.
                var request = bundle.LoadAllAssetsAsync(typeof(object));
                yield return request;
                foreach (var obj in request.allAssets)
                {
                    if (obj == null)
                    {
                        continue;
                    }
                    GameObject go = obj as GameObject;                   
                    if (result != null && go != null)
                    {
                        //修改材质球Shader                     
                        MeshRenderer[] arrMesh = go.GetComponentsInChildren<MeshRenderer>();
                        foreach(var meshRender in arrMesh)
                        {
                            foreach(var mat in meshRender.sharedMaterials)
                            {
                                // Looking the shader up again by its name swaps the bundle's
                                // reference for the player's shader of that name. Shader.Find
                                // returns null when no such shader is available.
                                string shaderName = mat.shader.name;
                                mat.shader = Shader.Find(shaderName);
                                // sharedMaterials are the bundle's material assets, so this fix is
                                // done before instantiation and the copy shares the changed
                                // materials.
                                MaterialHelper.UpdataMaterialBlend(mat);
                            }
                        }

                        SkinnedMeshRenderer[] arrSkinned = go.GetComponentsInChildren<SkinnedMeshRenderer>();
                        foreach (var skinnedMeshRenderer in arrSkinned)
                        {
                            foreach (var mat in skinnedMeshRenderer.sharedMaterials)
                            {
                                string shaderName = mat.shader.name;
                                mat.shader = Shader.Find(shaderName);
                                MaterialHelper.UpdataMaterialBlend(mat);
                            }
                        }

                        // go is reassigned to the copy, so the callback and the animation key use
                        // the instance and not the bundle prefab. Unity names the copy with a
                        // "(Clone)" suffix, and that suffixed name becomes the clip key.
                        result(go = Instantiate(go));
                        Animator[] animators = go.GetComponentsInChildren<Animator>(true);
                        // Includes inactive animators. Every GameObject asset in the same bundle
                        // gets the same clip under its own name, and the copy's root must carry an
                        // ObjectData.
                        if (animators != null && animators.Length > 0 && clip != null)
                        {
                            Singleton<AnimationManager>.Instance.AddAnimationClipData(go.name, clip);
                            Singleton<AnimationManager>.Instance.RegisterAnimationClipData(go.name, go.GetComponent<ObjectData>().ID);
                        }
                    }
                }
                // false keeps the assets that were already loaded, so the copies and their
                // materials stay valid after the bundle data is freed.
                bundle.Unload(false);
                www.Dispose();

                yield return null;
                clip = null;
            }

            if (EndAllLoad != null)
            {
                EndAllLoad();
            }           
            yield return null;
        }

    }

}
