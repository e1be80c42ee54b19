/*
 * Holds one page's catalogue entry as read from JSON, while PageInfoManager cleans its strings and
 * sets SceneName and FigureNumber itself.
 */
namespace SubScene
{
    public class PageInfo
    {
        public string ProjectPath { get; set; }

        public string SceneGuid { get; set; }

        public string SceneName { get; set; }

        public string PageName { get; set; }

        public string FigureNumber { get; set; }

        public string ModelName { get; set; }

        public string MarkerName { get; set; }

        public string SortingName { get; set; }

        public string CoverName { get; set; }

        public bool HaveModels { get; set; }

    }
}
