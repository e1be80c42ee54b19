// Stand-in for UnityEngine.Animator, as a component the app looks for on imported models; it plays nothing.
namespace UnityEngine
{
	public partial class Animator : Behaviour
	{
	}
}
