/*
 * Tests the broadcast script events, mostly without a scene. Read turns single quotes into double
 * quotes so JSON can be written inline, and it keeps the first ScriptEvent. WithCond collects what
 * BuildTextWithCond adds for a game value, and Pick wraps one condition with a 'hit' text and a
 * 'miss' fallback. Tests that render variables or load the shipped file create a Game and call
 * ScriptsManager.ForceInit first.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

// 実況のスクリプトファイル(ScriptsManager, ScriptsManagerDefine)の規則
public class ScriptsTests {
	static ScriptEvent Read (string json) {
		return JsonMapper.ToObject<ScriptEvent[]>(json.Replace('\'', '"'))[0];
	}

	static List<string> WithCond (ScriptEvent ev, int value) {
		var lines = new List<string>();
		ev.BuildTextWithCond(lines, value);
		return lines;
	}

	static string Pick (string condition, int value) {
		var ev = Read("[{'name':'e','conditions':[{'condition':'" + condition + "','text':[['hit']]}],'text':[['miss']]}]");
		return WithCond(ev, value)[0];
	}

	[Fact]
	public void EachOperatorComparesTheGameValueOnTheLeft () {
		// The game value is on the left: Pick("<5", 4) asks 4 < 5 and gives hit, while Pick(">5",
		// 5) asks 5 > 5 and gives miss.
		Assert.Equal(new[] { "hit", "miss" }, new[] { Pick("=5", 5), Pick("=5", 6) });
		Assert.Equal(new[] { "hit", "miss" }, new[] { Pick("!=5", 4), Pick("!=5", 5) });
		Assert.Equal(new[] { "hit", "miss" }, new[] { Pick("<5", 4), Pick("<5", 5) });
		Assert.Equal(new[] { "hit", "miss" }, new[] { Pick("<=5", 5), Pick("<=5", 6) });
		Assert.Equal(new[] { "hit", "miss" }, new[] { Pick(">5", 6), Pick(">5", 5) });
		Assert.Equal(new[] { "hit", "miss" }, new[] { Pick(">=5", 5), Pick(">=5", 4) });
	}

	[Theory]
	[InlineData("= 5")]
	[InlineData(" =5")]
	[InlineData("=5 ")]
	[InlineData("==5")]
	[InlineData("=-1")]
	[InlineData("5")]
	[InlineData("=99999999999")]
	public void AMalformedConditionThrowsWhileTheJsonIsRead (string condition) {
		// Spaces, a doubled operator, a minus sign, no operator or a value too large for an int
		// each make Pick throw.
		Assert.ThrowsAny<Exception>(() => Pick(condition, 0));
	}

	[Fact]
	public void TheFirstMatchingConditionWinsAndTextIsTheFallback () {
		var ev = Read("[{'name':'e','conditions':[{'condition':'>=3','text':[['a']]},{'condition':'>=1','text':[['b']]}],'text':[['c']]}]");
		// Conditions are tried in order. 5 meets >=3 and gives a, 2 fails it but meets >=1 and
		// gives b, and 0 meets neither and falls back to c. With no fallback, nothing is added.
		Assert.Equal(new[] { "a" }, WithCond(ev, 5));
		Assert.Equal(new[] { "b" }, WithCond(ev, 2));
		Assert.Equal(new[] { "c" }, WithCond(ev, 0));
		var noFallback = Read("[{'name':'e','conditions':[{'condition':'=1','text':[['a']]}]}]");
		Assert.Empty(WithCond(noFallback, 2));
	}

	[Fact]
	public void SerialGivesOneWholeRowAndParallelOneLineFromEachRow () {
		var serial = Read("[{'name':'e','text':[['a1','a2'],['b1','b2']]}]");
		var parallel = Read("[{'name':'e','text_type':'parallel','text':[['a1','a2'],['b1','b2']]}]");
		// Over eight seeds, serial takes one whole row, while parallel takes one line from each
		// row in row order.
		for (int seed = 0; seed < 8; seed++) {
			UnityEngine.Random.InitState(seed);
			var lines = new List<string>();
			serial.BuildText(lines);
			Assert.Contains(string.Join(",", lines), new[] { "a1,a2", "b1,b2" });
			lines.Clear();
			parallel.BuildText(lines);
			Assert.Equal(2, lines.Count);
			Assert.StartsWith("a", lines[0]);
			Assert.StartsWith("b", lines[1]);
		}
	}

	[Fact]
	public void VariablesRenderAndAreVerifiedStrictlyOrByNameOnly () {
		using var game = new Game();
		ScriptsManager.ForceInit();
		// playerName renders as its default value, and an unknown variable throws.
		Assert.Equal("鈴木さん", ScriptsManager.Render("{playerName}さん"));
		Assert.Throws<Exception>(() => ScriptsManager.Render("{nobody}"));

		// Without strict checking an unknown name passes, strict checking rejects it, and a name
		// with a hyphen fails either way.
		ScriptsManager.VerifyText(new[] { new[] { "{nobody}" } }, false);
		Assert.Throws<Exception>(() => ScriptsManager.VerifyText(new[] { new[] { "{nobody}" } }, true));
		Assert.Throws<Exception>(() => ScriptsManager.VerifyText(new[] { new[] { "{bad-name}" } }, false));
	}

	[Fact]
	public void TheShippedFileLoadsStrictlyAndRendersTheSavedNames () {
		using var game = new Game();
		PlayerPrefs.SetString("playerName", "山田");
		PlayerPrefs.SetString("enemyName", "高橋");
		PlayerPrefs.SetString("broadName", "佐々木");
		ScriptsManager.ForceInit();

		var lines = new List<string>();
		// Each of the first three lines carries one saved name: interview1 the player, interview2
		// for value 3 the rival, and interview5 the broadcaster.
		ScriptsManager.OnEvent("on_interview1", lines);
		ScriptsManager.OnEventWithCond("on_interview2_endtype1", lines, 3);
		ScriptsManager.OnEvent("on_interview5", lines);
		Assert.Contains("山田", lines[0]);
		Assert.Contains("高橋", lines[1]);
		Assert.Contains("佐々木", lines[2]);
		// 報酬は帯ごとに題と副題の2行
		foreach (int band in new[] { 100, 500, 1000, 2000, 3000, 4000, 5000, 10000 }) {
			lines.Clear();
			ScriptsManager.OnEventWithCond("on_reward", lines, band);
			Assert.Equal(2, lines.Count);
		}
	}

	[Fact]
	public void VerificationReportsEachFaultWithItsOwnMessage () {
		// Each fault has its own message: a name with a space, neither text nor conditions, and a
		// condition entry without condition.
		var badName = Assert.Throws<Exception>(() => Read("[{'name':'bad name','text':[['a']]}]").Verify(false));
		Assert.Contains("英数字アンダーバー", badName.Message);
		var empty = Assert.Throws<Exception>(() => Read("[{'name':'e'}]").Verify(false));
		Assert.Contains("textまたはconditions", empty.Message);
		var noCondition = Assert.Throws<Exception>(() => Read("[{'name':'e','conditions':[{'text':[['a']]}]}]").Verify(false));
		Assert.Contains("conditionが定義されていない", noCondition.Message);
	}
}
