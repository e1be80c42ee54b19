// The start: the boot scene's MessageCenter and BrowserApplicationCtrl bring the app to its first scene.
using System.Linq;
using ObdaZa;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootReachesTheMainSceneThroughItsController()
	{
		TestApp.Start();

		Assert.True(SceneManager.GetSceneByName("mainSceneugui").IsValid());
		var app = Object.FindObjectOfType<BrowserApplicationCtrl>();
		Assert.Equal((ushort)SS_BootTranID.active, app.getCurState());
		Assert.Equal("mainSceneugui", app.curScene.name);
		var main = Object.FindObjectOfType<MainSceneController>();
		Assert.Equal((ushort)BrowserTranID.active, main.getCurState());
		Assert.False(Engine.QuitRequested);
	}
}
