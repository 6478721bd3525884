/*
 * Turns tag parameter lists into plain data objects for a scenario command system: choices,
 * production titles, speech balloons, narration, hiding, place and wait flags, end effects and the
 * talk window. Each class has a constructor that sets defaults and a static factory. The factory
 * walks a list of "key=value" strings, strips every space, splits on '=' and overwrites only the
 * fields whose key it recognises. Unknown keys are ignored, and a later duplicate key replaces an
 * earlier one. A value that fails to parse as float or bool leaves the default in place. Each
 * entry is expected to contain '=', and only element[1] is read, so "a=b=c" keeps just "b".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MUADCommand
{
    #region 選択肢
    /// <summary>
    /// Holds two string lists for a choice window, select and root. Both start empty, so a tag that
    /// omits either key still gives an empty list rather than null.
    /// </summary>
    public class ModalWindowData
    {
        public List<string> selectList;
        public List<string> rootList;

        public ModalWindowData()
        {
            selectList = new List<string>();
            rootList = new List<string>();
        }

        /// <summary>
        /// Splits on '|' with no trimming or filtering. "A|B|C" gives three items, "A||B" keeps an
        /// empty middle item, and an empty string gives one empty item.
        /// </summary>
        public static List<string> UniqueCharAnalysis(string target)
        {
            return new List<string>(target.Split('|'));
        }

        public static ModalWindowData CreateModalWindowData(List<string> data)
        {
            ModalWindowData modalWindowData = new ModalWindowData();

            foreach (var text in data)
            {
                // Spaces are removed from the whole entry, key and value alike. "select = Yes|No"
                // reads as key "select" with value "Yes|No", but a label such as "Go home" becomes
                // "Gohome".
                string tex = text.Replace(" ", string.Empty);
                List<string> element = new List<string>(tex.Split('='));

                switch (element[0])
                {
                    case "select":
                        // Replaces the list wholesale, so a repeated select key keeps only its
                        // last value.
                        modalWindowData.selectList = UniqueCharAnalysis(element[1]);
                        break;
                    case "root":
                        modalWindowData.rootList = UniqueCharAnalysis(element[1]);
                        break;
                }
            }
            return modalWindowData;
        }

    }
    #endregion

    #region 情報埋め込み
    /// <summary>
    /// Read-only settings for a title/text production. The fields are private, are set only by the
    /// constructor and CreateProductionData, and are exposed through the IProductionInfo getters.
    /// </summary>
    public class ProductionData : MUADManager.IProductionInfo
    {
        string _title;
        string _text;
        MUADManager.ProductionType _type;
        float _time;


        #region getter
        public string title { get { return _title; } }
        public string text { get { return _text; } }
        public MUADManager.ProductionType type { get { return _type; } }
        public float time { get { return _time; } }
        #endregion

        /// <summary>
        /// Defaults are an empty title and text, Fade type and a time of 1.0. An empty title and
        /// text together later send MUADProductionItem down its no-text fade path.
        /// </summary>
        public ProductionData()
        {
            _title = string.Empty;
            _text = string.Empty;
            _type = MUADManager.ProductionType.Fade;
            _time = 1.0f;
        }

        public static ProductionData CreateProductionData(List<string> data)
        {
            ProductionData productionData = new ProductionData();

            foreach (var text in data)
            {
                string tex = text.Replace(" ", string.Empty);
                List<string> element = new List<string>(tex.Split('='));

                float time;

                switch (element[0])
                {
                    case "title":
                        // Title and text are stored after space stripping, so "title=Chapter One"
                        // is kept as "ChapterOne".
                        productionData._title = element[1];
                        break;
                    case "text":
                        productionData._text = element[1];
                        break;
                    case "type":
                        productionData._type = GetProductionType(element[1]);
                        break;
                    case "time":
                        // Time changes only when the value parses as a float, so "time=abc" keeps
                        // 1.0. A zero or negative number is stored as given.
                        if (float.TryParse(element[1], out time))
                        {
                            productionData._time = time;
                        }
                        break;
                }
            }

            return productionData;
        }

        /// <summary>
        /// Maps lower-camel tag words to the enum. The match is case-sensitive, so "Fade" or
        /// "LineFade" miss every case and fall back to Fade, the same as the constructor default.
        /// </summary>
        private static MUADManager.ProductionType GetProductionType(string type)
        {
            switch (type)
            {
                case "none":
                    return MUADManager.ProductionType.None;
                case "fade":
                    return MUADManager.ProductionType.Fade;
                case "allFade":
                    return MUADManager.ProductionType.AllFade;
                case "lineFade":
                    return MUADManager.ProductionType.LineFade;
                case "allLineFade":
                    return MUADManager.ProductionType.AllLineFade;
            }
            return MUADManager.ProductionType.Fade;
        }
    }
    #endregion

    #region 吹き出し

    /// <summary>
    /// Position, timing, size, up value, text and wait/next flags for a speech balloon. Defaults
    /// are x and y at 0, time 1.0, size 52, up 1.0, empty text and both flags true.
    /// </summary>
    public class BalloonData
    {
        public float x;
        public float y;
        public float time;
        public float size;
        public float up;
        public string text;
        public bool isWait;
        public bool isNext;
        public BalloonData()
        {
            x = 0f;
            y = 0f;
            time = 1.0f;
            size = 52f;
            up = 1.0f;
            text = string.Empty;
            isWait = true;
            isNext = true;
        }
        public static BalloonData CreateBalloonData(List<string> data)
        {
            BalloonData balloonData = new BalloonData();

            foreach (var text in data)
            {
                string tex = text.Replace(" ", string.Empty);
                List<string> element = new List<string>(tex.Split('='));
                float num;
                bool boo;
                switch (element[0])
                {
                    case "x":
                        // Every numeric key follows the same pattern: parse, and on failure keep
                        // the default. For example, "x=left" leaves x at 0.
                        if (float.TryParse(element[1], out num))
                        {
                            balloonData.x = num;
                        }
                        break;
                    case "y":
                        if (float.TryParse(element[1], out num))
                        {
                            balloonData.y = num;
                        }
                        break;
                    case "time":
                        if (float.TryParse(element[1], out num))
                        {
                            balloonData.time = num;
                        }
                        break;
                    case "size":
                        if (float.TryParse(element[1], out num))
                        {
                            balloonData.size = num;
                        }
                        break;
                    case "up":
                        if (float.TryParse(element[1], out num))
                        {
                            balloonData.up = num;
                        }
                        break;
                    case "text":
                        balloonData.text = element[1];
                        break;
                    case "isWait":
                        // bool.TryParse accepts "true" or "false" in any letter case. Anything
                        // else, such as "1" or "yes", leaves the flag unchanged.
                        if (bool.TryParse(element[1], out boo))
                        {
                            balloonData.isWait = boo;
                        }
                        break;
                    case "isNext":
                        if (bool.TryParse(element[1], out boo))
                        {
                            balloonData.isNext = boo;
                        }
                        break;
                }
            }
            return balloonData;
        }
    }
    #endregion

    #region ナレーション
    /// <summary>
    /// Narration line settings. Unlike BalloonData and TalkWindow, every flag here defaults to
    /// false and delay to 0, so a bare narration tag has isFade, isWait and isNext all false.
    /// </summary>
    public class NarrationData
    {
        public string showName;
        public string text;
        public bool isFade;
        public bool isWait;
        public bool isNext;
        public float delay;

        public NarrationData()
        {
            showName = string.Empty;
            text = string.Empty;
            isFade = false;
            isWait = false;
            isNext = false;
            delay = 0.0f;
        }

        public static NarrationData CreateNarrationData(List<string> data)
        {
            NarrationData lyricsData = new NarrationData();

            foreach (var text in data)
            {
                string tex = text.Replace(" ", string.Empty);
                List<string> element = new List<string>(tex.Split('='));

                float num;
                bool boo;
                switch (element[0])
                {
                    // The tag key "name" fills showName, and the key "fade" further down fills
                    // isFade, so tag keys and field names differ here.
                    case "name":
                        lyricsData.showName = element[1];
                        break;
                    case "text":
                        lyricsData.text = element[1];
                        break;
                    case "fade":
                        if (bool.TryParse(element[1], out boo))
                        {
                            lyricsData.isFade = boo;
                        }
                        break;
                    case "isWait":
                        if (bool.TryParse(element[1], out boo))
                        {
                            lyricsData.isWait = boo;
                        }
                        break;
                    case "isNext":
                        if (bool.TryParse(element[1], out boo))
                        {
                            lyricsData.isNext = boo;
                        }
                        break;
                    case "delay":
                        // A delay that fails to parse stays 0.0.
                        if (float.TryParse(element[1], out num))
                        {
                            lyricsData.delay = num;
                        }
                        break;
                }
            }
            return lyricsData;
        }

    }
    #endregion

    #region 非表示化
    /// <summary>
    /// Lists which elements a hide tag targets and whether to hide them. isHide defaults to true,
    /// so "isHide=false" is needed to set it false.
    /// </summary>
    public class HideData
    {
        public List<string> nameList;
        public bool isHide;

        public HideData()
        {
            nameList = new List<string>();
            isHide = true;
        }
        public static HideData CreateHideData(List<string> data)
        {
            HideData hideData = new HideData();

            foreach (string text in data)
            {
                string tex = text.Replace(" ", string.Empty);
                List<string> element = new List<string>(tex.Split('='));

                bool boo;
                switch (element[0])
                {
                    case "name":
                        // The value may name several targets joined with '&'. Each one is
                        // translated by GetHideType.
                        hideData.nameList = CreateNameList(element[1]);
                        break;
                    case "isHide":
                        if (bool.TryParse(element[1], out boo))
                        {
                            hideData.isHide = boo;
                        }
                        break;
                }
            }
            return hideData;
        }

        /// <summary>
        /// Passes the text to MUADManager.ReplaceAny with "&amp;＆" and "&amp;" as arguments, then
        /// splits on the ASCII '&amp;'. For example, "nameLabel&amp;talkWindow" gives ["NameLabel",
        /// "TalkWindow"].
        /// </summary>
        private static List<string> CreateNameList(string text)
        {
            text = MUADManager.ReplaceAny(text, "&＆", "&");
            List<string> texList = new List<string>(text.Split('&'));
            List<string> type = new List<string>();

            foreach (string tex in texList)
            {
                type.Add(GetHideType(tex));
            }
            return type;
        }

        /// <summary>
        /// Translates known tag words into the strings returned here, which differ in casing and
        /// wording: "soundLabel" becomes "soundNameLabel" and "option" becomes "Options".
        /// "placeLabel" maps to itself, and any unknown word is passed through unchanged.
        /// </summary>
        private static string GetHideType(string type)
        {
            switch (type)
            {
                case "nameLabel":
                    {
                        return "NameLabel";
                    }
                case "talkWindow":
                    {
                        return "TalkWindow";
                    }
                case "placeLabel":
                    {
                        return "placeLabel";
                    }
                case "soundLabel":
                    {
                        return "soundNameLabel";
                    }
                case "option":
                    {
                        return "Options";
                    }
            }

            return type;
        }
    }
    #endregion

    #region その他の情報
    /// <summary>
    /// Place text plus wait/next flags, both true by default. An omitted place stays the empty
    /// string.
    /// </summary>
    public class OtherData
    {
        public string place;
        public bool isWait;
        public bool isNext;

        public OtherData()
        {
            place = string.Empty;
            isWait = true;
            isNext = true;
        }

        public static OtherData CreateOtherData(List<string> data)
        {
            OtherData otherData = new OtherData();

            foreach (var text in data)
            {
                // Spaces inside the place value are stripped as well, so "place=Old Town" is
                // stored as "OldTown".
                string tex = text.Replace(" ", string.Empty);
                List<string> element = new List<string>(tex.Split('='));

                bool boo;
                switch (element[0])
                {
                    case "place":
                        otherData.place = element[1];
                        break;
                    case "isWait":
                        if (bool.TryParse(element[1], out boo))
                        {
                            otherData.isWait = boo;
                        }
                        break;
                    case "isNext":
                        if (bool.TryParse(element[1], out boo))
                        {
                            otherData.isNext = boo;
                        }
                        break;
                }
            }
            return otherData;
        }
    }
    #endregion

    #region Endタグ
    /// <summary>
    /// The constructor sets nothing, so effect stays null, not empty, when the tag has no effect
    /// key.
    /// </summary>
    public class EndData
    {
        public string effect;

        public EndData()
        {
        }

        public static EndData Create(List<string> data)
        {
            EndData endData = new EndData();

            foreach (var text in data)
            {
                string tex = text.Replace(" ", string.Empty);
                List<string> element = new List<string>(tex.Split('='));
                switch (element[0])
                {
                    case "effect":
                        // A repeated effect key leaves only the last value.
                        endData.effect = element[1];
                        break;
                }
            }

            return endData;
        }

    }
    #endregion

    #region トークウィンドウ
    /// <summary>
    /// Talk window settings. time defaults to 1.0, and isActive, isWait and isNext all default to
    /// true unless the tag overrides them.
    /// </summary>
    public class TalkWindow
    {
        public float time;
        public bool isWait;
        public bool isNext;
        public bool isActive;

        public TalkWindow()
        {
            time = 1.0f;
            isWait = true;
            isNext = true;
            isActive = true;
        }

        public static TalkWindow CreateTalkWindowData(List<string> data)
        {
            TalkWindow tWindow = new TalkWindow();
            foreach (var text in data)
            {
                string tex = text.Replace(" ", string.Empty);
                List<string> element = new List<string>(tex.Split('='));
                bool boo;
                float time;
                switch (element[0])
                {
                    case "time":
                        // A time that fails to parse keeps 1.0.
                        if (float.TryParse(element[1], out time))
                        {
                            tWindow.time = time;
                        }
                        break;
                    case "isActive":
                        if (bool.TryParse(element[1], out boo))
                        {
                            tWindow.isActive = boo;
                        }
                        break;
                    case "isWait":
                        if (bool.TryParse(element[1], out boo))
                        {
                            tWindow.isWait = boo;
                        }
                        break;
                    case "isNext":
                        if (bool.TryParse(element[1], out boo))
                        {
                            tWindow.isNext = boo;
                        }
                        break;
                }
            }
            return tWindow;
        }
    }
    #endregion
}
