/*
 * Active state of the extension scene. Entering starts a coroutine that loads the sub-app scene
 * additively, frees its cached AssetBundle and merges ExtendScene and the sub-app scene into the
 * active scene. Scenes whose fid contains "_free" are activated at once. Others need Vuforia
 * initialised and are activated from a Vuforia-started callback after the camera starts. Leaving
 * stops the coroutine, drops a pending callback, turns Vuforia and its video background off, and
 * destroys the cube created on activation.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;
using ObdaZa;

public class ExtendSceneActiveState : FSMStateBase
{
	public ExtendSceneController target;

	private GameObject StandardCube;
	private GameObject obj;
	private GameObject ARCamera;
	private bool isfree;

    /// <summary>
    /// Handle of the running load coroutine, kept so DoBeforeLeaving can stop it if the state is
    /// left mid-load.
    /// </summary>
    Coroutine mergeSceneCor;
    /// <summary>
    /// Callback registered with Vuforia while waiting for it to start. It is kept so that leaving
    /// before it fires can unregister it, and the sub-app is then not activated after the state is
    /// gone.
    /// </summary>
    System.Action vuforiaStartedCallback;

    public ExtendSceneActiveState(ExtendSceneController ctrl)
    {
        target = ctrl;
        stateID = (ushort)BrowserTranID.active;
    }

    public override void DoEnter()
    {
        mergeSceneCor = target.StartCoroutine(_MergeSceneAsync(target.curScene));
    }

    public override void DoBeforeLeaving()
    {
        // Any step here that throws is logged as a warning, and the remaining steps of the block
        // are skipped.
        try
        {
            if (mergeSceneCor != null)
            {
                target.StopCoroutine(mergeSceneCor);
                mergeSceneCor = null;
            }
            if (vuforiaStartedCallback != null)
            {
                VuforiaARController.Instance.UnregisterVuforiaStartedCallback(vuforiaStartedCallback);
                vuforiaStartedCallback = null;
            }
            // The AR camera object is switched back on if it was off, before the Vuforia behaviour
            // and video background are disabled.
            if (!VuforiaManager.Instance.ARCameraTransform.gameObject.activeSelf)
            {
                VuforiaManager.Instance.ARCameraTransform.gameObject.SetActive(true);
            }
            VuforiaBehaviour.Instance.enabled = false;
            VideoBackgroundManager.Instance.SetVideoBackgroundEnabled(false);
            Object.Destroy(StandardCube);
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(ex);
        }
    }

    public override void CopyStateData(FSMStateBase state)
    {

    }

    public override void Reason()
    {

    }

    public override void Act()
    {

    }

    /// <summary>
    /// 异步加载子app的scene
    /// </summary>
	private IEnumerator _MergeSceneAsync(SceneBean scenebean)
    {
        // Additive mode keeps the current scenes loaded, and the coroutine resumes once the load
        // has finished.
        AsyncOperation subsceneop = SceneManager.LoadSceneAsync(scenebean.name, LoadSceneMode.Additive);
        yield return subsceneop;

        //目前统一在加载子应用后释放assetbundle的资源
        string cacheKey = scenebean.fid + "&scene";
        // The key is fid plus "&scene": fid "abc@1" reads entry "abc@1&scene". Unload(false) frees
        // the bundle but keeps objects already loaded from it, and the entry is then cleared.
        DataBase db = new DataBase(cacheKey);
        (db.Value as AssetBundle).Unload(false);
        db.Value = null;

        // ExtendScene is merged first, then the sub-app scene, so GetActiveScene afterwards holds
        // the sub-app's root objects that ActiveScene searches.
        SceneManager.MergeScenes(SceneManager.GetSceneByName("ExtendScene"), SceneManager.GetActiveScene());
        SceneManager.MergeScenes(SceneManager.GetSceneByName(scenebean.name), SceneManager.GetActiveScene());
        yield return null;

        // A fid such as "abc_free@2" skips Vuforia entirely and activates the scene right away.
        if (scenebean.fid.Contains("_free"))
        {
            ActiveScene(scenebean);
            yield break;
        }

        // Vuforia is initialised on demand and the state is read again. If it is still
        // NOT_INITIALIZED, the coroutine stops with an error and the scene is never activated.
        if (VuforiaRuntime.Instance.InitializationState == VuforiaRuntime.InitState.NOT_INITIALIZED)
        {
            Debug.LogWarning("InitVuforia");
            VuforiaRuntime.Instance.InitVuforia();
        }

        if (VuforiaRuntime.Instance.InitializationState == VuforiaRuntime.InitState.NOT_INITIALIZED)
        {
            Debug.LogError("____at _MergeSceneAsync function VuforiaRuntime Instance error_____");
            yield break;
        }

        System.Action callback = null;

        // The callback variable is declared first so the lambda can unregister itself. It runs
        // once: it enables the video background, activates the scene, then removes itself.
        callback = () =>
        {
            VideoBackgroundManager.Instance.SetVideoBackgroundEnabled(true);
            ActiveScene(scenebean);

            VuforiaARController.Instance.UnregisterVuforiaStartedCallback(callback);
        };
        VuforiaARController.Instance.RegisterVuforiaStartedCallback(callback);
        vuforiaStartedCallback = callback;

        yield return null;
        // This runs after the callback is registered, so the callback is in place before Vuforia
        // is enabled and the camera is started.
        new System.Action(() =>
        {
            VuforiaBehaviour.Instance.enabled = true;
            CameraDevice.Instance.Start();
        }).Invoke();
    }

	private void ActiveScene(SceneBean scenebean)
	{
        // The EzStoryboardPlayer component is found by type name, and its Path is set through
        // reflection. The value is the cache path for the app ID, which is the part of fid before
        // the first '@' ("abc" for "abc@1").
        if (GameObject.Find("Main Storyboard"))
        {
			MonoBehaviour playercontroller = GameObject.Find("Main Storyboard").GetComponent("EzStoryboard.Player.EzStoryboardPlayer") as MonoBehaviour;
			System.Reflection.PropertyInfo pathProperty = System.Type.GetType("EzStoryboard.Player.EzStoryboardPlayer").GetProperty("Path");
			string openappid = scenebean.fid.Split('@')[0];
			Debug.Log("Config.appidToPath(openappid) = " + Config.packetidToCachePath(openappid));
			pathProperty.SetValue(playercontroller, Config.packetidToCachePath(openappid), null);
		}
		
		//若子应用MainController在场景的根节点,激活之
		GameObject[] objs = SceneManager.GetActiveScene().GetRootGameObjects();
		// Only the first root object whose name contains "MainController" is activated; the loop
		// stops there.
		for (int i = 0; i < objs.Length; i++)
		{
			if (objs[i].name.Contains("MainController"))
			{
				objs[i].SetActive(true);
				break;
			}
		}
		
		// The cube is kept in StandardCube so DoBeforeLeaving can destroy it. LOADSUB_APP_FINISH
		// goes out once storyboard, controller and cube are set up.
		StandardCube = Object.Instantiate(Resources.Load<GameObject>("Prefabs/controllers/model/StandardCube"));
        target.SendMsg(new MessageBase(SSID.LOADSUB_APP_FINISH));
	}

}
