// The message bus's rules: listener order by priority, unregistering, what a failed delivery does
// under each error priority, routing by id range, and the state machine's transitions.
using System.Collections.Generic;
using ObdaZa;
using Xunit;

public class BusTests
{
	/// <summary>
	/// Records its name in the shared log on each delivery, so the log shows the order listeners
	/// ran in; result is what HandleMessage reports back, false standing for a failed delivery.
	/// </summary>
	class Listener : IMessageListener
	{
		readonly int priority;
		readonly bool result;
		readonly List<string> log;
		readonly string name;
		public Listener(string name, int priority, List<string> log, bool result = true)
		{
			this.name = name; this.priority = priority; this.log = log; this.result = result;
		}
		public bool HandleMessage(MessageBase msg) { log.Add(name); return result; }
		public int MessagePriority() { return priority; }
	}

	/// <summary>
	/// Records every error the bus hands it; errorResult, false unless set, is what HandleError
	/// answers, and these tests leave it false.
	/// </summary>
	class Manager : MsgManagerBase<Manager>
	{
		public readonly List<MessageException> errors = new List<MessageException>();
		public bool errorResult;
		public override bool HandleError(MessageException me) { errors.Add(me); return errorResult; }
	}

	/// <summary>
	/// init runs before any listener is registered.
	/// </summary>
	static Manager NewManager()
	{
		var m = new Manager();
		m.init();
		return m;
	}

	[Fact]
	public void ListenersRunInPriorityOrderAndUnregisteredOnesAreSkipped()
	{
		var log = new List<string>();
		var m = NewManager();
		var late = new Listener("late", 5, log);
		var first = new Listener("first", 1, log);
		var mid = new Listener("mid", 3, log);
		// Registered in the order 5, 1, 3, so a run order of 1, 3, 5 can only come from the
		// priorities and not from registration order.
		m.RegisterMessage(late, 100);
		m.RegisterMessage(first, 100);
		m.RegisterMessage(mid, 100);

		Assert.True(m.HandleMessage(new MessageBase(100)));
		Assert.Equal(new[] { "first", "mid", "late" }, log);

		log.Clear();
		m.UnRegisterMessage(mid, 100);
		m.UnRegisterMessage(first, 100);
		m.HandleMessage(new MessageBase(100));
		Assert.Equal(new[] { "late" }, log);

		// With the last listener gone, the id has no node left and HandleMessage reports false for
		// it.
		m.UnRegisterMessage(late, 100);
		Assert.Null(m.GetMessageNode(100, late));
		Assert.False(m.HandleMessage(new MessageBase(100)));
	}

	[Fact]
	public void AFailedDeliveryFollowsTheMessagesErrorPriority()
	{
		var log = new List<string>();
		var m = NewManager();
		// Priority 0 puts the failing listener ahead of "next" (priority 1), so each case shows
		// whether delivery goes on past a failure.
		var failing = new Listener("failing", 0, log, false);
		m.RegisterMessage(failing, 7);
		m.RegisterMessage(new Listener("next", 1, log), 7);

		// ignore: the failure does not reach HandleError, delivery does not stop, and the call
		// still returns true.
		Assert.True(m.HandleMessage(new MessageBase(7) { errorPriority = ErrorPriority.ignore }));
		Assert.Empty(m.errors);
		Assert.Equal(new[] { "failing", "next" }, log);

		log.Clear();
		// warning: the failure is reported with the failing listener's node, yet "next" still runs
		// and the call returns true.
		Assert.True(m.HandleMessage(new MessageBase(7) { errorPriority = ErrorPriority.warning }));
		Assert.Single(m.errors);
		Assert.Same(failing, m.errors[0].errorentry.errornode.listener);
		Assert.Equal(new[] { "failing", "next" }, log);

		log.Clear();
		// exception: delivery stops at the failing listener and, with errorResult false, the call
		// returns false; the second recorded error carries message id 7.
		Assert.False(m.HandleMessage(new MessageBase(7) { errorPriority = ErrorPriority.exception }));
		Assert.Equal(new[] { "failing" }, log);
		Assert.Equal(7, m.errors[1].errorentry.errormsg.msgID);
	}

	[Fact]
	public void MessageCenterRoutesEachIdRangeToItsManager()
	{
		// Boots the app so the manager singletons and MessageCenter exist.
		TestApp.Start();
		var log = new List<string>();
		// Each id belongs to a different manager, and each listener is registered directly on that
		// manager.
		Singleton<DataManager>.Instance.RegisterMessage(new Listener("data", 0, log), 18999);
		Singleton<UserInfoManager>.Instance.RegisterMessage(new Listener("user", 0, log), 24999);
		Singleton<HotfixManager>.Instance.RegisterMessage(new Listener("hotfix", 0, log), 30999);

		// Each message goes in through a different entry point, yet reaches the manager that owns
		// its id; the log follows send order.
		MessageCenter.Instance.SendMsg(new MessageBase(24999));
		Singleton<ApplicationManager>.Instance.SendMsg(new MessageBase(18999));
		Singleton<DataManager>.Instance.SendMsg(new MessageBase(30999));

		Assert.Equal(new[] { "user", "data", "hotfix" }, log);
	}

	/// <summary>
	/// Logs enter, leave and copy calls; Reason and Act stay empty because only transitions are
	/// checked.
	/// </summary>
	class State : FSMStateBase
	{
		readonly List<string> log;
		public State(ushort id, List<string> log) { stateID = id; this.log = log; }
		public override void Reason() { }
		public override void Act() { }
		public override void DoEnter() { log.Add("enter " + ID); }
		public override void DoBeforeLeaving() { log.Add("leave " + ID); }
		public override void CopyStateData(FSMStateBase state) { log.Add("copy " + state.ID + ">" + ID); }
	}

	[Fact]
	public void TheStateMachineEntersItsFirstStateAndFollowsOnlyKnownTransitions()
	{
		var log = new List<string>();
		var a = new State(1, log);
		var b = new State(2, log);
		// State 1 gets one transition: input 10 leads to state 2.
		a.AddTransition(10, 2);
		var fsm = new FSMSystem();
		// Adding the states enters the first one given straight away.
		fsm.AddState(a, b);
		Assert.Equal(new[] { "enter 1" }, log);

		// An input with no transition from state 1 leaves the machine where it is and logs
		// nothing.
		fsm.PerformTransition(11);
		Assert.Equal(1, fsm.CurrentStateID);

		// A known transition leaves the old state, copies its data into the new one, then enters
		// it, in that order.
		fsm.PerformTransition(10);
		Assert.Equal(2, fsm.CurrentStateID);
		Assert.Equal(new[] { "enter 1", "leave 1", "copy 1>2", "enter 2" }, log);
	}
}
