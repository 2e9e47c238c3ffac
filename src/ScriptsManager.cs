/*
 * Loads script events from the "scripts" JSON resource, holds the name variables they refer to,
 * and renders their text lines by replacing {name} placeholders. Init fills the variables from
 * PlayerPrefs, parses the events with LitJson and verifies each one; the lock and the inited flag
 * make the first successful call the only one that does this work. OnEvent and OnEventWithCond
 * find an event by name and let it append rendered lines to the caller's list through BuildText
 * and Render. ForceInit clears this shared state so that names changed at run time take effect.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

// スクリプトファイルの処理担当
public static class ScriptsManager
{
    // 変数記述用のRegexとMatchEvaluator
    static Regex RENDERER = new Regex(@"\{([^\}]+)\}");
    static MatchEvaluator ME = new MatchEvaluator(RenderVariable);

    // 初期化制御
    static object locko = new object();
    static bool inited = false;

    // スクリプト定義ファイルとして読み込んだ情報
    static Dictionary<string, string> variables = new Dictionary<string, string>();
    static Dictionary<string, ScriptEvent> events = new Dictionary<string, ScriptEvent>();

    // 強制初期化
    // このクラスの初期化処理を強制的にやり直す
    public static void ForceInit(bool strictly = true)
    {
        // The reset runs under the lock, but Init is called after the lock is released; Init locks
        // again and re-checks inited. Without this reset Init would return at once, because it
        // does nothing after its first success.
        lock (locko)
        {
            if (inited)
            {
                Debug.Log("スクリプト定義ファイルの初期化はされいましたが強制初期化します");
            }
            variables.Clear();
            events.Clear();
            inited = false;
        }
        Init(strictly);
    }

    // 初期化
    // スクリプト定義ファイルを読み込んで検証する
    // strictlyを指定すると、未定義の変数を使ってた場合にバリデートで失敗する
    public static void Init(bool strictly = true)
    {
        // inited is read before the lock and again inside it. The second check stops a caller that
        // waited on the lock from loading a second time. inited is set only after InternalInit
        // returns, so if loading or verification throws it stays false and the next call retries.
        if (inited)
        {
            Debug.Log("スクリプト定義ファイルの初期化はすでに完了しています(1)");
            return;
        }
        lock (locko)
        {
            if (inited)
            {
                Debug.Log("スクリプト定義ファイルの初期化はすでに完了しています(2)");
                return;
            }
            Debug.Log("スクリプト定義ファイルの初期化を開始します");
            InternalInit(strictly);
            Debug.Log("スクリプト定義ファイルの初期化が完了しました");
            inited = true;
        }
    }

    // スクリプト定義ファイル検証
    public static void Verify(bool strictly)
    {
        Debug.Log("スクリプト定義ファイルの検証を行います");
        foreach (KeyValuePair<string, ScriptEvent> e in events)
        {
            e.Value.Verify(strictly);
        }
        Debug.Log("スクリプト定義ファイルの検証に成功しました");
    }

    // スクリプト用のテキスト定義内に含まれる変数が適正かチェックする
    public static void VerifyText(string[][] text, bool strictly = true)
    {
        // A name must consist of ASCII letters, digits or underscores, and with strictly it must
        // already be a key in variables. With strictly false only the syntax is checked, and an
        // undefined name throws later in RenderVariable when the text is rendered.
        foreach (string[] serials in text)
        {
            foreach (string scr in serials)
            {
                MatchCollection mc = RENDERER.Matches(scr);
                foreach (Match m in mc)
                {
                    string name = m.Groups[1].Value;
                    // 変数名の仕様チェック
                    if (!Regex.IsMatch(name, "^[A-Za-z0-9_]+$"))
                    {
                        throw new Exception("スクリプト定義ファイル '" + scr + "'の変数'" + name + "'は変数名の仕様に違反しています");
                    }
                    // 定義されている変数チェック
                    if (strictly && !variables.ContainsKey(name))
                    {
                        throw new Exception("スクリプト定義ファイル '" + scr + "'の変数'" + name + "'は定義されていない変数です");
                    }
                }
            }
        }
    }

    // 実際の初期化
    // 入力情報の取り込みとスクリプト定義ファイルの読み込みだけ済ますので、
    // 実際の検証のタイミングはstrictlyパラメータに渡す
    static void InternalInit(bool strictly)
    {
        // 失敗した前回の読み込みの残りを消す
        variables.Clear();
        events.Clear();
        // Empty stored values fall back to built-in defaults, the same ones
        // SettingController.Start shows. The variable messengerName comes from the PlayerPrefs key
        // broadName. Variables are set before Load and Verify because strict verification looks
        // names up in this dictionary.
        if(PlayerPrefs.GetString("playerName") != string.Empty) {
            SetVariable("playerName", PlayerPrefs.GetString("playerName"));
        } else {
            SetVariable("playerName", "鈴木");
        }

        if(PlayerPrefs.GetString("enemyName") != string.Empty) {
            SetVariable("enemyName", PlayerPrefs.GetString("enemyName"));
        } else {
            SetVariable("enemyName", "佐藤");
        }

        if(PlayerPrefs.GetString("broadName") != string.Empty) {
            SetVariable("messengerName", PlayerPrefs.GetString("broadName"));
        } else {
            SetVariable("messengerName", "田中");
        }

        Load();
        Verify(strictly);
    }

    // スクリプト定義ファイルを読み込む
    static void Load()
    {
        // If the resource is not found, events_asset is null and reading .text throws inside the
        // try, so this case ends in the same corrupted-file exception as bad JSON.
        var events_asset = Resources.Load("scripts") as TextAsset;
        ScriptEvent[] scrs;
        try
        {
            scrs = JsonMapper.ToObject<ScriptEvent[]>(events_asset.text);
        }
        catch (Exception e)
        {
            Debug.Log(events_asset);
            throw new Exception("スクリプト定義ファイルが破損しています\n", e);
        }
        foreach (var e in scrs)
        {
            // A duplicate name throws while the earlier events are still in the dictionary, and
            // inited stays false.
            if (events.ContainsKey(e.name))
            {
                throw new Exception("スクリプト定義ファイルで、イベント '" + e.name + "'が重複しています");
            }
            events.Add(e.name, e);
            Debug.Log("スクリプト定義ファイルからイベント '" + e.name + "'を読み込みました");
        }
    }

    static string LoadJson(string name)
    {
        FileInfo sampleFile = new FileInfo(Application.dataPath + "/" + name);
        string json;
        using (var reader = new StreamReader(sampleFile.OpenRead(), System.Text.Encoding.UTF8))
        {
            json = reader.ReadToEnd();
        }
        return json;
    }

    // 変数設定
    public static void SetVariable(string name, string value)
    {
        Debug.Log("SetVariable:" + name + "=>" + value);
        // Dictionary.Add throws on an existing name, so each variable can be set only once between
        // clears.
        variables.Add(name, value);
    }


    // スクリプトイベント設定(0,1パラメータ)
    public static void OnEvent(string eventname, List<string> scripts)
    {
        if (!events.ContainsKey(eventname))
        {
            throw new Exception("スクリプト定義ファイルにイベント'" + eventname + "'は定義されていません");
        }
        var ev = events[eventname];
        ev.BuildText(scripts);
    }

    // スクリプトイベント設定(条件つきの場合)
    public static void OnEventWithCond(string eventname, List<string> scripts, int cond)
    {
        if (!events.ContainsKey(eventname))
        {
            throw new Exception("スクリプト定義ファイルにイベント'" + eventname + "'は定義されていません");
        }
        var ev = events[eventname];
        ev.BuildTextWithCond(scripts, cond);
    }

    // テキストを表示する用に生成する
    public static void BuildText(List<string> scripts, string[][] text, TextType text_type)
    {
        // serial picks one random row and appends all of its strings in order. parallel appends
        // one random string from each row. For example, with text [["a","b"],["c","d"]], serial
        // adds "a","b" or "c","d", while parallel adds two lines such as "a","d". Random.Range
        // with int bounds excludes the upper bound, so an index stays in range as long as the
        // array or row it picks from has entries.
        switch (text_type)
        {
            case TextType.serial:
                foreach (var scr in text[UnityEngine.Random.Range(0, text.Length)])
                {
                    scripts.Add(Render(scr));
                }
                break;
            case TextType.parallel:
                foreach (var scr in text)
                {
                    scripts.Add(Render(scr[UnityEngine.Random.Range(0, scr.Length)]));
                }
                break;
        }
    }

    /*************************
     * スクリプト内変数の解釈処理
     ************************/
    // スクリプト内の{foo}という書式を解決する
    public static string Render(string s)
    {
        // With playerName set to "P1", "{playerName} wins" becomes "P1 wins"; a string without
        // braces comes back unchanged.
        return RENDERER.Replace(s, ME);
    }

    static string RenderVariable(Match m)
    {
        var name = m.Groups[1].Value;
        // An undefined name throws, and the message lists every defined name with its value.
        if (!variables.ContainsKey(name))
        {
            var buffer = "スクリプト用jsonで利用されている変数'" + name + "'は定義されていません\n";
            buffer += "定義されている変数:\n";
            foreach (var kv in variables)
            {
                buffer += kv.Key + "=>" + kv.Value + "\n";
            }
            throw new Exception(buffer);
        }
        else
        {
            return variables[name];
        }
    }


}
