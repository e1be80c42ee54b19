// Stand-in for the Reporter asset (the in-game log viewer): while enabled it keeps the log lines
// written through Debug (then passes them on to the usual output), and each GUI pass (OnGUIDraw)
// shows the lines kept so far: Shown holds what the last pass showed. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
	readonly List<string> logs = new List<string>();
	Action<LogType, string> next;

	public string[] Shown { get; private set; }

	void OnEnable()
	{
		next = Debug.Sink;
		Debug.Sink = Keep;
	}

	void OnDisable()
	{
		if (Debug.Sink == (Action<LogType, string>)Keep) Debug.Sink = next;
	}

	void Keep(LogType type, string text)
	{
		logs.Add(type == LogType.Log ? text : type + ": " + text);
		next(type, text);
	}

	public void OnGUIDraw()
	{
		Shown = logs.ToArray();
	}
}
