// Stand-in for UnityEngine.AudioClip: a sound asset, as a named object; nothing is played.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}
}
