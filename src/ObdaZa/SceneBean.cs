/*
 * Plain description of a scene to load: its name, kind, file, orientation and display flags, with
 * a generated id.
 */
using UnityEngine;

namespace ObdaZa
{
	public class SceneBean
	{
		public string name="";
		public SceneType type;
		public string filepath;
		public string fid;
		public ScreenOrientation screenOrientation = ScreenOrientation.Portrait;
		public bool isShowSystemUi = true;
		public bool forceScreenOrientation = true;
		public bool isSupportAR = true;
		public long id;
		public TextAsset[] hotfixScrpits;

		public SceneBean(){
			// Both constructors draw a fresh id from a new IdWorker.
			id = new IdWorker ().nextId();
		}

		public SceneBean(string name,SceneType type=SceneType.inbulid){
			this.name = name;
			this.type = type;
			id = new IdWorker ().nextId();
		}
	}
}
