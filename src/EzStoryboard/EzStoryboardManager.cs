/*
 * Holds the user's root folder, which a player whose root path is UserPath reads its storyboard
 * under: the app's persistent data folder.
 */
using UnityEngine;

namespace EzStoryboard
{
	public sealed class EzStoryboardManager
	{
		private static EzStoryboardManager instance;

		public static EzStoryboardManager Instance
		{
			get
			{
				if (instance == null)
					instance = new EzStoryboardManager();
				return instance;
			}
		}

		public string UserRootPath
		{
			get { return Application.persistentDataPath; }
		}

		private EzStoryboardManager() {}
	}
}
