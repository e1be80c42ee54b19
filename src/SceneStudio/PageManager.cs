/*
 * The open page's catalogue entry: its page, model, marker, sorting and cover names, as
 * PersistentPage saves and loads them.
 */
namespace SceneStudio
{
    public class PageManager : Singleton<PageManager>
    {
        public string PageName { get; set; }

        public string ModelName { get; set; }

        public string MarkerName { get; set; }

        public string SortingName { get; set; }

        public string CoverName { get; set; }
    }
}
