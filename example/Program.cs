// The host: builds the scenes and runs frames on commands read from standard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	public static void Main (string[] args) {
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		Start(args.Length > 0 ? args[0] : "save");
		string line;
		while ((line = Console.ReadLine()) != null) {
			Run(line, Console.Out);
		}
	}

	public static void Start (string persistentDataPath) {
		EngineHost.Reset(Path.GetFullPath(persistentDataPath));
		Scenes.Register();
		EngineHost.LoadScene("Splash");
	}

	public static void Run (string line, TextWriter output) {
		line = line.Trim();
		if (line == string.Empty || line.StartsWith("#")) return;
		var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		switch (words[0]) {
			case "frames":
				for (int i = int.Parse(words[1]); i > 0; i--) EngineHost.Frame(1f / 60f);
				break;
			case "key":
				Input.PressKey(words[1]);
				break;
			case "mouse":
				Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), 0, 0);
				break;
			case "call":
				if (!Member(words[1], output, out var component, out var name)) break;
				component.GetType().GetMethod(name, Type.EmptyTypes).Invoke(component, null);
				break;
			case "set":
				if (!Member(words[1], output, out component, out name)) break;
				var value = words.Length > 2 ? words[2] : string.Empty;
				var field = component.GetType().GetField(name).GetValue(component);
				if (field is InputField input) input.text = value;
				else ((Slider)field).value = float.Parse(value, CultureInfo.InvariantCulture);
				break;
			case "pause":
				EngineHost.Pause(true);
				break;
			case "resume":
				EngineHost.Pause(false);
				break;
			case "show":
				output.WriteLine(EngineHost.SceneName);
				foreach (Text text in UnityEngine.Object.FindObjectsOfType(typeof(Text))) {
					output.WriteLine(text.gameObject.name + ": " + text.text);
				}
				break;
			default:
				output.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	// "Type.member": その型の、シーンで有効な部品
	static bool Member (string path, TextWriter output, out Component component, out string name) {
		var dot = path.LastIndexOf('.');
		var type = typeof(PlayerController).Assembly.GetType(path.Substring(0, Math.Max(dot, 0)));
		component = type == null ? null : (Component)UnityEngine.Object.FindObjectOfType(type);
		name = path.Substring(dot + 1);
		if (component == null) output.WriteLine("no active " + path);
		return component != null;
	}
}
