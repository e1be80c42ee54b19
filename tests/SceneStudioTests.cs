// SceneStudio: the model file and its older versions, the project's JSON files, the
// hand-off of clip parsing from worker threads, timeline previews, bundle import, the camera image,
// mesh tools and the object recorder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using SceneStudio;
using UnityEngine;
using Xunit;

public class SceneStudioTests
{
	// A fresh engine holding the studio: StudioDataManager with every manager it requires.
	internal static StudioDataManager NewStudio()
	{
		// Engine.Reset and ForgetSingletons drop the engine state and singleton instances left by
		// earlier tests, so every manager is created afresh, with a new data folder.
		Engine.Reset();
		TestApp.ForgetSingletons();
		Application.DataFolder = TestApp.NewFolder();
		var studio = new GameObject("Studio").AddComponent<StudioDataManager>();
		// One frame lets StudioDataManager and the managers it requires start up before the studio
		// is returned.
		Engine.Frame();
		return studio;
	}

	internal static GameObject Obj(string id, Transform parent = null)
	{
		var go = new GameObject(id);
		// Parent defaults to the scene root; false keeps the object's local values as local values
		// under the new parent.
		go.transform.SetParent(parent ?? SceneObjectsManager.Instance.SceneRoot.transform, false);
		// SceneObjectsManager.Objects lists objects by their ObjectData, and later lookups go by
		// this ID.
		go.AddComponent<ObjectData>().ID = id;
		return go;
	}

	// The studio's scene and data saved in a new project folder, under the names StudioDataManager loads.
	internal static string SaveProject()
	{
		// The trailing slash lets each file name be appended directly.
		string dir = TestApp.NewFolder() + "/";
		// Each file is saved under the StudioDataManager name constant for it, so
		// StudioDataManager.Load(dir) finds all ten.
		EasySaveLoadModel.Save(dir + StudioDataManager.ModelFile);
		PersistentProjectFiles.Save(dir + StudioDataManager.ProjectFile);
		PersistentPage.Save(dir + StudioDataManager.PageFile);
		PersistentMarker.Save(dir + StudioDataManager.MarkerFile);
		PersistentInfoPoints.Save(dir + StudioDataManager.InfoPointsFile);
		PersistentRoamingService.Save(dir + StudioDataManager.RoamingFile);
		PersistentDefaultTransform.Save(dir + StudioDataManager.DefaultTransformFile);
		PersistentViewPort.Save(dir + StudioDataManager.ViewPortFile);
		PersistentTimelines.Save(dir + StudioDataManager.TimelinesFile);
		PersistentAnimationFiles.Save(dir + StudioDataManager.AnimationFile);
		return dir;
	}

	static void RunUntil(Func<bool> done, double seconds = 5)
	{
		var end = DateTime.Now.AddSeconds(seconds);
		// Polls done with 5 ms sleeps and a frame each time, up to the time limit; the final
		// assert makes a timeout fail the test.
		while (!done() && DateTime.Now < end) { Thread.Sleep(5); Engine.Frame(); }
		Assert.True(done());
	}

	/// <summary>
	/// Vectors count as equal within a distance of 1e-3, and the failure message shows both.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual); }

	/// <summary>
	/// A new mesh on each call, so blend shapes added to one triangle stay off the others.
	/// </summary>
	static Mesh Triangle() { return new Mesh { name = "tri", vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, triangles = new[] { 0, 1, 2 } }; }

	static byte[] Png(int width, int height)
	{
		var png = new byte[33];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(png, 0);
		// Only the size is filled in: width in bytes 18 and 19 and height in bytes 22 and 23, high
		// byte first. Png(4, 8) sets png[19] to 4 and png[23] to 8, and the rest stay zero.
		png[18] = (byte)(width >> 8); png[19] = (byte)width; png[22] = (byte)(height >> 8); png[23] = (byte)height;
		return png;
	}

	/// <summary>
	/// Per-vertex offsets for the triangle's three vertices: y along the first vertex's Y and the
	/// third vertex's Z.
	/// </summary>
	static Vector3[] Deltas(float y) { return new[] { new Vector3(0, y, 0), Vector3.zero, new Vector3(0, 0, y) }; }

	[Fact]
	public void ModelSavesAndLoadsBackWithMeshesMaterialsCollidersAndLights()
	{
		NewStudio();
		var body = Obj("body");
		body.transform.localPosition = new Vector3(1, 2, 3);
		body.isStatic = true; body.layer = 5; body.tag = "Player";
		body.AddComponent<MeshFilter>().sharedMesh = Triangle();
		var wood = new Texture2D(2, 2) { name = "wood" };
		// The texture takes its size from the header, so the 8 checked after loading is the height
		// given to Png.
		wood.LoadImage(Png(4, 8));
		var paint = new Material(Shader.Find("Standard")) { name = "paint" };
		paint.SetTexture("_MainTex", wood);
		paint.SetTextureScale("_MainTex", new Vector2(2, 3));
		paint.SetColor("_Color", Color.red);
		// _Mode is set to 1 here; after loading, the material's render queue is checked to be
		// AlphaTest.
		paint.SetFloat("_Mode", 1);
		// The second material slot is null; only the first material is checked after loading.
		body.AddComponent<MeshRenderer>().sharedMaterials = new[] { paint, null };
		body.AddComponent<BoxCollider>().size = new Vector3(2, 4, 6);
		var arm = Obj("arm", body.transform);
		arm.transform.localRotation = Quaternion.Euler(0, 90, 0);
		var shape = Triangle();
		shape.AddBlendShapeFrame("smile", 50, Deltas(1), null, null);
		// Two frames with weights 50 and 100, so frame index 1 is the full-weight one holding
		// Deltas(2).
		shape.AddBlendShapeFrame("smile", 100, Deltas(2), null, null);
		var skin = arm.AddComponent<SkinnedMeshRenderer>();
		// The bones include the parent, so the save has to keep references between objects.
		skin.sharedMesh = shape; skin.bones = new[] { arm.transform, body.transform }; skin.quality = SkinQuality.Bone2;
		skin.sharedMaterials = new[] { paint };
		arm.AddComponent<SphereCollider>().radius = 3;
		arm.AddComponent<CapsuleCollider>().height = 5;
		var lamp = Obj("lamp");
		var light = lamp.AddComponent<Light>();
		light.type = LightType.Spot; light.range = 7; light.color = Color.blue; light.shadows = LightShadows.Soft;
		// An object marked with DestroyedMark is left out, so only arm, body and lamp come back.
		Obj("deleted").AddComponent<DestroyedMark>();
		string file = Path.Combine(Application.persistentDataPath, "model.data");

		EasySaveLoadModel.Save(file);
		// Loading replaces the scene objects, so the asserts look each one up again by ID.
		EasySaveLoadModel.Load(file);

		var loaded = SceneObjectsManager.Instance.Objects.ToDictionary(o => o.ID, o => o.gameObject);
		Assert.Equal(new[] { "arm", "body", "lamp" }, loaded.Keys.OrderBy(k => k));
		body = loaded["body"]; arm = loaded["arm"]; lamp = loaded["lamp"];
		Assert.Same(SceneObjectsManager.Instance.SceneRoot.transform, body.transform.parent);
		// The sibling order under the root is kept: body comes before lamp.
		Assert.True(body.transform.GetSiblingIndex() < lamp.transform.GetSiblingIndex());
		Assert.Same(body.transform, arm.transform.parent);
		Near(new Vector3(1, 2, 3), body.transform.localPosition);
		Near(new Vector3(0, 90, 0), arm.transform.localEulerAngles);
		Assert.True(body.isStatic); Assert.Equal(5, body.layer); Assert.Equal("Player", body.tag);
		Assert.Equal(3, body.GetComponent<MeshFilter>().sharedMesh.vertexCount);
		var material = body.GetComponent<MeshRenderer>().sharedMaterial;
		Assert.Equal("paint", material.name);
		Assert.Equal("Standard", material.shader.name);
		Assert.Equal(8, material.GetTexture("_MainTex").height);
		Assert.Equal(new Vector2(2, 3), material.GetTextureScale("_MainTex"));
		Assert.Equal(Color.red, material.GetColor("_Color"));
		Assert.Equal((int)UnityEngine.Rendering.RenderQueue.AlphaTest, material.renderQueue);
		Assert.Equal(new Vector3(2, 4, 6), body.GetComponent<BoxCollider>().size);
		skin = arm.GetComponent<SkinnedMeshRenderer>();
		// The renderer and the skin share one material instance after loading, as they did before
		// saving.
		Assert.Same(material, skin.sharedMaterial);
		Assert.Equal(new[] { arm.transform, body.transform }, skin.bones);
		Assert.Equal(SkinQuality.Bone2, skin.quality);
		Assert.Equal("smile", skin.sharedMesh.GetBlendShapeName(0));
		Assert.Equal(100f, skin.sharedMesh.GetBlendShapeFrameWeight(0, 1));
		var deltas = new Vector3[3];
		skin.sharedMesh.GetBlendShapeFrameVertices(0, 1, deltas, null, null);
		Assert.Equal(Deltas(2), deltas);
		Assert.Equal(3f, arm.GetComponent<SphereCollider>().radius);
		Assert.Equal(5f, arm.GetComponent<CapsuleCollider>().height);
		light = lamp.GetComponent<Light>();
		Assert.Equal(LightType.Spot, light.type); Assert.Equal(7f, light.range); Assert.Equal(Color.blue, light.color); Assert.Equal(LightShadows.Soft, light.shadows);
	}

	// The older model layouts, as their writers laid them out: 1.0 (objects one by one), 1.2 (Easy
	// Save's own materials and their blend modes), 1.4 (colliders) and 1.5 (the per-object material
	// writer that is still in the code).
	[Fact]
	public void OlderModelVersionsLoad()
	{
		NewStudio();
		var temp = new GameObject("temp");
		temp.transform.localPosition = new Vector3(0, 1, 0);
		var box = temp.AddComponent<BoxCollider>();
		box.size = new Vector3(3, 3, 3);
		var glass = new Material(Shader.Find("Standard")) { name = "glass" };
		string file = Path.Combine(Application.persistentDataPath, "old.data");
		// The values each old layout writes first for an object: the temp transform, then fixed
		// id, flag, tag, number and name values.
		Action<ES2Writer> objectEntry = w => { w.Write(temp.transform); w.Write("a"); w.Write(false); w.Write("Untagged"); w.Write(0); w.Write("a"); w.Write(true); w.Write(true); };
		// Writes the version string, an object count of 1 and the layout's body, then loads the
		// file. The loaded object must have temp's position, a triangle and a material named from
		// the body's names array, not glass's own name.
		Func<string, Action<ES2Writer>, GameObject> load = (version, body) =>
		{
			using (var w = ES2Writer.Create(file))
			{
				w.Write(version);
				w.Write(1);
				body(w);
				w.Save(false);
			}
			EasySaveLoadModel.Load(file);
			var a = SceneObjectsManager.Instance.Objects.Single(o => o.ID == "a").gameObject;
			Near(new Vector3(0, 1, 0), a.transform.localPosition);
			Assert.Equal(3, a.GetComponent<MeshFilter>().sharedMesh.vertexCount);
			Assert.Equal("old " + version, a.GetComponent<MeshRenderer>().sharedMaterial.name);
			return a;
		};

		load("1.0", w => { objectEntry(w); w.Write(false); w.Write(true); w.Write(Triangle()); w.Write(true); w.Write(new[] { glass }); w.Write(new[] { "old 1.0" }); });
		var v12 = load("1.2", w =>
		{
			objectEntry(w);
			// Version 1.2 adds a blend-mode array holding 3; the loaded material is then checked
			// for the _ALPHAPREMULTIPLY_ON keyword.
			w.Write(true); w.Write(1); w.Write("a"); w.Write(Triangle()); w.Write(true); w.Write(new[] { glass }); w.Write(new[] { "old 1.2" }); w.Write(new[] { 3 });
			w.Write(false);
		});
		Assert.True(v12.GetComponent<MeshRenderer>().sharedMaterial.IsKeywordEnabled("_ALPHAPREMULTIPLY_ON"));
		var v14 = load("1.4", w =>
		{
			objectEntry(w);
			// Version 1.4 wraps the material in SceneStudioMaterial and adds a collider section
			// carrying the box, whose size comes back as 3,3,3.
			w.Write(true); w.Write(1); w.Write("a"); w.Write(Triangle()); w.Write(true); w.Write(new[] { new SceneStudioMaterial(glass) }); w.Write(new[] { "old 1.4" });
			w.Write(false);
			w.Write(true); w.Write(1); w.Write("a"); w.Write(box);
			w.Write(false); w.Write(false);
		});
		Assert.Equal(new Vector3(3, 3, 3), v14.GetComponent<BoxCollider>().size);

		UnityEngine.Object.DestroyImmediate(temp);
		// temp is destroyed and the scene cleared so the 1.5 writer sees only a15.
		SceneObjectsManager.Instance.Clear();
		var a15 = Obj("a");
		a15.AddComponent<MeshFilter>().sharedMesh = Triangle();
		a15.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(glass) { name = "old 1.5" } };
		a15.AddComponent<Light>().range = 4;
		// Save_1 is private and static, so it is reached by reflection with the file and the scene
		// root; Load then reads what it wrote, light range included.
		typeof(EasySaveLoadModel).GetMethod("Save_1", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { file, SceneObjectsManager.Instance.SceneRoot });
		EasySaveLoadModel.Load(file);
		var v15 = SceneObjectsManager.Instance.Objects.Single().gameObject;
		Assert.Equal("old 1.5", v15.GetComponent<MeshRenderer>().sharedMaterial.name);
		Assert.Equal(4f, v15.GetComponent<Light>().range);
	}

	[Fact]
	public void ProjectFilesSaveAsJsonAndLoadBackEqual()
	{
		NewStudio();
		var box = Obj("box");
		var lamp = Obj("lamp", box.transform);
		box.transform.localPosition = new Vector3(1, 0, 0);
		var page = PageManager.Instance;
		// Page values with a caret, a space and a leading "./" must come back unchanged.
		page.PageName = "Heart^Fig 3"; page.ModelName = "heart"; page.MarkerName = "marker.jpg"; page.SortingName = "2"; page.CoverName = "./cover.png";
		ProjectFilesManager.Instance.RegisterFile("notes.txt");
		var marker = ComponentManager<MarkerData>.Instance.Add(box);
		marker.MarkerType = "image"; marker.OriginalSize = new Vector2(4, 3); marker.Size = new Vector2(2, 1.5f);
		var point = ComponentManager<PointData>.Instance.Add(lamp);
		point.Description = "bulb"; point.ImagePath.Add("a.png"); point.AudioPath.Add("b.mp3"); point.MoviePath.Add("c.mp4");
		ComponentManager<RoamingServiceData>.Instance.Add(box);
		ComponentManager<DefaultTransformData>.Instance.Add(lamp);
		ComponentManager<ViewPortData>.Instance.Add(box);
		var clip = new AnimationClipData();
		clip.curves.Add(new AnimationClipCurveData
		{
			relativePath = "", propertyName = "m_LocalPosition.x", type = "UnityEngine.Transform",
			curve = new AnimationCurveData { postWrapMode = WrapMode.Loop, keys = { new KeyframeData { time = 0, value = 0 }, new KeyframeData { time = 1, value = 5, inTangent = 1 } } }
		});
		AnimationManager.Instance.AddAnimationClipData("spin", clip);
		// The clip is registered as "spin" with box, but after loading it is found as
		// "AnimatoinClip/box.clip", spelled as the code spells it.
		AnimationManager.Instance.RegisterAnimationClipData("spin", "box");
		var timeline = new TimelineItemDescription { Name = "intro", ImagePath = "intro.png" };
		var group = new KeyframeItemDescription();
		group.Animations.Add(new TransformTweenAnimationDescription { Target = box.transform, Duration = 2, TargetPosition = new Vector3(0, 1, 0), TargetRotation = new Vector3(0, 45, 0), TargetScale = new Vector3(2, 2, 2), TransformType = DG.Tweening.Ease.InOutSine });
		group.Animations.Add(new ToggleActiveAnimationDescription { Target = lamp.transform, Active = false });
		group.Animations.Add(new PlayAudioAnimationDescription { Path = "a.mp3", Loop = true, Duration = 3 });
		group.Animations.Add(new PlayVideoAnimationDescription { Path = "v.mp4", Duration = 4 });
		group.Animations.Add(new PlayContextAnimationDescription { Text = "hello", Duration = 5 });
		group.Animations.Add(new PlayBundleAnimationDescription { Target = box.GetComponent<ObjectData>(), TotalTime = 6, DelayTime = 0.5f, StartTime = 1, Speed = 2, DurationTime = 2 });
		timeline.Groups.Add(group);
		TimelinesManager.Instance.Timelines.Add(timeline);
		// box moves after the timeline was built; it comes back at (9,9,9), while the timeline's
		// recorder holds (1,0,0).
		box.transform.localPosition = new Vector3(9, 9, 9);
		string dir = SaveProject();

		NewStudio().Load(dir);
		// The box's Animation component appears only after further frames, so loading counts as
		// finished once it exists.
		RunUntil(() => SceneObjectsManager.Instance.Objects.Single(o => o.ID == "box").GetComponent<Animation>() != null);

		var objects = SceneObjectsManager.Instance.Objects.ToDictionary(o => o.ID, o => o.gameObject);
		box = objects["box"]; lamp = objects["lamp"];
		Near(new Vector3(9, 9, 9), box.transform.localPosition);
		page = PageManager.Instance;
		Assert.Equal(new[] { "Heart^Fig 3", "heart", "marker.jpg", "2", "./cover.png" }, new[] { page.PageName, page.ModelName, page.MarkerName, page.SortingName, page.CoverName });
		// Only notes.txt was registered, but after loading the list also holds the marker's file
		// name, after notes.txt.
		Assert.Equal(new[] { "notes.txt", "marker.jpg" }, ProjectFilesManager.Instance.ProjectFiles);
		marker = ComponentManager<MarkerData>.Instance.SelectAll(true).Single();
		Assert.Same(box, marker.gameObject);
		Assert.Equal("image", marker.MarkerType); Assert.Equal(new Vector2(4, 3), marker.OriginalSize); Assert.Equal(new Vector2(2, 1.5f), marker.Size);
		point = lamp.GetComponent<PointData>();
		Assert.Equal("bulb", point.Description);
		Assert.Equal(new[] { "a.png", "b.mp3", "c.mp4" }, point.ImagePath.Concat(point.AudioPath).Concat(point.MoviePath));
		Assert.NotNull(box.GetComponent<RoamingServiceData>());
		Assert.NotNull(lamp.GetComponent<DefaultTransformData>());
		Assert.NotNull(box.GetComponent<ViewPortData>());

		const string clipName = "AnimatoinClip/box.clip";
		Assert.Equal(new[] { "box" }, AnimationManager.Instance.GetRegisteredObjects(clipName));
		var curve = AnimationManager.Instance.GetAnimationClipData(clipName).curves.Single();
		Assert.Equal(new object[] { "", "m_LocalPosition.x", "UnityEngine.Transform", WrapMode.Loop }, new object[] { curve.relativePath, curve.propertyName, curve.type, curve.curve.postWrapMode });
		Assert.Equal(new[] { 0f, 0f, 1f, 5f, 1f }, new[] { curve.curve.keys[0].time, curve.curve.keys[0].value, curve.curve.keys[1].time, curve.curve.keys[1].value, curve.curve.keys[1].inTangent });
		Assert.NotNull(box.GetComponent<Animation>()[AnimationManager.Instance.ClipName]);

		timeline = TimelinesManager.Instance.Timelines.Single();
		Assert.Equal("intro", timeline.Name); Assert.Equal("intro.png", timeline.ImagePath);
		Near(new Vector3(1, 0, 0), timeline.Recorder.Recorders.Single(r => r.Transform == box.transform).LocalPosition);
		var items = timeline.Groups.Single().Animations;
		var tween = (TransformTweenAnimationDescription)items[0];
		Assert.Same(box.transform, tween.Target);
		Assert.Equal(2f, tween.Duration);
		Assert.Equal(new[] { new Vector3(0, 1, 0), new Vector3(0, 45, 0), new Vector3(2, 2, 2) }, new[] { tween.TargetPosition, tween.TargetRotation, tween.TargetScale });
		Assert.Equal(DG.Tweening.Ease.InOutSine, (DG.Tweening.Ease)tween.TransformType);
		var toggle = (ToggleActiveAnimationDescription)items[1];
		Assert.Same(lamp.transform, toggle.Target); Assert.False(toggle.Active);
		var audio = (PlayAudioAnimationDescription)items[2];
		Assert.Equal(new object[] { "a.mp3", true, 3f }, new object[] { audio.Path, audio.Loop, audio.Duration });
		var video = (PlayVideoAnimationDescription)items[3];
		// Loop was never set on the video item, so it comes back false.
		Assert.Equal(new object[] { "v.mp4", false, 4f }, new object[] { video.Path, video.Loop, video.Duration });
		var text = (PlayContextAnimationDescription)items[4];
		Assert.Equal(new object[] { "hello", 5f }, new object[] { text.Text, text.Duration });
		var bundle = (PlayBundleAnimationDescription)items[5];
		Assert.Same(box.GetComponent<ObjectData>(), bundle.Target);
		Assert.Equal(new[] { 6f, 0.5f, 1f, 2f, 2f }, new[] { bundle.TotalTime, bundle.DelayTime, bundle.StartTime, bundle.Speed, bundle.DurationTime });
	}

	static string ClipJson(string id, float value)
	{
		// One curve on m_LocalPosition.y with keys (0,0) and (1,value); id names the object the
		// clip gets registered to.
		return "{\"version\":\"1.0\",\"id\":\"" + id + "\",\"animationClipCurveDatas\":[{\"path\":\"\",\"propertyName\":\"m_LocalPosition.y\",\"type\":\"UnityEngine.Transform\","
			+ "\"curve\":{\"keys\":[{\"time\":0,\"value\":0},{\"time\":1,\"value\":" + value + "}],\"postWrapMode\":8,\"preWrapMode\":8}}]}";
	}

	// Many clips parsed at once on pool threads: every one arrives, and the load is reported once,
	// on the main thread, after the last.
	[Fact]
	public void ClipsParsedOnWorkerThreadsAreHandedToTheMainThreadOnce()
	{
		NewStudio();
		var parser = ThreadToParse.Instance;
		int calls = 0, thread = -1, main = Thread.CurrentThread.ManagedThreadId;
		parser.OnAnimationLoaded += () => { calls++; thread = Thread.CurrentThread.ManagedThreadId; };
		const int count = 40;

		// Count is set before any clip is queued; clip i is registered to obj i and its last key
		// holds i.
		parser.Count = count;
		for (int i = 0; i < count; i++)
			parser.ThreadAnimationClip(new ThreadToParse.ClipParseData("clip" + i, Encoding.UTF8.GetBytes(ClipJson("obj" + i, i))));
		RunUntil(() => calls > 0);
		// One more frame after the report shows that no second report follows.
		Engine.Frame();

		Assert.Equal(1, calls);
		Assert.Equal(main, thread);
		// ClipFinish reads false again after the single report.
		Assert.False(parser.ClipFinish);
		Assert.Equal(count, AnimationManager.Instance.AnimationClipNames.Length);
		Assert.Equal(new[] { "obj7" }, AnimationManager.Instance.GetRegisteredObjects("clip7"));
		Assert.Equal(7f, AnimationManager.Instance.GetAnimationClipData("clip7").curves[0].curve.keys[1].value);
	}

	[Fact]
	public void PreviewPlaysATimelineStepAGroupAndAnItemOverFrames()
	{
		NewStudio();
		var box = Obj("box");
		var lamp = Obj("lamp");
		var clip = new AnimationClip { legacy = true };
		// Tangents of 4 on both keys make x rise along x = 4t from 0 to 4 over one second.
		clip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0, 0, 4, 4), new Keyframe(1, 4, 4, 4)));
		var animation = box.AddComponent<Animation>();
		animation.AddClip(clip, AnimationManager.Instance.ClipName);
		var timeline = new TimelineItemDescription();
		var tween = new TransformTweenAnimationDescription { Target = box.transform, Duration = 0.2f, TargetPosition = new Vector3(0, 3, 0), TargetScale = new Vector3(2, 2, 2) };
		var first = new KeyframeItemDescription();
		first.Animations.Add(tween);
		first.Animations.Add(new ToggleActiveAnimationDescription { Target = lamp.transform, Active = false });
		var second = new KeyframeItemDescription();
		// The second group plays the box's clip from 0.5 s for 0.2 s at speed 1.
		second.Animations.Add(new PlayBundleAnimationDescription { Target = box.GetComponent<ObjectData>(), TotalTime = 1, StartTime = 0.5f, Speed = 1, DurationTime = 0.2f });
		second.Animations.Add(new PlayContextAnimationDescription { Text = "caption" });
		timeline.Groups.Add(first);
		timeline.Groups.Add(second);
		TimelinesManager.Instance.Timelines.Add(timeline);
		box.transform.localPosition = new Vector3(7, 7, 7);
		var preview = PreviewManager.Instance;
		bool done = false;
		var started = DateTime.Now;

		preview.PreviewSceneStepData(0, () => done = true);
		Assert.True(preview.isOnPreview);
		// Starting the preview sets box to the origin and applies the first group's toggle at
		// once, before any frame runs.
		Near(Vector3.zero, box.transform.localPosition);
		Assert.False(lamp.activeSelf);
		RunUntil(() => done);

		// The 0.2 s tween group followed by the 0.2 s clip group takes at least 0.4 s.
		Assert.True(DateTime.Now - started >= TimeSpan.FromSeconds(0.4));
		Assert.False(preview.isOnPreview);
		Assert.Equal(3f, box.transform.localPosition.y, 3);
		// y is 3 from the tween; x comes from the clip sampled between 0.5 and 0.7 s, about 2 to
		// 2.8 by x = 4t.
		Assert.InRange(box.transform.localPosition.x, 2f, 4f);
		Assert.False(animation.isPlaying);

		bool shown = false;
		preview.PreviewAnimationData(new ToggleActiveAnimationDescription { Target = lamp.transform, Active = true }, () => shown = true);
		Assert.True(lamp.activeSelf);
		Assert.False(shown);
		Engine.Frame();
		// The toggle takes effect at once, but the callback runs only on the next frame.
		Assert.True(shown);

		// Applying a group sets its end state at once: box at (0,3,0) and lamp off.
		preview.ApplyAnimationGroupData(first);
		Near(new Vector3(0, 3, 0), box.transform.localPosition);
		Assert.False(lamp.activeSelf);
	}

	[Fact]
	public void ImportBundleInstantiatesItsModelsAndRegistersTheirClip()
	{
		NewStudio();
		string dir = TestApp.NewFolder();
		string bundle = Path.Combine(dir, "car.bundle");
		// The bundle is a zip with one prefab entry: Car, with ObjectData id "car" and an
		// Animator, and a child Body with a mesh and a Standard material named Paint.
		using (var zip = ZipFile.Open(bundle, ZipArchiveMode.Create))
		using (var entry = new StreamWriter(zip.CreateEntry("Car.prefab").Open()))
			entry.Write(@"{""name"":""Car"",""components"":[{""type"":""ObjectData"",""id"":""car""},{""type"":""Animator""}],
				""children"":[{""name"":""Body"",""position"":{""x"":0,""y"":1,""z"":0},""components"":[{""type"":""MeshFilter""},
				{""type"":""MeshRenderer"",""sharedMaterials"":[{""name"":""Paint"",""shader"":""Standard""}]}]}]}");
		// anim.txt beside the bundle holds a clip for object id "car" whose last key is 2.
		File.WriteAllText(Path.Combine(dir, "anim.txt"), ClipJson("car", 2));
		var imported = new List<GameObject>();
		bool started = false, ended = false;
		var importer = ImportBundle.Instance;

		// ImportBundles runs as a coroutine on the importer, with start and end callbacks and a
		// callback for each instance.
		importer.StartCoroutine(importer.ImportBundles(new List<string> { bundle }, () => started = true, () => ended = true, imported.Add));
		RunUntil(() => ended);

		Assert.True(started);
		var car = imported.Single();
		Assert.Equal("Car(Clone)", car.name);
		Assert.True(car.activeInHierarchy);
		Assert.Equal("car", car.GetComponent<ObjectData>().ID);
		var body = car.transform.Find("Body");
		Near(new Vector3(0, 1, 0), body.localPosition);
		Assert.Equal("Paint", body.GetComponent<MeshRenderer>().sharedMaterial.name);
		Assert.Same(Shader.Find("Standard"), body.GetComponent<MeshRenderer>().sharedMaterial.shader);
		// The clip is registered under the instance's name, "Car(Clone)", for the object id car.
		Assert.Equal(new[] { "car" }, AnimationManager.Instance.GetRegisteredObjects("Car(Clone)"));
		Assert.Equal(2f, AnimationManager.Instance.GetAnimationClipData("Car(Clone)").curves[0].curve.keys[1].value);
	}

	[Fact]
	public void CameraImageMeshToolsAndRecorderDoTheirWork()
	{
		NewStudio();
		var camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 1, -10);
		var reader = new GameObject("Reader").AddComponent<CameraImageReader>();
		reader.TargetCamera = camera;
		var images = new List<Texture2D>();

		reader.TakeImage(images.Add);
		reader.TakeImage(images.Add);
		// Both requests made before a frame share one capture, so only one child is added to the
		// camera.
		Assert.Equal(1, camera.transform.childCount);
		Engine.Frame();

		Assert.Equal(2, images.Count);
		Assert.Same(images[0], images[1]);
		Assert.Equal(new[] { Screen.width, Screen.height }, new[] { images[0].width, images[0].height });
		// After the frame both callbacks have the same screen-sized texture, and the child has
		// been removed.
		Assert.Equal(0, camera.transform.childCount);

		var model = new GameObject("Model");
		var part = new GameObject("Part");
		part.transform.SetParent(model.transform, false);
		part.transform.localPosition = new Vector3(4, 0, 0);
		// The collider's mesh spans -1 to 1 on each axis, and the part sits 4 along x.
		part.AddComponent<MeshCollider>().sharedMesh = new Mesh { vertices = new[] { -Vector3.one, Vector3.one } };

		MeshTools.MoveMesh(model.transform, new Vector3(0, 5, 0), Vector3.one);

		var bounds = part.GetComponent<MeshCollider>().bounds;
		// After MoveMesh, the collider's bounds are centred at (0,5,0) with size one, the values
		// passed in.
		Near(new Vector3(0, 5, 0), bounds.center);
		Near(Vector3.one, bounds.size);

		// The recorder captures model and part when it is built; copy takes that state before
		// Record captures the moved, inactive state.
		var recorder = new ObjectsRecorder(new[] { model.transform, part.transform });
		var start = model.transform.localPosition;
		model.transform.localPosition = new Vector3(8, 8, 8);
		part.SetActive(false);
		var copy = new ObjectsRecorder();
		copy.CopyFrom(recorder);
		recorder.Record();

		copy.Apply();
		// copy.Apply brings back the first state and recorder.Apply the second, so CopyFrom leaves
		// the two with separate data.
		Near(start, model.transform.localPosition);
		Assert.True(part.activeSelf);
		recorder.Apply();
		Near(new Vector3(8, 8, 8), model.transform.localPosition);
		Assert.False(part.activeSelf);
	}
}
