// Stand-in for the sign-in and share SDK: nobody can log in here, so a login answers with an error
// and nothing is posted; app events are printed.
using System;
using System.Collections.Generic;
using System.Linq;

public static class FB
{
	public static bool IsLoggedIn { get { return false; } }

	// The callback gets an error text, or null on success.
	public static void Login(string permissions, Action<string> callback)
	{
		callback("login is not available here");
	}

	public static void Feed(string text, Action<string> callback)
	{
		callback(IsLoggedIn ? null : "not logged in");
	}

	public static void LogAppEvent(string name, Dictionary<string, object> parameters)
	{
		UnityEngine.Debug.Log("app event " + name + " " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value)));
	}
}
