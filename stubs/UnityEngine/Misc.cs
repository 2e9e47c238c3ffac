// Stand-in for the Unity engine's services that the scripts call: Time, Input, PlayerPrefs,
// Application, QualitySettings, Resources, Debug, sound (AudioClip, AudioSource) and Animator.
// Nothing is drawn or heard: a clip is a blank placeholder with a length in seconds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;

namespace UnityEngine {

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Input {
		static readonly HashSet<string> next = new HashSet<string>();
		static readonly HashSet<string> down = new HashSet<string>();

		public static Vector3 mousePosition { get; set; }

		// ホスト用: 次のフレームでそのキーが押される
		public static void PressKey (string name) { next.Add(name); }

		public static bool GetKeyDown (string name) { return down.Contains(name); }

		internal static void StartFrame () {
			down.Clear();
			down.UnionWith(next);
			next.Clear();
		}

		internal static void EndFrame () { down.Clear(); }

		internal static void Reset () {
			next.Clear();
			down.Clear();
			mousePosition = Vector3.zero;
		}
	}

	// persistentDataPathのファイルに保存される
	public static class PlayerPrefs {
		class Store {
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Values {
			get {
				if (store == null) {
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				}
				return store;
			}
		}

		internal static void Unload () { store = null; }

		public static int GetInt (string key) { return Values.ints.TryGetValue(key, out var v) ? v : 0; }
		public static void SetInt (string key, int value) { Values.ints[key] = value; }
		public static string GetString (string key) { return Values.strings.TryGetValue(key, out var v) ? v : ""; }
		public static void SetString (string key, string value) { Values.strings[key] = value; }

		public static void Save () {
			var options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.Create(UnicodeRanges.All) };
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, options));
		}
	}

	public static class Application {
		public static string persistentDataPath { get; set; } = "save";
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static int targetFrameRate { get; set; }

		// ストアもブラウザもないので記録だけ
		public static void OpenURL (string url) { Debug.Log("OpenURL: " + url); }

		// 描画しないので記録だけ
		public static void CaptureScreenshot (string filename) { Debug.Log("CaptureScreenshot: " + filename); }
	}

	public static class QualitySettings {
		public static int vSyncCount { get; set; }
	}

	public class TextAsset : Object {
		public string text { get; }
		public TextAsset (string text) { this.text = text; }
		public override string ToString () { return text; }
	}

	public static class Resources {
		// プログラムの横のResources/NAME.*
		public static Object Load (string path) {
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (!Directory.Exists(dir)) return null;
			foreach (var file in Directory.GetFiles(dir, path + ".*")) {
				return new TextAsset(File.ReadAllText(file));
			}
			return null;
		}
	}

	public static class Debug {
		public static void Log (object message) { Console.Error.WriteLine(message); }
		public static void LogError (object message) { Console.Error.WriteLine("ERROR: " + message); }
	}

	public class AudioClip : Object {
		public float length { get; }
		public AudioClip (float length) { this.length = length; }
	}

	public class AudioSource : MonoBehaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float time { get; private set; }
		public bool isPlaying { get; private set; }

		public void Play () {
			time = 0f;
			isPlaying = clip != null;
		}

		public void Stop () {
			time = 0f;
			isPlaying = false;
		}

		// 再生中はフレームの時間だけ進む。終わりで、ループなら頭から、そうでなければ止まる
		internal void Advance (float seconds) {
			if (!isPlaying || clip == null) return;
			time += seconds;
			if (time >= clip.length) {
				if (loop) time -= clip.length;
				else Stop();
			}
		}
	}

	public class Animator : MonoBehaviour {
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly HashSet<string> triggers = new HashSet<string>();
		public string state { get; private set; }

		public void SetTrigger (string name) { triggers.Add(name); }
		public void SetBool (string name, bool value) { bools[name] = value; }
		public void Play (string stateName) { state = stateName; }
	}
}
