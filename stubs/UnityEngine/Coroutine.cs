// Stand-in for Unity's coroutines and yield instructions, run by the engine loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	/// <summary>
	/// Here a yielded WaitForFixedUpdate resumes on the next frame, just like a yielded null,
	/// unlike Unity, which resumes it after the next fixed-timestep physics update.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		bool done;
		public bool isDone { get { return done; } }
		public float progress { get; protected set; }
		public event Action<AsyncOperation> completed;
		protected internal void Finish()
		{
			done = true;
			progress = 1f;
			if (completed != null) completed(this);
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		float until;
		int frame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

		internal void Stop()
		{
			done = true;
			owner.routines.Remove(this);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			object w = waitingOn;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w == null || w is WaitForFixedUpdate) return Time.frameCount > frame;
			if (w is WaitForSeconds) return Time.time >= until;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			return Time.frameCount > frame;
		}

		internal void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator && !(cur is CustomYieldInstruction && !((CustomYieldInstruction)cur).keepWaiting))
				{
					if (cur is CustomYieldInstruction) { Wait(cur); return; }
					stack.Push((IEnumerator)cur);
					continue;
				}
				if (cur is CustomYieldInstruction) continue;
				if (cur is AsyncOperation && ((AsyncOperation)cur).isDone) { Wait(null); return; }
				Wait(cur);
				return;
			}
		}

		void Wait(object w)
		{
			waitingOn = w;
			frame = Time.frameCount;
			if (w is WaitForSeconds) until = Time.time + ((WaitForSeconds)w).seconds;
		}
	}
}
