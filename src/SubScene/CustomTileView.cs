/*
 * Tile list of pages that keeps one item marked selected and reports each selection as a link
 * string. Awake hooks the selection callbacks. ItemSelected clears every selected marker and flag,
 * marks the chosen item, then raises OnPageSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UIWidgets;
using DalvoRia;

namespace SubScene
{
public class CustomTileView : TileViewCustom<CustomTileViewComponent, CustomTileViewItem> {
	private bool isCustomTileViewInited = false;
	public StringEvent OnPageSelect = new StringEvent ();
	protected override void Awake(){
		OnSelect.AddListener (ItemSelected);
		OnDeselect.AddListener (ItemDeselected);
	}

	private void ItemSelected(int index, ListViewItem component){
		if (component != null) {
			// Searches the whole Container, so every created tile's signal is hidden, not only the
			// tiles bound to items.
			var tileComponents = Container.gameObject.GetComponentsInChildren<CustomTileViewComponent> ();
			foreach (var t in tileComponents) {
				t.SelectedSignal.SetActive (false);
			}
		}
		foreach(CustomTileViewItem item in DataSource)
		{
			item.IsSelected = false;          
		}
		DataSource [index].IsSelected = true;
		if (component != null) {
			(component as CustomTileViewComponent).SelectedSignal.SetActive (DataSource [index].IsSelected);
		}
		OnPageSelect.Invoke ("pagelist://doType?#" + index + "|projectPath=" + DataSource [index].ProjectPath + "&sceneGuid="
			+ DataSource [index].SceneGuid + "&sceneName=" + DataSource [index].SceneName + "&pageName="
			+ DataSource [index].PageName + "&modelName=" + DataSource [index].ModelName
			+ "&haveMulModel=" + DataSource[index].HaveModels.ToString() + "&sectionNum=" + DataSource[index].SortingName);
	}


	private void ItemDeselected(int index, ListViewItem component){
	}

	public override void Init(){
		// This guard makes repeated Init calls run the base setup only once.
		if (isCustomTileViewInited) {
			return;
		}
		isCustomTileViewInited = true;
		base.Init ();
	}

	public void SelectItemAt(int index){
		this.Select (index);
	}

	public int GetSelectedIndex(){
		return this.SelectedIndex;
	}

	public void DeselectItemAt(int index){
		this.Deselect (index);
	}
}
}
