/*
 * The project's animation clips as data, by name, and the IDs of the objects each clip is
 * registered to. Clips are added from the thread-pool threads that parse them, so every access
 * takes the lock. ApplyClips gives each registered object that is in the scene an Animation holding
 * its clip under ClipName, the name the bundle-animation preview plays.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SceneStudio
{
    public class AnimationManager : Singleton<AnimationManager>
    {
        readonly Dictionary<string, AnimationClipData> clips = new Dictionary<string, AnimationClipData>();
        readonly Dictionary<string, List<string>> registered = new Dictionary<string, List<string>>();

        public string ClipName
        {
            get
            {
                return "Default";
            }
        }

        public string[] AnimationClipNames
        {
            get
            {
                lock (clips) return clips.Keys.ToArray();
            }
        }

        public AnimationClipData GetAnimationClipData(string name)
        {
            lock (clips) return clips.ContainsKey(name) ? clips[name] : null;
        }

        public string[] GetRegisteredObjects(string name)
        {
            lock (clips) return registered.ContainsKey(name) ? registered[name].ToArray() : new string[0];
        }

        public void AddAnimationClipData(string name, AnimationClipData clip)
        {
            lock (clips) clips[name] = clip;
        }

        public void RegisterAnimationClipData(string name, string id)
        {
            lock (clips)
            {
                if (!registered.ContainsKey(name)) registered[name] = new List<string>();
                if (!registered[name].Contains(id)) registered[name].Add(id);
            }
        }

        public void Clear()
        {
            lock (clips)
            {
                clips.Clear();
                registered.Clear();
            }
        }

        public void ApplyClips(ObjectData[] objects)
        {
            foreach (var name in AnimationClipNames)
            {
                foreach (var id in GetRegisteredObjects(name))
                {
                    var target = objects.FirstOrDefault(o => o.ID == id);
                    if (target == null) continue;
                    var animation = target.GetComponent<Animation>();
                    if (animation == null) animation = target.gameObject.AddComponent<Animation>();
                    animation.AddClip(GetAnimationClipData(name).GetClip(), ClipName);
                }
            }
        }
    }
}
