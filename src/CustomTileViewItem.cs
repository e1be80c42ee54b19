/*
 * Serializable data for one tile in a UIWidgets tile view: project and scene identifiers, a cover
 * sprite, labels and selection state. OnChange is declared for IObservable but is not raised by
 * this class.
 */
using UIWidgets;
using UnityEngine;

[System.Serializable]
public class CustomTileViewItem : IObservable
{
    [SerializeField] public string ProjectPath;
    [SerializeField] public string SceneGuid;
    [SerializeField] public string SceneName;
    [SerializeField] public Sprite CoverIcon;
    [SerializeField] public string PageName;
    [SerializeField] public string FigureNumber;
    [SerializeField] public string ModelName;
    [SerializeField] public bool HaveModels;
    [SerializeField] public string SortingName;
    [SerializeField] public bool IsSelected;
    public event OnChange OnChange;
}
