// Opening a sub-app's scene (J20): BrowserApplicationCtrl loads ExtendScene, whose controller merges
// the sub-app's scene from its bundle into the active scene, starts AR (not for a "_free" app), gives
// the storyboard player the app's folder and reports LOADSUB_APP_FINISH.
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using ObdaZa;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;
using Xunit;

public class SubAppSceneTests
{
	class Listener : IMessageListener
	{
		public int count;
		public bool HandleMessage(MessageBase msg) { count++; return true; }
		public int MessagePriority() { return 0; }
	}

	// A sub-app's scene bundle holding "Scene": an inactive MainController and a prop.
	static AssetBundle SceneBundle()
	{
		var data = new MemoryStream();
		using (var zip = new ZipArchive(data, ZipArchiveMode.Create, true))
		using (var writer = new StreamWriter(zip.CreateEntry("Assets/Scene.unity").Open(), Encoding.UTF8))
			writer.Write("!MainController\nProp\n");
		return AssetBundle.LoadFromMemory(data.ToArray());
	}

	static Listener Open(string fid)
	{
		TestApp.Start();
		var finished = new Listener();
		Singleton<UIManager>.Instance.RegisterMessage(finished, SSID.LOADSUB_APP_FINISH);
		new DataBase(fid + "&scene", SceneBundle());
		var app = Object.FindObjectOfType<BrowserApplicationCtrl>();
		app.nextScene = new SceneBean("Scene", SceneType.extend) { fid = fid, isShowSystemUi = false, screenOrientation = ScreenOrientation.LandscapeRight };
		app.LoadSceneAsync();
		Player.Settle();
		return finished;
	}

	[Fact]
	public void TheSubAppSceneIsMergedWithArStartedAndTheStoryboardGivenItsFolder()
	{
		var finished = Open("demo");

		Assert.False(SceneManager.GetSceneByName("Scene").IsValid());
		Assert.False(SceneManager.GetSceneByName("ExtendScene").IsValid());
		var roots = SceneManager.GetActiveScene().GetRootGameObjects().Select(go => go.name).ToArray();
		Assert.Contains("Prop", roots);
		Assert.Contains("ARCamera", roots);
		Assert.True(GameObject.Find("MainController").activeSelf);
		Assert.True(VuforiaBehaviour.Instance.enabled);
		Assert.True(VideoBackgroundManager.Instance.VideoBackgroundEnabled);
		Assert.Equal(Config.packetidToCachePath("demo"), Object.FindObjectOfType<EzStoryboard.Player.EzStoryboardPlayer>().Path);
		Assert.Equal(1, finished.count);
		Assert.Null(new DataBase("demo&scene").Value);
	}

	[Fact]
	public void AFreeSubAppOpensWithoutAr()
	{
		var finished = Open("demo_free");

		Assert.True(GameObject.Find("MainController").activeSelf);
		Assert.False(VuforiaBehaviour.Instance.enabled);
		Assert.Equal(1, finished.count);
	}
}
