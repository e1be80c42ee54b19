// The BraraRo resource tree: a new prepared tree, a project with a scene saved and loaded back
// from file:// and http://, the scene's references, delete and unload, the
// look-ups, timelines, the Test/ components and _pageInfo.json; then the
// strategy factory's choice, the 4.0 readers and the error paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using BraraRo.IV.Common;
using BraraRo.IV.ResourceTree;
using BraraRo.IV.ResourceTree.IO;
using BraraRo.IV.RuntimeData;
using BraraRo.IV.Test;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests that build, save or load call NewPlayer first, so engine state and the data folder
/// start fresh. Studio builds one project that the save, load, look-up and timeline tests all check
/// against, and AssertSameProject compares a loaded copy with it value by value.
/// </summary>
public class BraraRoTests
{
	// A 3x2 PNG as far as its header goes: enough for a texture's size.
	static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 3, 0, 0, 0, 2, 8, 6, 0, 0, 0, 1, 2, 3, 4 };

	// The project the tests save: a scene whose root holds a box (mesh with a blend shape, a textured
	// material, a collider, an animation, custom data of several types) and a lamp, and a timeline
	// step with a tween, an active, a model and a custom item.
	class Studio
	{
		/// <summary>
		/// A folder from TestApp.NewFolder; the project file, its resources and the files/
		/// subfolder that Save writes all sit inside it.
		/// </summary>
		public string Dir;
		/// <summary>
		/// These references stay on the fixture so asserts can compare loaded values with the
		/// originals, or test that a look-up returns the same instance.
		/// </summary>
		public ProjectResource Project;
		public SceneResource Scene;
		/// <summary>
		/// Box hangs under Root and Lamp under Box, so loaded trees are searched with the paths
		/// "box" and "box/lamp".
		/// </summary>
		public GameObject Root, Box, Lamp;
		public MeshResource Mesh;
		public MaterialResource Material;
		public TextureResource Texture;
		public AnimationResource Clip;
		public ObjectCustomDataTemplateResource Template;
		public FileResource Cover;

		/// <summary>
		/// Build only creates objects in memory and writes nothing until Save. projectFile is
		/// relative to Dir: the page-info test passes "Solar/solar.studio" to put the project one
		/// folder down.
		/// </summary>
		public static Studio Build(string projectFile = "demo.studio")
		{
			var s = new Studio { Dir = TestApp.NewFolder() };
			s.Project = new ProjectResource { Uri = new Uri(Path.Combine(s.Dir, projectFile)) };
			// The folders indexed below ("studio", then "textures", "materials" and so on) come
			// from this call, so it has to run before any node is added.
			s.Project.CreatePreparedTree();
			s.Project.ProjectData.UnitScale = "cm";
			// The file-load test expects "4.1.2" back, while the 4.0-reader test expects an empty
			// EditorVersion after loading.
			s.Project.ProjectData.EditorVersion = "4.1.2";
			ContainerNode studio = s.Project.Resources["studio"];

			var texture = new Texture2D(2, 2) { name = "wood" };
			// The texture is created 2x2, but LoadImage takes its size from the PNG data.
			// AssertSameProject expects a width of 3 and re-encoded bytes equal to Png.
			texture.LoadImage(Png);
			s.Texture = new TextureResource { Name = "wood", Texture2D = texture };
			studio["textures"].Nodes.Add(s.Texture);

			var material = new Material(Shader.Find("Standard"));
			material.SetTexture("_MainTex", texture);
			material.SetTextureOffset("_MainTex", new Vector2(0.25f, 0.5f));
			material.SetTextureScale("_MainTex", new Vector2(2, 3));
			material.SetColor("_Color", new Color(0.1f, 0.2f, 0.3f, 0.4f));
			material.SetFloat("_Glossiness", 0.7f);
			// AssertSameProject expects the loaded material's render queue to equal
			// RenderQueue.AlphaTest when _Mode is 1 here.
			material.SetFloat("_Mode", 1);
			s.Material = new MaterialResource { Name = "woodMat", Material = material };
			studio["materials"].Nodes.Add(s.Material);

			var mesh = new Mesh { name = "quad" };
			mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0) };
			mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
			// Two submeshes of one triangle each match the two material slots on the renderer. The
			// second triangle {2, 1, 3} is read back to check that submesh indices survive.
			mesh.subMeshCount = 2;
			mesh.SetTriangles(new[] { 0, 1, 2 }, 0);
			mesh.SetTriangles(new[] { 2, 1, 3 }, 1);
			// The blend shape moves only vertices 0 and 3. Normals and tangents are null, and the
			// delta of vertex 3 (Vector3.one) is read back after load.
			mesh.AddBlendShapeFrame("smile", 100f, new[] { Vector3.up, Vector3.zero, Vector3.zero, Vector3.one }, null, null);
			s.Mesh = new MeshResource { Name = "quad", Mesh = mesh };
			studio["imports"].Nodes.Add(s.Mesh);

			s.Clip = new AnimationResource { Name = "rise" };
			// An empty relative path makes the curve animate the object that holds the Animation,
			// here the box.
			s.Clip.ClipData.RelativePaths.Add("");
			s.Clip.ClipData.Types.Add("UnityEngine.Transform");
			s.Clip.ClipData.PropertyNames.Add("m_LocalScale.y");
			// Both keys have tangent 2 and the slope (4 - 0) / (2 - 0) is also 2, so the scale y
			// follows 2t. A model item that starts at 1 s and runs 0.3 s moves it from 2 to 2.6,
			// inside the 2 to 3 range the timeline test checks.
			s.Clip.ClipData.Curves.Add(new AnimationCurveData(new KeyframeData { Time = 0, Value = 0, OutTangent = 2 }, new KeyframeData { Time = 2, Value = 4, InTangent = 2 }));
			// The clip is built from ClipData. After a scene load the resource keeps its clip, but
			// its ClipData curves come back empty, as one test asserts.
			s.Clip.Clip = s.Clip.ClipData.GetClip();
			studio["imports"].Nodes.Add(s.Clip);

			var template = new CustomDataTemplate { Name = "info", Description = "about an object" };
			// AssertSameProject reads this field's default "untitled" through Defines[0], so the
			// order of Defines matters.
			template.Defines.Add(new CustomFieldTemplate<string>("shown as title", "title", "untitled"));
			var level = new EnumFieldTemplate<float>("difficulty", "level", 1f);
			// The options are read back after load as the pairs "easy", 1 and "hard", 2, in this
			// order.
			level.SetOptions(new ICustomField[] { new CustomField<float> { Name = "easy", Value = 1f }, new CustomField<float> { Name = "hard", Value = 2f } });
			template.Defines.Add(level);
			s.Template = new ObjectCustomDataTemplateResource { Name = "info", CustomDataTemplate = template };
			// The look-up test finds this node by its base type CustomDataTemplateResource and
			// expects GetNodeParent to return the templates/object folder.
			studio["templates"]["object"].Nodes.Add(s.Template);

			// The node is added before its file exists; Save writes files/cover.png before saving
			// the project.
			s.Cover = new FileResource { Name = "cover.png", Uri = new Uri(Path.Combine(s.Dir, "files", "cover.png")) };
			studio["files"].Nodes.Add(s.Cover);

			s.Root = new GameObject("Main");
			var sceneData = s.Root.AddComponent<SceneData>();
			// Root carries the SceneData that the SceneResource below wraps, and every saved
			// object carries an ObjectData, whose Guid ties records and references to it.
			s.Root.AddComponent<BraraRo.IV.RuntimeData.ObjectData>();
			s.Box = new GameObject("box");
			s.Box.transform.SetParent(s.Root.transform, false);
			// This position is not asserted on the loaded box directly. It is checked through the
			// timeline step's record, which the step constructor below takes from the current
			// transforms.
			s.Box.transform.localPosition = new Vector3(1, 0, 2);
			s.Box.transform.localRotation = Quaternion.Euler(0, 90, 0);
			s.Box.transform.localScale = new Vector3(2, 2, 2);
			var boxData = s.Box.AddComponent<BraraRo.IV.RuntimeData.ObjectData>();
			s.Box.AddComponent<MeshFilter>().sharedMesh = mesh;
			// The second slot is left null on purpose of the test's check: after load the array
			// must still have length 2 with a null at index 1.
			s.Box.AddComponent<MeshRenderer>().sharedMaterials = new[] { material, null };
			var collider = s.Box.AddComponent<BoxCollider>();
			collider.size = new Vector3(1, 2, 3);
			collider.isTrigger = true;
			var animation = s.Box.AddComponent<Animation>();
			animation.clip = s.Clip.Clip;
			// AssertSameProject reads the "Default" state, whose length of 2 s equals the time of
			// the clip's last key.
			animation.AddClip(s.Clip.Clip, "Default");
			s.Lamp = new GameObject("lamp");
			s.Lamp.transform.SetParent(s.Box.transform, false);
			var lampData = s.Lamp.AddComponent<BraraRo.IV.RuntimeData.ObjectData>();
			var light = s.Lamp.AddComponent<Light>();
			light.type = LightType.Spot;
			light.color = new Color(1, 0.5f, 0.25f, 1);
			light.intensity = 2.5f;
			light.spotAngle = 45f;

			// The fields cover a string, a float, a Vector3, a Color, a resource, a list and
			// another object's ObjectData. After load, the texture and lamp fields must be the
			// very instances in the loaded tree and scene (Assert.Same).
			var info = new CustomData { Name = "info", Template = template };
			info.Fields.Add(new CustomField<string> { Name = "title", Value = "A box" });
			// The value 2 equals the "hard" option of the template's level field.
			info.Fields.Add(new CustomField<float> { Name = "level", Value = 2f });
			info.Fields.Add(new CustomField<Vector3> { Name = "offset", Value = new Vector3(1, 2, 3) });
			info.Fields.Add(new CustomField<Color> { Name = "tint", Value = Color.red });
			info.Fields.Add(new CustomField<TextureResource> { Name = "picture", Value = s.Texture });
			info.Fields.Add(new CustomField<ObservableList<string>> { Name = "tags", Value = new[] { "a", "b" }.ToObservableList(true) });
			info.Fields.Add(new CustomField<BraraRo.IV.RuntimeData.ObjectData> { Name = "light", Value = lampData });
			boxData.CustomDataList.Add(info);

			// The step records the transforms under Root when it is built, keyed by ObjectData
			// Guid. The box's (1, 0, 2) is what a preview restores; an object added after this
			// line would have no record.
			var step = new AnimationStepData(s.Root) { Name = "intro" };
			var group = new AnimationGroupData { Name = "first" };
			// Item order is asserted by index after load: move, off, rise, hello. Within the group
			// the tween moves the box to (5, 0, 0) in 0.3 s and the model item plays "rise" from 1
			// s for 0.3 s.
			group.Animations.Add(new TweenAnimationItemData
			{
				Name = "move", Target = s.Box.transform, PositionActive = true, Duration = 0.3f,
				TargetPosition = new Vector3(5, 0, 0), TransformationType = DG.Tweening.Ease.Linear
			});
			group.Animations.Add(new ActiveAnimationItemData { Name = "off", Target = s.Lamp.transform, Active = false });
			group.Animations.Add(new ModelAnimationItemData { Name = "rise", Target = s.Box.transform, TotalTime = 2, StartTime = 1, Speed = 1, DurationTime = 0.3f });
			var custom = new CustomData { Name = "info", Template = template };
			custom.Fields.Add(new CustomField<string> { Name = "title", Value = "say hello" });
			group.Animations.Add(new CustomAnimationItemData { Name = "hello", AnimationCustomData = custom });
			step.Groups.Add(group);
			var second = new AnimationGroupData { Name = "second" };
			// With TransformType Offset, the timeline test expects the box back at Euler(0, 90, 0)
			// when the preview ends, so the 360° turn is taken from the start rotation.
			second.Animations.Add(new TweenAnimationItemData
			{
				Name = "turn", Target = s.Box.transform, RotationActive = true, Duration = 0.2f, TransformType = TweenAnimationItemData.CoordinateSystemType.Offset,
				TargetRotation = new Vector3(0, 360, 0), TransformationType = DG.Tweening.Ease.Linear
			});
			step.Groups.Add(second);
			sceneData.TimelineData.SceneTimelineData.Add(step);

			// The resource wraps the live SceneData, so saving reads the GameObjects under Root as
			// they are at that moment.
			s.Scene = new SceneResource { Name = "Main", SceneData = sceneData };
			studio["scenes"].Nodes.Add(s.Scene);
			return s;
		}

		public void Save()
		{
			// File.WriteAllBytes does not create folders, so files/ is made first.
			Directory.CreateDirectory(Path.Combine(Dir, "files"));
			File.WriteAllBytes(Path.Combine(Dir, "files", "cover.png"), Png);
			// The file test shows that this raises the project's OnSave before the scene's.
			Project.SaveAll();
		}
	}

	/// <summary>
	/// Drives the engine one frame at a time, with a 5 ms sleep, until done holds or the wall-clock
	/// limit passes. The final assert fails with "timed out" if done is still false. Callbacks in
	/// these tests are awaited this way.
	/// </summary>
	static void Until(Func<bool> done, double seconds = 10)
	{
		var end = DateTime.Now.AddSeconds(seconds);
		while (!done() && DateTime.Now < end)
		{
			Engine.Frame();
			Thread.Sleep(5);
		}
		Assert.True(done(), "timed out");
	}

	static void NewPlayer()
	{
		Engine.Reset();
		// Each test gets its own data folder; the HTTP test later looks for its download in
		// Application.temporaryCachePath.
		Application.DataFolder = TestApp.NewFolder();
	}

	/// <summary>
	/// Load starts the read and WaitResource registers a callback for its Result; the helper waits
	/// for it, then requires success before the tree is used.
	/// </summary>
	static ProjectResource LoadProject(Uri uri)
	{
		var project = new ProjectResource { Uri = uri };
		project.Load();
		Result result = null;
		project.WaitResource(r => result = r);
		Until(() => result != null);
		Assert.True(result.success);
		return project;
	}

	/// <summary>
	/// The scene is found by name under studio/scenes and loaded against the project's own tree, so
	/// referenced resources resolve to nodes of that tree. Unlike LoadProject, it does not check
	/// success; callers check contents.
	/// </summary>
	static SceneResource LoadScene(ProjectResource project, string name)
	{
		var scene = project.Resources["studio"]["scenes"].FindNodeByName<SceneResource>(name);
		scene.Load(project.Resources);
		Result result = null;
		scene.WaitResource(r => result = r);
		Until(() => result != null);
		return scene;
	}

	static void AssertNear(Vector3 expected, Vector3 actual)
	{
		// Allows a distance under 0.001, so (1, 0, 2) matches (1, 0, 2.0004) after float
		// arithmetic.
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " but was " + actual);
	}

	// Every value of the saved project and scene, compared with what was loaded.
	static void AssertSameProject(Studio s, ProjectResource project, SceneResource scene)
	{
		Assert.Equal("cm", project.ProjectData.UnitScale);
		// Each node becomes "type:name:guid", so the compare fails if the tree's order, a name or
		// a Guid changes.
		var names = s.Project.Resources.FindAllResourceNodes().Select(n => n.GetType().Name + ":" + n.Name + ":" + n.Guid);
		Assert.Equal(names, project.Resources.FindAllResourceNodes().Select(n => n.GetType().Name + ":" + n.Name + ":" + n.Guid));
		Assert.Equal(s.Scene.Guid, scene.Guid);

		GameObject root = scene.SceneData.Root;
		Assert.Equal("Main", root.name);
		var box = root.transform.Find("box");
		var lamp = root.transform.Find("box/lamp");
		Assert.Equal(s.Box.GetComponent<BraraRo.IV.RuntimeData.ObjectData>().Guid, box.GetComponent<BraraRo.IV.RuntimeData.ObjectData>().Guid);
		AssertNear(new Vector3(2, 2, 2), box.localScale);
		// Unity's Quaternion == allows a small tolerance, which an exact Equal would not.
		Assert.True(Quaternion.Euler(0, 90, 0) == box.localRotation);

		Mesh mesh = box.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(s.Mesh.Mesh.vertices, mesh.vertices);
		Assert.Equal(s.Mesh.Mesh.uv, mesh.uv);
		Assert.Equal(new[] { 2, 1, 3 }, mesh.GetTriangles(1));
		Assert.Equal("smile", mesh.GetBlendShapeName(0));
		Assert.Equal(100f, mesh.GetBlendShapeFrameWeight(0, 0));
		var deltas = new Vector3[4];
		// Normals and tangents are passed as null, so only the position deltas are read.
		mesh.GetBlendShapeFrameVertices(0, 0, deltas, null, null);
		Assert.Equal(Vector3.one, deltas[3]);

		Material[] materials = box.GetComponent<MeshRenderer>().sharedMaterials;
		Assert.Equal(2, materials.Length);
		Assert.Null(materials[1]);
		Material material = materials[0];
		Assert.Equal("Standard", material.shader.name);
		Assert.Equal("woodMat", material.name);
		Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.4f), material.GetColor("_Color"));
		Assert.Equal(0.7f, material.GetFloat("_Glossiness"));
		Assert.Equal(new Vector2(0.25f, 0.5f), material.GetTextureOffset("_MainTex"));
		Assert.Equal(new Vector2(2, 3), material.GetTextureScale("_MainTex"));
		Assert.Equal((int)UnityEngine.Rendering.RenderQueue.AlphaTest, material.renderQueue);
		var texture = (Texture2D)material.GetTexture("_MainTex");
		Assert.Equal(3, texture.width);
		Assert.Equal(Png, texture.EncodeToPNG());

		var collider = box.GetComponent<BoxCollider>();
		Assert.Equal(new Vector3(1, 2, 3), collider.size);
		Assert.True(collider.isTrigger);
		var light = lamp.GetComponent<Light>();
		Assert.Equal(LightType.Spot, light.type);
		Assert.Equal(new Color(1, 0.5f, 0.25f, 1), light.color);
		Assert.Equal(2.5f, light.intensity);
		Assert.Equal(2f, box.GetComponent<Animation>()["Default"].length);

		CustomData info = box.GetComponent<BraraRo.IV.RuntimeData.ObjectData>().CustomDataList.Single();
		Assert.Equal("info", info.Template.Name);
		Assert.Equal("untitled", info.Template.Defines[0].Define.Value);
		var options = ((IEnumCustomFieldTemplate)info.Template.Defines[1]).GetOptions();
		Assert.Equal(new object[] { "easy", 1f, "hard", 2f }, options.SelectMany(o => new[] { o.Name, o.Value }));
		Assert.Equal("A box", info.GetCustomField("title").Value);
		Assert.Equal(2f, info.GetCustomField("level").Value);
		Assert.Equal(new Vector3(1, 2, 3), info.GetCustomField("offset").Value);
		Assert.Equal(Color.red, info.GetCustomField("tint").Value);
		// The resource field must resolve to the node in the loaded tree, not to a separate copy.
		Assert.Same(project.Resources.FindNodeByID<TextureResource>(s.Texture.Guid), info.GetCustomField("picture").Value);
		Assert.Equal(new[] { "a", "b" }, (ObservableList<string>)info.GetCustomField("tags").Value);
		Assert.Same(lamp.GetComponent<BraraRo.IV.RuntimeData.ObjectData>(), info.GetCustomField("light").Value);

		AnimationStepData step = scene.SceneData.TimelineData.SceneTimelineData.Single();
		Assert.Equal("intro", step.Name);
		// The record is looked up by the box's ObjectData Guid, which only works because the Guid
		// survived the save.
		AssertNear(new Vector3(1, 0, 2), step.RecordDic[box.GetComponent<BraraRo.IV.RuntimeData.ObjectData>().Guid].localPosition);
		Assert.Equal(new[] { "first", "second" }, step.Groups.Select(g => g.Name));
		var items = step.Groups[0].Animations;
		var tween = (TweenAnimationItemData)items[0];
		Assert.Same(box, tween.Target);
		Assert.Equal(new Vector3(5, 0, 0), tween.TargetPosition);
		Assert.Equal(0.3f, tween.Duration);
		Assert.Equal(DG.Tweening.Ease.Linear, (DG.Tweening.Ease)tween.TransformationType);
		Assert.Equal(TweenAnimationItemData.CoordinateSystemType.Offset, ((TweenAnimationItemData)step.Groups[1].Animations[0]).TransformType);
		Assert.Same(lamp, ((ActiveAnimationItemData)items[1]).Target);
		var model = (ModelAnimationItemData)items[2];
		// The order is TotalTime, StartTime, Speed, DurationTime, as set in Build.
		Assert.Equal(new[] { 2f, 1f, 1f, 0.3f }, new[] { model.TotalTime, model.StartTime, model.Speed, model.DurationTime });
		Assert.Equal("say hello", ((CustomAnimationItemData)items[3]).AnimationCustomData.GetCustomField("title").Value);
	}

	[Fact]
	public void NewProjectGetsThePreparedTree()
	{
		var project = new ProjectResource();
		// No Uri is needed: the tree is built in memory, and the project counts as Initialized
		// afterwards.
		project.CreatePreparedTree();

		Assert.Equal(new[] { "studio", "screenshots" }, project.Resources.Nodes.Select(n => n.Name));
		// The look-up test relies on this order, where studio[1] is "materials" and index 6 is
		// past the six folders.
		Assert.Equal(new[] { "scenes", "materials", "textures", "imports", "templates", "files" }, project.Resources["studio"].Nodes.Select(n => n.Name));
		Assert.Equal(new[] { "project", "scene", "object", "timeline", "animation" }, project.Resources["studio"]["templates"].Nodes.Select(n => n.Name));
		Assert.True(project.Initialized);
	}

	[Fact]
	public void SavedProjectLoadsBackFromAFile()
	{
		NewPlayer();
		var s = Studio.Build();
		// A project-level custom data with no template, checked after load by its name.
		s.Project.ProjectData.CustomDataList.Add(new CustomData { Name = "notes" });
		var saved = new List<string>();
		s.Scene.OnSave += r => saved.Add("scene");
		s.Project.OnSave += r => saved.Add("project");
		s.Save();
		Assert.Equal(new[] { "project", "scene" }, saved);
		// The saved project file starts with this 12-byte ASCII header.
		Assert.Equal("SENSE.PRO.01", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(s.Dir, "demo.studio")), 0, 12));
		// After saving, the mesh node's Uri carries this query.
		Assert.Equal("?format=es&type=mesh", s.Mesh.Uri.Query);

		var project = LoadProject(new Uri(Path.Combine(s.Dir, "demo.studio")));
		var scene = LoadScene(project, "Main");
		AssertSameProject(s, project, scene);
		Assert.Equal("4.1.2", project.ProjectData.EditorVersion);
		Assert.Equal("notes", project.ProjectData.CustomDataList.Single().Name);
	}

	[Fact]
	public void SavedProjectLoadsBackOverHttp()
	{
		NewPlayer();
		var s = Studio.Build();
		s.Save();
		var listener = new HttpListener();
		// Random.Next excludes its upper bound, so the port is 20000 to 59999.
		int port = new Random().Next(20000, 60000);
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		// Serves files from Dir by URL path, with 404 for anything missing. Stopping the listener
		// makes GetContext throw HttpListenerException, which ends the loop; IsBackground keeps
		// the thread from holding the process open.
		var server = new Thread(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (HttpListenerException) { return; }
				// The leading slash is trimmed because Path.Combine with a rooted second path
				// would drop Dir: "/demo.studio" maps to Dir/demo.studio.
				string file = Path.Combine(s.Dir, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
				context.Response.StatusCode = File.Exists(file) ? 200 : 404;
				if (File.Exists(file)) { var data = File.ReadAllBytes(file); context.Response.OutputStream.Write(data, 0, data.Length); }
				context.Response.Close();
			}
		}) { IsBackground = true };
		server.Start();
		try
		{
			var project = LoadProject(new Uri("http://127.0.0.1:" + port + "/demo.studio"));
			var scene = LoadScene(project, "Main");
			AssertSameProject(s, project, scene);
			// Resource Uris of the loaded project point at the server under /resources/, not at
			// the local folder.
			Assert.StartsWith("http://127.0.0.1:" + port + "/resources/", project.Resources.FindNodeByName<MeshResource>("quad").Uri.ToString());
			// The downloaded project file is cached under its own name in the temporary cache
			// path.
			Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "demo.studio")));
		}
		finally { listener.Stop(); }
	}

	[Fact]
	public void SceneLoadsTheResourcesItRefersTo()
	{
		NewPlayer();
		var s = Studio.Build();
		// The scene does not refer to this mesh, so it must stay uninitialized after the scene
		// loads.
		s.Project.Resources["studio"]["imports"].Nodes.Add(new MeshResource { Name = "unused", Mesh = new Mesh() });
		// A step that recorded an object deleted since, and a custom action without a template, save and load too.
		var gone = new GameObject("gone");
		gone.transform.SetParent(s.Root.transform, false);
		gone.AddComponent<BraraRo.IV.RuntimeData.ObjectData>();
		// The step is built while "gone" still exists, so its record holds an entry for it. The
		// loaded step has one entry fewer, because the object is destroyed before saving.
		var later = new AnimationStepData(s.Root) { Name = "later" };
		UnityEngine.Object.DestroyImmediate(gone);
		later.Groups.Add(new AnimationGroupData { Name = "only" });
		later.Groups[0].Animations.Add(new CustomAnimationItemData { Name = "note", AnimationCustomData = new CustomData { Name = "note" } });
		s.Scene.SceneData.TimelineData.SceneTimelineData.Add(later);
		s.Save();

		var project = LoadProject(s.Project.Uri);
		var studio = project.Resources["studio"];
		// Loading the project reads the tree only; a mesh's data stays unloaded until a scene that
		// refers to it is loaded.
		Assert.False(studio.FindNodeByName<MeshResource>("quad").Initialized);
		var scene = LoadScene(project, "Main");

		var box = scene.SceneData.Root.transform.Find("box");
		// Assert.Same shows the scene uses the instances held by the tree's nodes.
		Assert.Same(studio.FindNodeByName<MeshResource>("quad").Mesh, box.GetComponent<MeshFilter>().sharedMesh);
		Assert.Same(studio.FindNodeByName<MaterialResource>("woodMat").Material, box.GetComponent<MeshRenderer>().sharedMaterial);
		Assert.Same(studio.FindNodeByName<TextureResource>("wood").Texture2D, box.GetComponent<MeshRenderer>().sharedMaterial.GetTexture("_MainTex"));
		Assert.Same(studio.FindNodeByName<AnimationResource>("rise").Clip, box.GetComponent<Animation>().clip);
		Assert.Equal(0, studio.FindNodeByName<AnimationResource>("rise").ClipData.Curves.Count);
		Assert.NotNull(studio.FindNodeByName<ObjectCustomDataTemplateResource>("info").CustomDataTemplate);
		Assert.False(studio.FindNodeByName<MeshResource>("unused").Initialized);
		var loaded = scene.SceneData.TimelineData.SceneTimelineData[1];
		Assert.Equal(later.RecordDic.Count - 1, loaded.RecordDic.Count);
		Assert.Equal("note", ((CustomAnimationItemData)loaded.Groups[0].Animations[0]).AnimationCustomData.Name);
	}

	[Fact]
	public void DeleteRemovesTheFileAndUnloadLetsGoOfTheData()
	{
		NewPlayer();
		var s = Studio.Build();
		s.Save();
		var project = LoadProject(s.Project.Uri);
		var scene = LoadScene(project, "Main");
		var mesh = project.Resources.FindNodeByName<MeshResource>("quad");
		// Unescaping turns escapes such as %20 in the Uri back into the real file path.
		string meshFile = Uri.UnescapeDataString(mesh.Uri.AbsolutePath);
		Result deleted = null;
		mesh.OnDelete += r => deleted = r;

		// The mesh file is removed and OnDelete reports success, but the node stays in the tree.
		// The project's Delete leaves demo.studio on disk.
		mesh.Delete();
		project.Delete();

		Assert.True(deleted.success);
		Assert.False(File.Exists(meshFile));
		Assert.True(File.Exists(Path.Combine(s.Dir, "demo.studio")));
		Assert.True(project.Resources.HasChildNode(mesh));
		GameObject root = scene.SceneData.Root;
		var material = project.Resources.FindNodeByName<MaterialResource>("woodMat").Material;
		// Unity's == treats a destroyed object as null, so the scene's root is checked as gone
		// right after Unload.
		scene.Unload();
		Assert.True(root == null);
		Assert.False(scene.Initialized);
		project.Unload();
		// The material is checked only after a frame has passed. The tree is emptied and UnitScale
		// reads "" after the project's Unload.
		Engine.Frame();
		Assert.True(material == null);
		Assert.Equal(0, project.Resources.Nodes.Count);
		Assert.Equal("", project.ProjectData.UnitScale);
	}

	[Fact]
	public void LookUpsFindNodesByIdNameAndObject()
	{
		NewPlayer();
		var s = Studio.Build();
		ContainerNode resources = s.Project.Resources;
		ContainerNode studio = resources["studio"];

		Assert.Same(s.Mesh, resources.FindNodeByID<MeshResource>(s.Mesh.Guid));
		// The search is limited to imports, and the Guid belongs to the texture under textures, so
		// nothing is found.
		Assert.Null(studio["imports"].FindNodeByID<MeshResource>(s.Texture.Guid));
		Assert.Same(s.Template, resources.FindNodeByName<CustomDataTemplateResource>("info"));
		Assert.Null(resources.FindNodeByName<ResourceNode>("info", false));
		// The indexer takes a Guid as well as a name or an index; an index past the end, as with 6
		// here, gives null rather than an exception.
		Assert.Same(studio["templates"], studio[studio["templates"].Guid]);
		Assert.Same(studio["materials"], studio[1]);
		Assert.Null(studio[6]);
		Assert.Same(s.Mesh, resources.FindResource(s.Mesh.Mesh));
		Assert.Same(s.Texture, resources.FindResource(s.Texture.Texture2D));
		Assert.Same(s.Material, resources.FindResource(s.Material.Material));
		Assert.Same(s.Clip, resources.FindResource(s.Clip.Clip));
		Assert.Same(s.Scene, resources.FindResource(s.Scene.SceneData));
		// A fresh template that only shares the name "info" still finds s.Template, while a fresh
		// Mesh finds nothing.
		Assert.Same(s.Template, resources.FindResource(new CustomDataTemplate { Name = "info" }));
		Assert.Null(resources.FindResource(new Mesh()));
		// The order follows the folders: scenes, materials, textures, imports (mesh, then clip),
		// templates, files.
		Assert.Equal(new ResourceNode[] { s.Scene, s.Material, s.Texture, s.Mesh, s.Clip, s.Template, s.Cover }, resources.FindAllResourceNodes());
		Assert.True(resources.HasChildNode(s.Template));
		Assert.False(studio["scenes"].HasChildNode(s.Template));
		Assert.Same(studio["templates"]["object"], s.Project.GetNodeParent(s.Template));
		Assert.Null(s.Project.GetNodeParent(new MeshResource()));
	}

	[Fact]
	public void TimelineStepPlaysItsGroupsOverFrames()
	{
		NewPlayer();
		var s = Studio.Build();
		TimelineData timeline = s.Scene.SceneData.TimelineData;
		var told = new List<string>();
		// Custom items are previewed by the class below, which records each item's title.
		timeline.PreviewActions.Add(x => x is CustomAnimationItemData, new CustomPreview(told));
		var groups = new List<int>();
		timeline.groupChanged += i => groups.Add(i);
		// Moved away so the first assert shows that the preview restored the recorded (1, 0, 2).
		s.Box.transform.localPosition = new Vector3(9, 9, 9);
		bool done = false;

		timeline.PreviewSceneStepData(0, () => done = true);

		// These hold right after the call, before any frame: the position is reset, the lamp is
		// off and the custom item has reported.
		AssertNear(new Vector3(1, 0, 2), s.Box.transform.localPosition);
		Assert.False(s.Lamp.activeSelf);
		Assert.Equal(new[] { "say hello" }, told);
		Assert.True(timeline.IsOnPreview);
		Until(() => s.Box.GetComponent<Animation>().isPlaying);
		// groupChanged fires once per group, two in all; by then the 0.3 s move has reached (5, 0,
		// 0).
		Until(() => groups.Count == 2);
		AssertNear(new Vector3(5, 0, 0), s.Box.transform.localPosition);
		Assert.InRange(s.Box.transform.localScale.y, 2f, 3f);
		Until(() => done);
		Assert.False(timeline.IsOnPreview);
		// The offset turn of 360° leaves the rotation where it began.
		Assert.True(Quaternion.Euler(0, 90, 0) == s.Box.transform.localRotation);
		Assert.False(s.Box.GetComponent<Animation>().isPlaying);
	}

	class CustomPreview : IAnimationItemPreview
	{
		readonly List<string> told;
		public CustomPreview(List<string> told) { this.told = told; }
		public void Apply(AnimationItemData item) { }
		/// <summary>
		/// Records the title and calls callback at once; the other members do nothing.
		/// </summary>
		public void PreviewAnimation(TimelineData previewer, AnimationItemData item, Action callback)
		{
			told.Add((string)((CustomAnimationItemData)item).AnimationCustomData.GetCustomField("title").Value);
			callback();
		}
		public void TogglePauseAnimation(AnimationItemData item) { }
		public void StopAnimation(AnimationItemData item) { }
	}

	[Fact]
	public void TestComponentsLoadAProjectAndPlayItsTimelineFromKeys()
	{
		NewPlayer();
		var s = Studio.Build();
		s.Save();
		var go = new GameObject("editor");
		go.AddComponent<ModelTool>();
		// ProjectEditor is not added directly; the test relies on it being present once ModelTool
		// is added.
		var editor = go.GetComponent<ProjectEditor>();
		go.AddComponent<TestTimeline>();
		go.AddComponent<CustomDataPreview>();
		editor.projectPath = Path.Combine(s.Dir, "demo.studio");

		editor.LoadIV();
		Until(() => editor.scenes.Length > 0);
		Assert.Equal(new[] { "Main" }, editor.scenes);
		// The scene's button, pressed on a GUI pass of the frames.
		GUI.Pressed = "Main";
		Until(() => editor.CurrentScene != null);
		TimelineData timeline = editor.CurrentScene.SceneData.TimelineData;
		Transform box = editor.CurrentScene.SceneData.Root.transform.Find("box");

		foreach (var key in new[] { KeyCode.G, KeyCode.P })
		{
			// The key is cleared after each frame so it counts only once. After both keys the
			// preview is on, and 0.4 s of play leaves the box in place.
			Input.KeyDown = key;
			Engine.Frame();
			Input.KeyDown = KeyCode.None;
		}
		Assert.True(timeline.IsOnPreview);
		Vector3 paused = box.localPosition;
		Player.Run(0.4);
		Assert.Equal(paused, box.localPosition);
		Input.KeyDown = KeyCode.S;
		Engine.Frame();
		Assert.False(timeline.IsOnPreview);
		box.localPosition = Vector3.zero;
		// R restores the recorded (1, 0, 2) after the box was moved to zero.
		Input.KeyDown = KeyCode.R;
		Engine.Frame();
		Input.KeyDown = KeyCode.None;
		AssertNear(new Vector3(1, 0, 2), box.localPosition);
	}

	[Fact]
	public void PageInfoJsonListsTheScenesWithPageInfo()
	{
		NewPlayer();
		// The project lies at Dir/Solar/solar.studio, which gives ProjectPath
		// "/Solar/solar.studio" and SceneName "Solar", the folder's name rather than the scene's
		// "Main".
		var s = Studio.Build(Path.Combine("Solar", "solar.studio"));
		var template = new CustomDataTemplate { Name = "page-info" };
		s.Project.Resources["studio"]["templates"]["scene"].Nodes.Add(new SceneCustomDataTemplateResource { Name = "page-info", CustomDataTemplate = template });
		var marker = new FileResource { Name = "marker.dat", Uri = new Uri(Path.Combine(s.Dir, "files", "marker.dat")) };
		s.Project.Resources["studio"]["files"].Nodes.Add(marker);
		// Fields map to JSON keys: page-name to PageName, model-name to ModelName, sort-name to
		// SortingName, cover to CoverName ("/Files/cover.png") and marker-data to MarkerName
		// ("marker.dat").
		var page = new CustomData { Name = "page-info", Template = template };
		page.Fields.Add(new CustomField<string> { Name = "page-name", Value = "Sun" });
		page.Fields.Add(new CustomField<string> { Name = "model-name", Value = "sun" });
		page.Fields.Add(new CustomField<string> { Name = "sort-name", Value = "01" });
		page.Fields.Add(new CustomField<FileResource> { Name = "cover", Value = s.Cover });
		page.Fields.Add(new CustomField<FileResource> { Name = "marker-data", Value = marker });
		s.Scene.SceneData.CustomDataList.Add(page);
		s.Save();

		var info = new GameObject("pages").AddComponent<StudioIVPageInfo>();
		// The JSON file is written into this Path, and the test polls until it appears.
		info.Path = s.Dir;
		string json = Path.Combine(s.Dir, "_pageInfo.json");
		Until(() => File.Exists(json));

		var pages = JArray.Parse(File.ReadAllText(json));
		Assert.Equal(1, pages.Count);
		Assert.Equal("/Solar/solar.studio", (string)pages[0]["ProjectPath"]);
		Assert.Equal("Solar", (string)pages[0]["SceneName"]);
		Assert.Equal(s.Scene.Guid.ToString(), (string)pages[0]["SceneGuid"]);
		Assert.Equal(new[] { "Sun", "sun", "01", "/Files/cover.png", "marker.dat" },
			new[] { "PageName", "ModelName", "SortingName", "CoverName", "MarkerName" }.Select(k => (string)pages[0][k]));

		// A Path that ends in a slash, as the default one does, still names the scene by its whole folder.
		File.Delete(json);
		new GameObject("pages").AddComponent<StudioIVPageInfo>().Path = s.Dir + "/";
		Until(() => File.Exists(json));
		Assert.Equal("Solar", (string)JArray.Parse(File.ReadAllText(json))[0]["SceneName"]);
	}

	[Fact]
	public void FactoryChoosesByHeaderThenByScheme()
	{
		var file = new Uri("file:///tmp/studio/a.smesh");
		// A header typed MES, version 1 and Available gives the 4.1 reader; the same header with
		// Unexist falls back to 4.0.
		var mesh = new MeshResource { Uri = file, Info = new ResourceInfo { state = ResourceState.Available, typeName = "MES", version = 1, localUri = file } };
		Assert.IsType<LoadStrategy_Mesh_ES_4_1>(ResourceStrategyFactory.GetLoadStrategy(mesh));
		mesh.Info = new ResourceInfo { state = ResourceState.Unexist, typeName = "MES", version = 1, localUri = file };
		Assert.IsType<LoadStrategy_Mesh_ES_4_0>(ResourceStrategyFactory.GetLoadStrategy(mesh));
		// An http Uri with Unknown state gets the www reader and the web prepare strategy.
		mesh.Uri = new Uri("http://127.0.0.1/a.smesh");
		mesh.Info = new ResourceInfo { state = ResourceState.Unknown, localUri = mesh.Uri };
		Assert.IsType<LoadStrategy_Mesh_ES_4_0_www>(ResourceStrategyFactory.GetLoadStrategy(mesh));
		Assert.IsType<PrepareStrategy_Web>(ResourceStrategyFactory.GetPrepareStrategy(mesh));

		// The upper-case .PNG extension still gets the file reader, while .stexture gets the 4.0
		// reader.
		var image = new TextureResource { Uri = new Uri("file:///tmp/studio/photo.PNG") };
		Assert.IsType<LoadStrategy_Texture_File_4_0>(ResourceStrategyFactory.GetLoadStrategy(image));
		Assert.IsType<SaveStrategy_Texture_ES_4_1>(ResourceStrategyFactory.GetSaveStrategy(image));
		Assert.IsType<PrepareStrategy_Local>(ResourceStrategyFactory.GetPrepareStrategy(image));
		image.Uri = new Uri("file:///tmp/studio/photo.stexture");
		Assert.IsType<LoadStrategy_Texture_ES_4_0>(ResourceStrategyFactory.GetLoadStrategy(image));
		Assert.IsType<SaveStrategy_Material_ES_4_1>(ResourceStrategyFactory.GetSaveStrategy(new MaterialResource { Uri = file }));
		Assert.IsType<DefaultDeleteStrategy>(ResourceStrategyFactory.GetDeleteStrategy(image));
		// A jar: Uri gets no prepare strategy.
		Assert.Null(ResourceStrategyFactory.GetPrepareStrategy(new SceneResource { Uri = new Uri("jar:file:///app.apk!/a.sscene") }));
	}

	[Fact]
	public void LegacyFilesLoadThroughThe40Readers()
	{
		NewPlayer();
		var s = Studio.Build();
		s.Save();
		ContainerNode resources = s.Project.Resources;
		// Each file is rewritten at the same Uri by the 4.0 writers; the project's writer is given
		// no tree.
		new SaveStrategy_Project_ES_4_0(s.Project.Uri).Save(s.Project, null);
		new SaveStrategy_Scene_ES_4_0(s.Scene.Uri).Save(s.Scene, resources);
		new SaveStrategy_Mesh_ES_4_0(s.Mesh.Uri).Save(s.Mesh, resources);
		new SaveStrategy_Material_ES_4_0(s.Material.Uri).Save(s.Material, resources);
		new SaveStrategy_Texture_ES_4_0(s.Texture.Uri).Save(s.Texture, resources);
		new SaveStrategy_Animation_ES_4_0(s.Clip.Uri).Save(s.Clip, resources);
		new SaveStrategy_ObjectCustomDataTemplate_ES_4_0(s.Template.Uri).Save(s.Template, resources);
		// BinaryReader.ReadString reads a length-prefixed string, here the scene file's leading
		// "STUDIO".
		Assert.Equal("STUDIO", new BinaryReader(File.OpenRead(Uri.UnescapeDataString(s.Scene.Uri.AbsolutePath))).ReadString());

		var project = LoadProject(s.Project.Uri);
		var scene = LoadScene(project, "Main");

		AssertSameProject(s, project, scene);
		Assert.Equal("", project.ProjectData.EditorVersion);
		// Files from the 4.0 writers give the mesh an Unknown state.
		Assert.Equal(ResourceState.Unknown, project.Resources.FindNodeByName<MeshResource>("quad").Info.state);
	}

	[Fact]
	public void PrepareReadsTheHeaderAndLoadFailsOnAMissingFile()
	{
		NewPlayer();
		string dir = TestApp.NewFolder();
		var results = new Dictionary<string, Result>();
		var nodes = new Dictionary<string, MeshResource>();
		foreach (var file in new[] { "good:SENSE.MES.01", "version:SENSE.MES.x1", "legacy:STUDIO", "missing:" })
		{
			// Each entry is "name:content"; empty content means no file is written.
			string name = file.Split(':')[0], content = file.Split(':')[1];
			if (content != "") File.WriteAllText(Path.Combine(dir, name), content);
			nodes[name] = new MeshResource { Uri = new Uri(Path.Combine(dir, name)) };
			nodes[name].Prepare(r => results[name] = r);
		}
		Until(() => results.Count == 4);

		// A bad version fails with state Unknown; the legacy file succeeds with Unknown, and a
		// missing file succeeds with Unexist.
		Assert.Equal(new[] { true, false, true, true }, new[] { "good", "version", "legacy", "missing" }.Select(n => results[n].success));
		Assert.Equal("MES", nodes["good"].Info.typeName);
		Assert.Equal(1, nodes["good"].Info.version);
		Assert.Equal(ResourceState.Unknown, nodes["version"].Info.state);
		Assert.Equal(ResourceState.Unknown, nodes["legacy"].Info.state);
		Assert.Equal(ResourceState.Unexist, nodes["missing"].Info.state);

		var none = new ProjectResource { Uri = new Uri(Path.Combine(dir, "none.studio")) };
		// Loading a missing project throws at once and marks it Unexist.
		Assert.ThrowsAny<Exception>(() => none.Load());
		Assert.Equal(ResourceState.Unexist, none.Info.state);
		var errors = new List<string>();
		var sink = Debug.Sink;
		// Logged exceptions are captured here and the old sink is restored in finally. Loading the
		// bad-version mesh logs an exception and leaves it uninitialized.
		Debug.Sink = (type, text) => { if (type == LogType.Exception) errors.Add(text); };
		try
		{
			var bad = new MeshResource { Uri = new Uri(Path.Combine(dir, "version")) };
			bad.Load();
			Until(() => errors.Count > 0);
			Assert.False(bad.Initialized);
		}
		finally { Debug.Sink = sink; }
	}
}
