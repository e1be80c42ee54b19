/*
 * Test component that drives timeline preview for the current scene of the ProjectEditor on the
 * same GameObject. It runs from context-menu items or from the keys S, P, G and R. Each action
 * does nothing while CurrentScene is null, that is, until a scene has loaded and initialized. The
 * Inspector fields step and group choose what Play previews and which entry Reset applies.
 */
using BraraRo.IV.RuntimeData;
using UnityEngine;

namespace BraraRo.IV.Test
{
    public class TestTimeline : MonoBehaviour
    {
        public int step;
        public int group;
        [ContextMenu("Play")]
        void Play()
        {
            if (GetComponent<ProjectEditor>().CurrentScene != null){
                // Previews the scene step chosen by step and group.
                GetComponent<ProjectEditor>().CurrentScene.SceneData.TimelineData.PreviewSceneStepData(step, group);
            }
            
        }
        [ContextMenu("stop")]
        void StopPreview()
        {
            if (GetComponent<ProjectEditor>().CurrentScene != null){
                GetComponent<ProjectEditor>().CurrentScene.SceneData.TimelineData.StopPreview();
            }
           
        }

        [ContextMenu("Toggle Pause")]
        void TogglePause()
        {

           if (GetComponent<ProjectEditor>().CurrentScene != null) {
                GetComponent<ProjectEditor>().CurrentScene.SceneData.TimelineData.TogglePausePreview();
           }
        }

        [ContextMenu("Reset")]
        private void Reset()
        {
           
            if (GetComponent<ProjectEditor>().CurrentScene != null) {
                // Here step is used as an index into SceneTimelineData, so it must name an
                // existing entry.
                GetComponent<ProjectEditor>().CurrentScene.SceneData.TimelineData.ApplyTimeline(GetComponent<ProjectEditor>().CurrentScene.SceneData.TimelineData.SceneTimelineData[step]);
            }
           
        }




        /// <summary>
        /// Every key is tested each frame, so several keys pressed in the same frame run in the
        /// order stop, pause, play, reset.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.S))
            {
                StopPreview();
            }
            if (Input.GetKeyDown(KeyCode.P))
            {
                TogglePause();
            }
            if (Input.GetKeyDown(KeyCode.G))
            {
                Play();
            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                Reset();
            }
        }
    }
}
