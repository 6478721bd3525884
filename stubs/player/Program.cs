// The player: a plain stand-in of the host's part. It makes the engine stand-in with the game's assembly, loads the
// first scene of the scene list (or the scene named on its command line), runs frames in real time, and takes typed
// commands from standard input (the stand-in's screen and touch):
//   show                      the active hierarchy, indented, with texts and marks for buttons, toggles, input fields
//   click NAME-or-PATH        a pointer down/up/click on that object
//   press NAME-or-PATH        a pointer down on that object, held until `release NAME-or-PATH` (a pointer up)
//   drag NAME-or-PATH DX DY   drags from that object by DX, DY screen points (a list by its content: DY > 0 scrolls on down)
//   type NAME-or-PATH TEXT    sets an InputField's text and fires its end-edit event
//   wait SECONDS              lets the frames run that long before the next command
//   quit                      ends (so does the end of input, or the game calling Application.Quit)
// Usage: player [SceneName] [--data FOLDER]   (FOLDER: PlayerPrefs, persistentDataPath, the log; default ./data)
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Player
{
	static int Main(string[] args)
	{
		string scene = null, data = "data";
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else scene = args[i];
		}
		Directory.CreateDirectory(data);
		var logPath = Path.Combine(data, "player.log");
		using (var log = new StreamWriter(logPath, false) { AutoFlush = true })
		{
			Engine.Log = new ProblemsToConsole(log);
			Engine.Start(data, Assembly.Load(new AssemblyName("Game")));
			scene = scene ?? Engine.FirstScene;
			string problem;
			if (scene == null) { Console.WriteLine("The scene list (scenes.txt) names no scene."); return 1; }
			if (!Engine.CanLoadScene(scene, out problem)) { Console.WriteLine("Cannot start: " + problem + "."); return 1; }
			Console.WriteLine("Loading scene " + scene + " (log: " + logPath + "). Commands: show, click NAME, drag NAME DX DY, type NAME TEXT, wait SECONDS, quit.");
			SceneManager.LoadScene(scene);
			return Run();
		}
	}

	static int Run()
	{
		var commands = new BlockingCollection<string>();
		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
			commands.Add("quit");
		}) { IsBackground = true };
		reader.Start();

		var clock = Stopwatch.StartNew();
		double last = 0, waitUntil = 0;
		while (true)
		{
			double now = clock.Elapsed.TotalSeconds;
			// Each frame's step is capped at 0.25 seconds here, whatever Time.maximumDeltaTime
			// holds; Unity caps Time.deltaTime with that setting, a third of a second by default.
			Engine.Step((float)Math.Min(now - last, 0.25));
			last = now;
			if (Engine.QuitRequested) return 0;
			string cmd;
			while (clock.Elapsed.TotalSeconds >= waitUntil && commands.TryTake(out cmd))
			{
				var parts = cmd.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 0) continue;
				switch (parts[0])
				{
					case "quit": return 0;
					case "show": Console.Write(Engine.Dump()); break;
					case "wait":
						float s;
						if (parts.Length > 1 && Number(parts[1], out s))
							waitUntil = clock.Elapsed.TotalSeconds + s;
						else Console.WriteLine("wait SECONDS");
						break;
					case "click":
						if (parts.Length < 2) { Console.WriteLine("click NAME-or-PATH"); break; }
						var target = Engine.Find(Join(parts, 1));
						if (target == null) Console.WriteLine("No active object " + Join(parts, 1));
						else Console.WriteLine(Engine.Click(target) ? "Clicked " + target.name : "Cannot click " + target.name + " (inactive or blocked)");
						break;
					case "press":
					case "release":
						if (parts.Length < 2) { Console.WriteLine(parts[0] + " NAME-or-PATH"); break; }
						var held = Engine.Find(Join(parts, 1));
						if (held == null) Console.WriteLine("No active object " + Join(parts, 1));
						else if (parts[0] == "press") Console.WriteLine(Engine.PressAndHold(held) ? "Pressed " + held.name : "Cannot press " + held.name + " (inactive, blocked or held)");
						else Console.WriteLine(Engine.ReleaseHeld(held) ? "Released " + held.name : "Not held: " + held.name);
						break;
					case "drag":
						var words = cmd.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
						float dx = 0, dy = 0;
						if (words.Length < 4 || !Number(words[words.Length - 2], out dx) || !Number(words[words.Length - 1], out dy)) { Console.WriteLine("drag NAME-or-PATH DX DY"); break; }
						var from = Engine.Find(string.Join(" ", words, 1, words.Length - 3));
						if (from == null) Console.WriteLine("No active object " + string.Join(" ", words, 1, words.Length - 3));
						else Console.WriteLine(Engine.Drag(from, new Vector2(dx, dy)) ? "Dragged " + from.name : "Cannot drag " + from.name + " (inactive or blocked)");
						break;
					case "type":
						if (parts.Length < 3) { Console.WriteLine("type NAME-or-PATH TEXT"); break; }
						var field = Engine.Find(parts[1]);
						if (field == null) Console.WriteLine("No active object " + parts[1]);
						else Console.WriteLine(Engine.Type(field, parts[2]) ? "Typed into " + field.name : "No usable input field on " + field.name);
						break;
					default: Console.WriteLine("Commands: show, click NAME, press NAME, release NAME, drag NAME DX DY, type NAME TEXT, wait SECONDS, quit"); break;
				}
			}
			// A targetFrameRate of 0 or less paces frames at 60 a second in this stub. Unity
			// treats -1 as the platform's default rate instead.
			int frame = 1000 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			var spent = (clock.Elapsed.TotalSeconds - now) * 1000;
			if (spent < frame) Thread.Sleep((int)(frame - spent));
		}
	}

	static string Join(string[] parts, int from) { return string.Join(" ", parts, from, parts.Length - from); }
	static bool Number(string text, out float value) { return float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value); }

	/// The log file gets everything; errors, exceptions and warnings also go to standard error.
	sealed class ProblemsToConsole : TextWriter
	{
		readonly TextWriter _file;
		public ProblemsToConsole(TextWriter file) { _file = file; }
		public override System.Text.Encoding Encoding { get { return System.Text.Encoding.UTF8; } }
		public override void WriteLine(string value)
		{
			_file.WriteLine(value);
			if (value != null && (value.StartsWith("Error") || value.StartsWith("Exception") || value.StartsWith("Warning"))) Console.Error.WriteLine(value);
		}
		public override void Write(char value) { _file.Write(value); }
	}
}
