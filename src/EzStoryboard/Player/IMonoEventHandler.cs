/*
 * A node that receives the player component's Unity callbacks while the storyboard plays.
 */
namespace EzStoryboard.Player
{
	public interface IMonoEventHandler
	{
		void Start();
		void Update();
		void LateUpdate();
		void FixedUpdate();
		void OnEnable();
		void OnDisable();
	}
}
