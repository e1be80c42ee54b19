/*
 * A timeline: its name, its image, the snapshot of every scene object it starts from (taken when it
 * is made) and its groups of animations, which play one group after another. A group's animations
 * play together.
 */
using System.Collections.Generic;
using System.Linq;

namespace SceneStudio
{
    public class TimelineItemDescription
    {
        public string Name { get; set; }

        public string ImagePath { get; set; }

        public ObjectsRecorder Recorder { get; private set; }

        public List<KeyframeItemDescription> Groups { get; private set; }

        public TimelineItemDescription()
        {
            Recorder = new ObjectsRecorder(Singleton<SceneObjectsManager>.Instance.Objects.Select(o => o.transform).ToArray());
            Groups = new List<KeyframeItemDescription>();
        }
    }

    public class KeyframeItemDescription
    {
        public List<AnimationItemDescription> Animations { get; private set; }

        public KeyframeItemDescription()
        {
            Animations = new List<AnimationItemDescription>();
        }
    }
}
