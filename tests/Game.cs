/*
 * Sets up one test run. The constructor sends Console.Error into a StringWriter exposed as Log,
 * resets RankingService, seeds Random, starts Program with a fresh temporary save folder and may
 * load a scene. Run passes each command line to Program.Run and returns what the commands wrote.
 * Dispose puts stderr back and deletes the folder. Console.Error is process-wide, so the assembly
 * attribute keeps tests from running in parallel.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// 例のプログラムと同じく場面を作り、コマンドで動かす。ログは取っておく
sealed class Game : IDisposable {
	readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
	readonly StringWriter log = new StringWriter();
	readonly TextWriter stderr = Console.Error;

	public Game (string scene = null, int seed = 1) {
		Console.SetError(log);
		RankingService.Reset();
		UnityEngine.Random.InitState(seed);
		Program.Start(saveDir);
		if (scene != null) EngineHost.LoadScene(scene);
	}

	public string Log { get { return log.ToString(); } }
	public string SaveFile (string name) { return File.ReadAllText(Path.Combine(saveDir, name)); }

	public string Run (params string[] lines) {
		var output = new StringWriter();
		foreach (var line in lines) Program.Run(line, output);
		return output.ToString();
	}

	public static T Find<T> () where T : UnityEngine.Object {
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	// タイトルから始めてMainへ(ランキングに登録済み)。コースは最初のフレームの前に敷く
	public static Game InMain (params int[][] map) {
		var game = new Game("Title");
		game.Run("frames 1", "call TitleController.OnStartButtonClicked");
		game.FramesUntil(() => EngineHost.SceneName == "Main", 20);
		foreach (var part in map) Find<StageGenerator>().mapList.AddRange(part);
		return game;
	}

	public int FramesUntil (Func<bool> done, int max) {
		for (int i = 1; i <= max; i++) {
			Run("frames 1");
			if (done()) return i;
		}
		// Returns how many frames it took, counting from 1, and fails the test once max frames
		// pass without the condition.
		throw new Exception("not reached in " + max + " frames");
	}

	public static string Text (string name) { return GameObject.Find(name).GetComponent<Text>().text; }
	public static bool Active (string name) { return GameObject.Find(name) != null; }

	public void Dispose () {
		Console.SetError(stderr);
		Directory.Delete(saveDir, true);
	}
}
