// Stand-in for UnityEngine.Animator, as a component the app looks for on imported models and plays
// named states on: it keeps the state last played (each layer starts in "idle"); it moves nothing.
namespace UnityEngine
{
	public partial class Animator : Behaviour
	{
		string state = "idle";

		public void Play(string stateName)
		{
			state = stateName;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(state);
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string name;

		public AnimatorStateInfo(string name)
		{
			this.name = name;
		}

		public bool IsName(string name)
		{
			return this.name == name;
		}
	}
}
