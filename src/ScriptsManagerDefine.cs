/*
 * Defines the objects LitJson builds from the scripts JSON: a ScriptEvent has a name, optional
 * text rows and optional conditions, and a ScriptCondition pairs a comparison string with its own
 * text rows. Assigning text_type turns the string into the TextType enum, and assigning a
 * condition compiles it into a ScriptCompiledCondition, so bad values throw while the JSON is
 * parsed. Verify checks names, required parts and placeholders after loading. At run time an
 * integer is tested against the conditions to choose which text ScriptsManager.BuildText renders.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

// 処理種別
// UnitySDK4.6.2以前は文字列ベースでしか実装できないので
// デバッグ時に問題が発覚した時にバグってUnity上のインスペクタだけじゃ
// 直せないから作りたくないとかいうどうしようもない事情により
// JSON上はわかりやすいように文字列
public enum TextType
{
    serial,   // text内の配列からランダムで1行を選び取って出力する
    parallel, // text内の配列からランダムで選び取った文字列を連結して出力する。
}

static class TextTypeMeta
{
    /// <summary>
    /// Ordered to match the enum values, since ToString indexes with (int)t and ToTextType casts
    /// the found index back; a new TextType needs its string at the same position.
    /// </summary>
    static string[] strings = new string[] { "serial", "parallel" };

    public static string ToString(TextType t)
    {
        return strings[(int)t];
    }

    public static TextType ToTextType(string s)
    {
        // A null string maps to serial, the value an unassigned field already holds; an unknown
        // string such as "random" throws.
        if (s == null)
        {
            return TextType.serial;
        }
        else
        {
            int i = Array.IndexOf(strings, s);
            if (i < 0)
            {
                throw new Exception("スクリプト定義ファイルのtext_type'" + s + "'は未対応");
            }
            return (TextType)i;
        }
    }
}

// スクリプト用jsonのイベントを表す
[Serializable]
public sealed class ScriptEvent
{
    // シリアライズされる
    public string name; // event name
    public string[][] text; // Text
    public ScriptCondition[] conditions; // Condition and Text

    // text_typeはシリアライズされない
    [NonSerialized()]
    TextType _text_type;
    /// <summary>
    /// When the JSON omits text_type, the setter is not reached and _text_type keeps its default,
    /// serial.
    /// </summary>
    public string text_type
    {
        get
        {
            return TextTypeMeta.ToString(_text_type);
        }
        set
        {
            _text_type = TextTypeMeta.ToTextType(value);
        }
    }

    // テキスト要素を読み込む
    public void BuildText(List<string> scripts)
    {
        ScriptsManager.BuildText(scripts, text, _text_type);
    }

    // 条件に応じてテキストを読み込む
    public void BuildTextWithCond(List<string> scripts, int param)
    {
        // Conditions are tried in array order, and the first match renders its text and stops.
        // With ">5" listed before ">2", a value of 7 uses the first. If none match, the event's
        // own text is used when present; otherwise nothing is added.
        foreach (var cond in conditions)
        {
            if (cond.BuildTextIf(scripts, param))
            {
                return;
            }
        }
        if (text != null)
        {
            BuildText(scripts);
        }
    }

    // 検証
    public void Verify(bool strictly)
    {
        Debug.Log("スクリプト定義ファイルのイベント'" + name + "'の検証を行います");
        if (name == null)
        {
            throw new Exception("スクリプト定義ファイルでイベント名が定義されていないものがあります");
        }
        // スクリプトイベント名に使える文字の仕様チェック
        if (!Regex.IsMatch(name, "^[A-Za-z0-9_]+$"))
        {
            throw new Exception("スクリプト定義ファイルのイベント'" + name + "'ですが、名前は英数字アンダーバーで定義してください");
        }
        // 基本はtextかconditionsを定義したもの
        if (text == null && conditions == null)
        {
            throw new Exception("スクリプト定義ファイルのイベント'" + name + "'は、textまたはconditionsを定義してください");
        }
        // textを定義した場合はその値自体のチェック
        if (text != null)
        {
            ScriptsManager.VerifyText(text, strictly);
        }

        // 条件つきテキストを定義した場合はその値自体のチェック
        if (conditions != null)
        {
            foreach (var cond in conditions)
            {
                cond.Verify(strictly);
            }
        }
        Debug.Log("スクリプト定義ファイルのイベント'" + name + "'の検証に成功しました");
    }
}

// スクリプトの条件
// 実行中に条件を達成しているかとかの判定に使われる
[Serializable]
public sealed class ScriptCondition
{

    [NonSerialized()]
    ScriptCompiledCondition compiledCondition;
    public string condition
    {
        get
        {
            // Null when condition was never set, so Verify can report it.
            return compiledCondition == null ? null : compiledCondition.ToString();
        }
        set
        {
            // Compiling on assignment makes a malformed condition fail during JSON parsing rather
            // than in Verify.
            compiledCondition = ScriptCompiledCondition.Build(value);
        }
    }

    public string[][] text;
    // text_typeはシリアライズされない
    [NonSerialized()]
    TextType _text_type;
    public string text_type
    {
        get
        {
            return TextTypeMeta.ToString(_text_type);
        }
        set
        {
            _text_type = TextTypeMeta.ToTextType(value);
        }
    }

    // 検証
    public void Verify(bool strictly)
    {
        // Both condition and text are required here, while a ScriptEvent needs only one of text or
        // conditions.
        if (condition == null)
        {
            throw new Exception("スクリプト定義ファイルでconditionが定義されていないScriptConditionがあります");
        }
        if (text == null)
        {
            throw new Exception("スクリプト定義ファイルでtextが定義されていないScriptConditionがあります");
        }
        ScriptsManager.VerifyText(text, strictly);
    }

    public bool BuildTextIf(List<string> scripts, int value)
    {
        if (CheckCondition(value))
        {
            // Uses this condition's own text_type, independent of the event's.
            ScriptsManager.BuildText(scripts, text, _text_type);
            return true;
        }
        else
        {
            return false;
        }
    }

    // 条件判定
    bool CheckCondition(int value)
    {
        return compiledCondition.Check(value);
    }

}

// コンパイル式条件
// ついでにToStringで元になった式に戻せるように記録しておく
sealed class ScriptCompiledCondition
{
    delegate bool ScriptConditionMatcher(int l, int r);

    /// <summary>
    /// Anchored at both ends and limited to digits, so values such as "&lt;-1" or "&gt; 3" fail.
    /// For "&lt;=5" the alternation first tries "&lt;", fails on "=5", then backtracks to "&lt;=",
    /// giving operator "&lt;=" and value 5.
    /// </summary>
    static Regex REGEX_CONDITION = new Regex(@"^(=|<|>|<=|>=|!=)([0-9]+)$");

    static ScriptConditionMatcher eq = (l, r) => l == r;
    static ScriptConditionMatcher gt = (l, r) => l > r;
    static ScriptConditionMatcher lt = (l, r) => l < r;
    static ScriptConditionMatcher ge = (l, r) => l >= r;
    static ScriptConditionMatcher le = (l, r) => l <= r;
    static ScriptConditionMatcher ne = (l, r) => l != r;

    static Dictionary<string, ScriptConditionMatcher> OPS = new Dictionary<string, ScriptConditionMatcher> {
        { "=", eq },
        { "<", lt },
        { ">", gt },
        { "<=", le },
        { ">=", ge },
        { "!=", ne }
    };

    ScriptConditionMatcher op;
    int right;
    string str;

    /// <summary>
    /// str is kept only so that ToString can return the source text, which the
    /// ScriptCondition.condition getter passes on.
    /// </summary>
    ScriptCompiledCondition(string str, ScriptConditionMatcher op, int right)
    {
        if (str == null)
        {
            throw new NullReferenceException();
        }
        if (op == null)
        {
            throw new NullReferenceException();
        }
        this.str = str;
        this.op = op;
        this.right = right;
    }

    public static ScriptCompiledCondition Build(string s)
    {
        var m = REGEX_CONDITION.Match(s);
        if (!m.Success)
        {
            throw new Exception("スクリプト定義ファイルのイベント条件'" + s + "'は構文違反です");
        }
        var opString = m.Groups[1].Value;
        if (!OPS.ContainsKey(opString))
        {
            throw new Exception("スクリプト定義ファイルのイベント条件の演算子'" + opString + "'は未対応");
        }
        var op = OPS[opString];
        var valueString = m.Groups[2].Value;
        int value;
        // Only digits reach this point, so parsing fails only on values beyond int range, such as
        // "99999999999".
        if (!int.TryParse(valueString, out value))
        {
            throw new Exception("スクリプト定義ファイルのイベント条件の条件値'" + valueString + "'を数値に変換できません");
        }
        return new ScriptCompiledCondition(s, op, value);

    }

    // 条件達成判定
    public bool Check(int left)
    {
        // The tested value is the left operand: for ">=3", Check(4) evaluates 4 >= 3 and returns
        // true.
        return op(left, right);
    }

    // ToStringでもとにもどす
    public override string ToString()
    {
        return str;
    }

}
