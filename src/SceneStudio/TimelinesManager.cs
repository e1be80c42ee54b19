/*
 * The project's timelines, in order, which PersistentTimelines saves and loads and PreviewManager
 * plays.
 */
using UIWidgets;

namespace SceneStudio
{
    public class TimelinesManager : Singleton<TimelinesManager>
    {
        public ObservableList<TimelineItemDescription> Timelines { get; set; } = new ObservableList<TimelineItemDescription>();
    }
}
