/*
 * Loads a studio project into the scene. Load reads the model, the project's file list, the page,
 * the marker, info-point, roaming, default-transform and viewport components and the timelines at
 * once, then the animation clips, which are parsed on thread-pool threads. OnAnimationLoaded runs on
 * the main thread when the last clip is in (at once when there is none): it puts the clips on their
 * objects. A project is a folder, given as a URL or
 * a path, or as its project.sproj, holding the files named below. The object carries every SceneStudio
 * manager and previewer the loads and previews use.
 */
using UnityEngine;

namespace SceneStudio
{
    [RequireComponent(typeof(SceneObjectsManager), typeof(AnimationManager), typeof(TimelinesManager))]
    [RequireComponent(typeof(PageManager), typeof(ProjectFilesManager), typeof(ReadByte))]
    [RequireComponent(typeof(ThreadToParse), typeof(ComponentManager<MarkerData>), typeof(ComponentManager<PointData>))]
    [RequireComponent(typeof(ComponentManager<RoamingServiceData>), typeof(ComponentManager<DefaultTransformData>), typeof(ComponentManager<ViewPortData>))]
    [RequireComponent(typeof(PreviewManager), typeof(TransformTweenAnimationPreview), typeof(ToggleActiveAnimationPreview))]
    [RequireComponent(typeof(PlayBundleAnimationPreview))]
    public class StudioDataManager : Singleton<StudioDataManager>
    {
        public const string ProjectFile = "project.sproj";
        public const string PageFile = "page.data";
        public const string ModelFile = "model.data";
        public const string AnimationFile = "animation.data";
        public const string TimelinesFile = "timelines.data";
        public const string MarkerFile = "marker.data";
        public const string InfoPointsFile = "infopoints.data";
        public const string RoamingFile = "roaming.data";
        public const string DefaultTransformFile = "defaulttransform.data";
        public const string ViewPortFile = "viewport.data";

        /// <summary>
        /// The project folder, ending with a slash, which the clip files' paths are relative to.
        /// </summary>
        public string ProjectPath { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            GetComponent<ThreadToParse>().OnAnimationLoaded += OnAnimationLoaded;
        }

        public void Load(string path)
        {
            ProjectPath = path.EndsWith(ProjectFile) ? path.Substring(0, path.Length - ProjectFile.Length) : path.TrimEnd('/', '\\') + "/";
            Debug.Log("Loading studio project " + ProjectPath);
            Singleton<AnimationManager>.Instance.Clear();
            EasySaveLoadModel.Load(ProjectPath + ModelFile);
            PersistentProjectFiles.Load(ProjectPath + ProjectFile);
            PersistentPage.Load(ProjectPath + PageFile);
            PersistentMarker.Load(ProjectPath + MarkerFile);
            PersistentInfoPoints.Load(ProjectPath + InfoPointsFile);
            PersistentRoamingService.Load(ProjectPath + RoamingFile);
            PersistentDefaultTransform.Load(ProjectPath + DefaultTransformFile);
            PersistentViewPort.Load(ProjectPath + ViewPortFile);
            PersistentTimelines.Load(ProjectPath + TimelinesFile);
            PersistentAnimationFiles.Load(ProjectPath + AnimationFile);
        }

        public void OnAnimationLoaded()
        {
            Singleton<AnimationManager>.Instance.ApplyClips(Singleton<SceneObjectsManager>.Instance.Objects);
            Debug.Log("Studio project loaded: " + ProjectPath);
        }
    }
}
