/*
 * The start: sets the player's folders, lays out the built-in scenes, loads the boot scene and runs
 * frames, taking the user's commands from standard input until Application.Quit or the end of input.
 */
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = null;
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--wechat") WeChatApp.Account = args[i + 1];
		Player.Start(data ?? Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N")));
		string line;
		while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null)
		{
			Player.Settle();
			if (!Engine.QuitRequested && line.Trim().Length > 0) Player.Execute(line.Trim());
		}
		if (!Engine.QuitRequested)
		{
			Player.Settle();
			Application.Quit();
		}
		Player.Log("exit");
		return 0;
	}
}
