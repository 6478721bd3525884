/*
 * Scans scenario text lines to collect the asset bundle names a scenario needs.
 * ReadResourcesBundleData normalizes each line with Analysis. It takes character names from lines
 * marked with '@', and for markers such as "=se", "=bgm", "=background", "voice=" and "costume="
 * it pulls the value through GetBundleName. A name is added only when it is not already in its
 * category, so names stay in first-seen order. ReadCharacterBundleData instead maps keywords found
 * in the lines to bundle names through the shared CharacterKeyValue table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// アドベンチャーパートの中に保存されてるテキストファイルから読みこんでくるスクリプト
public class MUADReadNeedBandleData : MonoBehaviour
{
    /// <summary>
    /// キャラクター登場のキーワードと自動セットされる
    /// そのキャラクターのアセットバンドル名
    /// </summary>
    public static Dictionary<string, string> CharacterKeyValue = new Dictionary<string, string>();

    /// <summary>
    /// アセットバンドルから読みこんでくるスクリプト
    /// </summary>
    /// <param name="data"></param>
    public static List<string> ReadCharacterBundleData(List<string> data)
    {
        // For each line, every CharacterKeyValue key found anywhere in it adds that key's value
        // once: with the entry "k"->"b", the lines "xk" and "k2" give just ["b"]. An empty table
        // or empty data gives an empty list.
        List<string> bundleNames = new List<string>();

        foreach (var line in data)
        {
            foreach (var key in CharacterKeyValue)
            {
                if (line.IndexOf(key.Key) >= 0 && !(bundleNames.Contains(key.Value)))
                {
                    bundleNames.Add(key.Value);
                }
            }
        }

        return bundleNames;
    }


    /// <summary>
    /// リソースからアセットバンドル名を読みこんでくるスクリプト
    /// </summary>
    public static ADBundleData ReadResourcesBundleData(List<string> data)
    {
        // These lists go to ADBundleData in the order character, sound, background, voice,
        // costume; se and bgm names share the sound list.
        List<string> characterBundleNames = new List<string>();
        List<string> soundBundleNames = new List<string>();
        List<string> backgroundBundleNames = new List<string>();
        List<string> voiceBundleNames = new List<string>();
        List<string> costumeBundleNames = new List<string>();

        foreach (var line in data)
        {
            List<string> analysisdData = MUADReadNeedBandleData.Analysis(line);

            // Analysis returns null only for an empty line, which is skipped.
            if (analysisdData == null)
            {
            }
            else
            {
                #region キャラクター登場する際の処理
                // Character lines are recognized by a half- or full-width '@' anywhere in the raw
                // line. The name is the text before the first half-width comma with every '@' and
                // '＠' removed, so "@abc,smile" gives "abc".
                if (line.IndexOf("@") >= 0 || line.IndexOf("＠") >= 0)
                {
                    // キャラクター欄に名前とキャラ画像を
                    // 分けて入力できるようにするとき
                    // 分けないと大抵が壊れる
                    List<string> splitList = new List<string>(line.Split(','));
                    if (splitList.Count != 0)
                    {
                        // 全角も半角も落とす
                        string characterName = MUADManager.ReplaceAny(splitList[0], "＠@", string.Empty);

                        if (!(characterBundleNames.Contains(characterName)))
                        {
                            characterBundleNames.Add(characterName);
                        }
                    }
                }
                #endregion

                // Each element is tested against every marker. A continue on a missing value skips
                // only the remaining tests for that element. "=se", "=bgm" and "=background" must
                // equal the whole element, while "voice=" and "costume=" match anywhere in it.
                foreach (var splitData in analysisdData)
                {
                    if (splitData == "=se")
                    {
                        string bundleName = GetBundleName(analysisdData, "name");
                        if (bundleName == null)
                        {
                            continue;
                        }
                        // An se value may join several sounds with '&': "a&b" adds "a" and "b".
                        // bgm and background values are kept whole.
                        List<string> splitNames = new List<string>(bundleName.Split('&'));
                        foreach (var name in splitNames)
                        {
                            if (!(soundBundleNames.Contains(name)))
                            {
                                soundBundleNames.Add(name);
                            }
                        }

                    }

                    if (splitData == "=bgm")
                    {
                        string bundleName = GetBundleName(analysisdData, "name");
                        if (bundleName == null)
                        {
                            continue;
                        }
                        if (!(soundBundleNames.Contains(bundleName)))
                        {
                            soundBundleNames.Add(bundleName);
                        }
                    }

                    if (splitData == "=background")
                    {
                        string bundleName = GetBundleName(analysisdData, "name");
                        if (bundleName == null)
                        {
                            continue;
                        }
                        if (!(backgroundBundleNames.Contains(bundleName)))
                        {
                            backgroundBundleNames.Add(bundleName);
                        }
                    }

                    if (splitData.IndexOf("voice=") >= 0)
                    {
                        string bundleName = GetBundleName(analysisdData, "voice");
                        if (bundleName == null)
                        {
                            continue;
                        }
                        // Voice names are lower-cased before splitting on '&', so "A&B" collects
                        // "a" and "b".
                        bundleName = bundleName.ToLower();
                        List<string> splitNames = new List<string>(bundleName.Split('&'));
                        foreach (var name in splitNames)
                        {
                            if (!(voiceBundleNames.Contains(name)))
                            {
                                voiceBundleNames.Add(name);
                            }
                        }
                    }

                    if (splitData.IndexOf("costume=") >= 0)
                    {
                        string bundleName = GetBundleName(analysisdData, "costume");

                        if (bundleName == null)
                        {
                            continue;
                        }

                        if (!(costumeBundleNames.Contains(bundleName)))
                        {
                            costumeBundleNames.Add(bundleName);
                        }
                    }
                }
            }
        }

		// 一番最初に『=background』が使われていない場合は例外が起きるので対処
		backgroundBundleNames.Add ("bg_0000");

        return new ADBundleData(characterBundleNames, soundBundleNames, backgroundBundleNames, voiceBundleNames, costumeBundleNames);
    }


    /// <summary>
    /// モードとかがわかるデータを渡すと必要な名前だけを返すスクリプト
    /// </summary>
    /// <param name="data"></param>
    /// <param name="target"></param>
    public static string GetBundleName(List<string> data, string target)
    {
        // Returns the text between the first and second '=' of the first element that contains
        // target anywhere, so "name=bg01" gives "bg01". Field order matters when several elements
        // contain target. Returns null when no element does.
        foreach (var word in data)
        {
            if (word.IndexOf(target) >= 0)
            {
                List<string> splitData = new List<string>(word.Split('='));
                return splitData[1];
            }
        }
        return null;
    }

    /// <summary>
    /// 全角文字の名前、全角カンマなどに対応しているアセットバンドルから
    /// データを取り出して細かく分析するスクリプト
    /// </summary>
    /// <param name="data"></param>
    public static List<string> Analysis(string data)
    {
        // An empty string returns null rather than an empty list; callers use null to skip the
        // line.
        if (data.Length == 0)
        {
            return null;
        }

        List<string> splitData = new List<string>();

        // Full-width 、 becomes a comma, ＆ becomes &, ＠ becomes @, and space characters are
        // stripped before splitting on commas: "=bgm、name=b1" becomes ["=bgm", "name=b1"].
        data = MUADManager.ReplaceAny(data, "、", ",");
        data = MUADManager.ReplaceAny(data, "＆", "&");
        data = MUADManager.ReplaceAny(data, "　 ", string.Empty);
        data = MUADManager.ReplaceAny(data, "＠", "@");

        splitData = new List<string>(data.Split(','));

        return splitData;
    }
}
