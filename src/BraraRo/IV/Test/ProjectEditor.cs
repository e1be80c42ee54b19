/*
 * Test component that loads a project file, lists its scenes as on-screen buttons and loads the
 * scene that is clicked. LoadIV, from the context menu, unloads any current project and starts
 * loading projectPath. When the wait callback reports success, it fills scenes from the
 * "studio"/"scenes" folder. OnGUI draws one button per name, and a click calls LoadScenes, which
 * loads that scene against the project's resources and sets CurrentScene once it succeeds.
 * TestTimeline reads CurrentScene from here.
 */
using BraraRo.IV.Common;
using BraraRo.IV.ResourceTree;
using BraraRo.IV.RuntimeData;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace BraraRo.IV.Test
{
    /// <summary>
    /// 项目编辑器
    /// </summary>
    public class ProjectEditor : MonoBehaviour
    {
        public ProjectResource CurrentProject { get; set; }

        /// <summary>
        /// The getter returns null while a scene is assigned but not yet Initialized, so readers
        /// see only a ready scene.
        /// </summary>
        public SceneResource CurrentScene { get { return currentscene != null && currentscene.Initialized ? currentscene : null; } set { currentscene = value; } }
        public string projectPath = "";

        public string[] scenes;

        private SceneResource currentscene;



        [ContextMenu("加载IV工程")]
        public void LoadIV()
        {
            // The unload runs before the existence check, so a bad path still leaves no project
            // loaded.
            UnloadCuurentProject();
            if (File.Exists(projectPath)){
                LoadIV(projectPath);
            }
            else{
                print("Not Exist Project File");
            }
                
        }

        private void UnloadCuurentProject()
        {
            if (CurrentProject != null){
                CurrentProject.Unload();
                CurrentProject = null;
            }
        }

        private void LoadIV(string filePath)
        {
            CurrentProject = new ProjectResource();
            CurrentProject.Uri = new Uri(filePath);
            CurrentProject.Load(null);
            // The scene list is refreshed only on success; on failure scenes is left unchanged.
            CurrentProject.WaitResource(result => {
                if(result.success == true)
                {
                    scenes = this.GetSceneNames(CurrentProject);
                }
                
            });
            
        }

        public void LoadScenes(string scene)
        {
            // An empty name, or the absence of a loaded project, makes the call do nothing.
            if (string.IsNullOrEmpty(scene)){
                return;
            }
            if (CurrentProject == null){
                return;
            }
            var scenesfolder =  CurrentProject.Resources["studio"]["scenes"];
            SceneResource sceneresource = scenesfolder.FindNodeByName<SceneResource>(scene);
            sceneresource.Load(CurrentProject.Resources);
            // CurrentScene changes only when this scene reports success, so a failed load keeps
            // the previous scene.
            sceneresource.WaitResource(result => {
                if(result.success == true)
                {
                    CurrentScene = sceneresource;
                }
            });
        }

        private void OnGUI()
        {
            // Nothing is drawn until a project load has produced at least one scene name.
            if (scenes == null || scenes.Length == 0)
                return;
            for (int i = 0; i < scenes.Length; i++){
                // Buttons are 250 by 50 and stacked down the left edge at y = 50 * i, so the third
                // name sits at y = 100.
                if (GUI.Button(new Rect(0, 50 * i, 250, 50), scenes[i])){
                    this.LoadScenes(scenes[i]);
                }
            }
        }

        private string[] GetSceneNames(ProjectResource projectResource)
        {
            // Any exception while walking the studio/scenes folders is printed and yields null,
            // which OnGUI treats as no scenes.
            try
            {
                var names = CurrentProject.Resources["studio"]["scenes"].Nodes.Select(o => o.Name);
                return names.ToArray();

            }
            catch (Exception e)
            {

                print(e);
                return null;
            }
           
        }
    }
}
