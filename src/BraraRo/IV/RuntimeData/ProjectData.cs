/*
 * What a project file holds besides its tree: the 3D unit, the editor version that saved it and the
 * project's custom data.
 */
namespace BraraRo.IV.RuntimeData
{
    using Common;

    public class ProjectData
    {
        public string UnitScale { get; set; } = string.Empty;

        public string EditorVersion { get; set; } = string.Empty;

        public ObservableList<CustomData> CustomDataList { get; } = new ObservableList<CustomData>();

        public void Clear()
        {
            UnitScale = string.Empty;
            EditorVersion = string.Empty;
            CustomDataList.Clear();
        }
    }
}
