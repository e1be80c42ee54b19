/*
 * A plain record of one page's path, names, marker and model flag, kept as public fields.
 */
namespace SubScene
{
    public class MarkerInfo
    {
        public string projectPath;

        public string sceneGuid;

        public string sceneName;

        public string pageName;

        public string modelName;

        public string markerName;

        public string sortingName;

        public bool haveModels;
    }
}
