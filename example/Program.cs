// The example plays the engine's part: boots the game and reads commands from stdin, one a line.
using System;

public static class Program {
	public static int Main(string[] args) {
		Host.realTime = true;
		Host.Boot(args.Length > 0 ? args[0] : "./savedata");
		if(args.Length > 1) {
			LevelProperties.username = args[1];
		}
		Host.Wait(0.5f);
		Console.WriteLine(Host.Look());
		string line;
		while((line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			try {
				Console.WriteLine(Host.Execute(line));
			} catch(Exception e) {
				Console.WriteLine("error: " + e);
			}
			if(line.Trim() == "quit") {
				break;
			}
		}
		return 0;
	}
}
