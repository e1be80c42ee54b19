// Opening an AR sub-app's scene through the bookshelf: ExtendScene's controller merges the
// sub-app's scene from its bundle into the active scene, starts AR (book1 is not a "_free" app), gives
// the storyboard player the app's folder and reports LOADSUB_APP_FINISH; the camera's target shows
// and hides the scene's model.
using System.Linq;
using ObdaZa;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;
using Xunit;

public class SubAppSceneTests
{
	const string Item = "Canvas/BrowserMainPanel/Scroll View/Viewport/content/subappui(Clone)";

	[Fact]
	public void AnArSubAppsSceneIsMergedWithArStartedAndItsTargetShowsItsModel()
	{
		Net.StartApp("WXLoginButton");
		var panel = GameObject.Find("SubAppPanel").GetComponent<SubAppPanelCtrl>();
		Assert.True(Net.Until(() => GameObject.Find(Item) != null, 5));
		Player.Click(Item + "/icon");
		Player.Settle();
		Player.Click("SubAppPanel/bottom/DownButton");
		Assert.True(Net.Until(() => panel.getCurState() == (ushort)SubAppPanelStateID.localState));
		var finished = Net.Listen<UIManager>(SSID.LOADSUB_APP_FINISH);

		Player.Click("SubAppPanel/bottom/StartButton");
		Assert.True(Net.Until(() => finished.Count(SSID.LOADSUB_APP_FINISH) == 1, 10));
		Player.Settle();

		Assert.False(SceneManager.GetSceneByName("Scene").IsValid());
		Assert.False(SceneManager.GetSceneByName("ExtendScene").IsValid());
		var roots = SceneManager.GetActiveScene().GetRootGameObjects().Select(go => go.name).ToArray();
		Assert.Contains("Prop", roots);
		Assert.Contains("ARCamera", roots);
		Assert.True(GameObject.Find("MainController").activeSelf);
		Assert.True(VuforiaBehaviour.Instance.enabled);
		Assert.True(VideoBackgroundManager.Instance.VideoBackgroundEnabled);
		Assert.Equal(Config.packetidToCachePath("book1"), Object.FindObjectOfType<EzStoryboard.Player.EzStoryboardPlayer>().Path);
		Assert.Null(new DataBase("book1&scene").Value);

		var model = GameObject.Find("ImageTarget/Model").GetComponent<MeshRenderer>();
		Player.Execute("track book1 found");
		Assert.True(model.enabled);
		Player.Execute("track book1 lost");
		Assert.False(model.enabled);
	}
}
