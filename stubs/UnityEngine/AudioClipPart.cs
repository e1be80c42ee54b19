// Stand-in for UnityEngine.AudioClip, the type the app's serializable events name; no sound is held.
namespace UnityEngine
{
	public sealed partial class AudioClip : Object
	{
	}
}
