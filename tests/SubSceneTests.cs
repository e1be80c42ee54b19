// SubScene: the page catalogue from project folders or AllPageInfo.json and its tile view, and
// SSMessageManager's LoadStudioData.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EzStoryboard.Player;
using Newtonsoft.Json;
using SceneStudio;
using SubScene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SubSceneTests
{
	readonly List<string> logs = new List<string>();

	/// <summary>
	/// Wraps Debug.Sink so that every log text is kept in logs and still passed to the previous
	/// sink. xUnit creates a new instance for each test, so logs starts empty.
	/// </summary>
	public SubSceneTests()
	{
		var sink = Debug.Sink;
		Debug.Sink = (type, text) => { logs.Add(text); sink(type, text); };
	}

	// A project folder of the catalogue, its page.data written by the studio's own page writer.
	static void Page(string pages, string folder, string pageName, string model, bool cover)
	{
		// pages must end with "/" because the folder name is appended directly.
		string dir = pages + folder + "/";
		Directory.CreateDirectory(dir);
		var page = PageManager.Instance;
		// A page name of "Heart^Fig 3" splits at "^" into the page name "Heart" and the figure
		// number "Fig 3", and "./cover.png" reads back as "/cover.png", as asserted below.
		page.PageName = pageName; page.ModelName = model; page.MarkerName = "marker.jpg"; page.SortingName = "3"; page.CoverName = "./cover.png";
		PersistentPage.Save(dir + StudioDataManager.PageFile);
		PersistentProjectFiles.Save(dir + StudioDataManager.ProjectFile);
		// A page without a cover file gets a tile with no sprite.
		if (cover) File.WriteAllBytes(dir + "cover.png", new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 64, 0, 0, 0, 32, 8, 6, 0, 0, 0 });
	}

	static T Child<T>(Transform parent, string name) where T : Component
	{
		var go = new GameObject(name);
		// false keeps the child's local transform as created, without adjusting it to the parent.
		go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void PageCatalogueListsTheFolderPagesAndATileChoiceEmitsItsLine()
	{
		SceneStudioTests.NewStudio();
		string pages = TestApp.NewFolder() + "/";
		Page(pages, "heart1", "Heart^Fig 3", "heart", true);
		Page(pages, "heart2", "Heart^Fig 3", "valve", true);
		Page(pages, "lung", "Lung", "lung", false);
		// "notes" has no files and "broken" has only a project file; neither appears among the
		// catalogue's keys, so a folder needs a page file to be listed.
		Directory.CreateDirectory(pages + "notes");
		Directory.CreateDirectory(pages + "broken");
		PersistentProjectFiles.Save(pages + "broken/" + StudioDataManager.ProjectFile);
		var storyboard = new GameObject("Main Storyboard");
		var player = storyboard.AddComponent<EzStoryboardPlayer>();
		player.AutoLoad = false;
		player.Path = pages;
		// PageInfoManager is found by name through PageInfo's assembly and used only through
		// reflection.
		var managerType = typeof(PageInfo).Assembly.GetType("SubScene.PageInfoManager");
		var catalogue = storyboard.AddComponent(managerType);

		// With 1, pages are read from the project folders under the storyboard player's Path.
		managerType.GetMethod("LoadAllPageInfo").Invoke(catalogue, new object[] { 1 });

		var all = (Dictionary<string, List<PageInfo>>)managerType.GetProperty("AllPageInfo").GetValue(catalogue, null);
		Assert.Equal(new[] { "Heart", "Lung" }, all.Keys.OrderBy(k => k));
		var heart = all["Heart"];
		// The two folders with the same page name share one key. HaveModels is true there and
		// false for the single Lung page.
		Assert.Equal(2, heart.Count);
		Assert.True(heart[0].HaveModels);
		Assert.Equal("Fig 3", heart[0].FigureNumber);
		Assert.Equal("/cover.png", heart[0].CoverName);
		Assert.False(all["Lung"][0].HaveModels);
		string json = JsonConvert.SerializeObject(all);
		File.WriteAllText(pages + "AllPageInfo.json", json);
		// With 0, pages are read from AllPageInfo.json. Its result serializes identically to the
		// folder scan, so the file round-trips.
		managerType.GetMethod("LoadAllPageInfo").Invoke(catalogue, new object[] { 0 });
		Assert.Equal(json, JsonConvert.SerializeObject(managerType.GetProperty("AllPageInfo").GetValue(catalogue, null)));

		var view = new GameObject("Pages");
		// The view stays inactive while its parts are wired. Components added to an inactive
		// object do not start until it is activated at the SetActive(true) call below.
		view.SetActive(false);
		var tile = Child<CustomTileViewComponent>(view.transform, "Tile");
		tile.CoverIcon = Child<Image>(tile.transform, "Cover");
		tile.PageName = Child<Text>(tile.transform, "Name");
		tile.FigureNumber = Child<Text>(tile.transform, "Figure");
		tile.SelectedSignal = new GameObject("Selected");
		tile.SelectedSignal.transform.SetParent(tile.transform, false);
		var tiles = view.AddComponent<CustomTileView>();
		tiles.DefaultItem = tile;
		tiles.Container = view.transform;
		bool listed = false;
		view.AddComponent<CustomTileViewDataSource>().OnTileViewDataLoaded.AddListener(() => listed = true);
		string line = null;
		tiles.OnPageSelect.AddListener(l => line = l);
		view.SetActive(true);
		// Pumps frames, at most 500 of them 5 ms apart, until the data source reports that it has
		// loaded.
		for (int i = 0; i < 500 && !listed; i++) { System.Threading.Thread.Sleep(5); Engine.Frame(); }

		Assert.True(listed);
		var shown = view.GetComponentsInChildren<CustomTileViewComponent>();
		// There is one tile per page name, so the two heart folders give one tile.
		Assert.Equal(2, shown.Length);
		var heartTile = shown.Single(t => t.PageName.text == "Heart");
		Assert.Equal("Fig 3", heartTile.FigureNumber.text);
		Assert.Equal(64, heartTile.CoverIcon.sprite.texture.width);
		Assert.Null(shown.Single(t => t.PageName.text == "Lung").CoverIcon.sprite);

		tiles.SelectItemAt(heartTile.Index);

		// The emitted line carries the tile index, the first heart entry's scene and model names,
		// and haveMulModel=True for the two-model page.
		Assert.Equal("pagelist://doType?#" + heartTile.Index + "|projectPath=&sceneGuid=&sceneName=" + heart[0].SceneName + "&pageName=Heart&modelName="
			+ heart[0].ModelName + "&haveMulModel=True&sectionNum=3", line);
		Assert.True(heartTile.SelectedSignal.activeSelf);
		Assert.Equal(heartTile.Index, tiles.GetSelectedIndex());
	}

	[Fact]
	public void LoadStudioDataLoadsTheProject()
	{
		SceneStudioTests.NewStudio();
		SceneStudioTests.Obj("box").transform.localPosition = new Vector3(0, 2, 0);
		PageManager.Instance.PageName = "Heart";
		string dir = SceneStudioTests.SaveProject();
		// A new studio clears the saved scene, so the box must come back from the project file.
		SceneStudioTests.NewStudio();
		logs.Clear();

		SSMessageManager.Instance.ReceiveMessage("LoadStudioData", "file://" + dir + StudioDataManager.ProjectFile);

		// ProjectPath is the url with the project file's name removed.
		Assert.Equal("file://" + dir, StudioDataManager.Instance.ProjectPath);
		var box = SceneObjectsManager.Instance.Objects.Single();
		Assert.Equal("box", box.ID);
		Assert.Equal(2f, box.transform.localPosition.y);
		Assert.Equal("Heart", PageManager.Instance.PageName);
		Assert.Contains("Studio project loaded: file://" + dir, logs);
	}
}
