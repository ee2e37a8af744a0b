/*
 * Translates UI Text strings between English and the languages in LanguageList using a fixed
 * table, and retranslates every enabled text when the language changes. While enabled, each
 * component registers OnTextUpdate in CallbackList. ChangeLanguage or ChangeLanguage2 stores the
 * choice under the "language" PlayerPrefs key and runs every registered callback. OnTextUpdate
 * passes the current text through GetStr. GetStr uses FindLanguage to locate an English key or a
 * translation and splices in the chosen language's form. Text that matches nothing is left as it
 * is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SampleScene
{
    [RequireComponent(typeof(Text))]
    public class Language : MonoBehaviour
    {
        public static bool IsChinese()
        {
            // A missing key falls back to the device language, as in GetStr.
            return PlayerPrefs.GetInt("language", (int) Application.systemLanguage) == (int) SystemLanguage.Chinese;
        }

        /// <summary>
        /// Maps each English key to its translations. Each list is indexed in step with
        /// LanguageList, so index 0 holds Chinese.
        /// </summary>
        public static Dictionary<string, List<string>> LanguageDictionary = new Dictionary<string, List<string>>
        {
            {"Weapon clips for all soldiers have been expanded to increase firing time", new List<string> {"所有士兵武器弹夹扩容，增加开火时间"}},
            {"Number of shots", new List<string> {"弹夹数量"}},
            {"About", new List<string> {"玩法说明"}},
            {"Start", new List<string> {"开始游戏"}},
            {"Upgrade", new List<string> {"士兵升级"}},
            {"Props", new List<string> {"商店道具"}},
            {"Not limit bullet in a short time", new List<string> {"短时间内无限子弹"}},
            {"Add a soldier", new List<string> {"快速增加一个士兵"}},
            {"Buy", new List<string> {"购买"}},
            {"Count", new List<string> {"数量"}},
            {"Free", new List<string> {"免费"}},

            {"Name", new List<string> {"名字"}},
            {"Skill", new List<string> {"技能"}},
            {"Level", new List<string> {"升级"}},
            {"Lock", new List<string> {"解锁条件"}},

            {"Killed 240 zombies", new List<string> {"击杀240只僵尸"}},
            {"Killed 480 zombies", new List<string> {"击杀480只僵尸"}},
            {"Killed 800 zombies", new List<string> {"击杀800只僵尸"}},
            {"Killed 1600 zombies", new List<string> {"击杀1600只僵尸"}},

            {"Ranger", new List<string> {"突击兵"}},
            {"Lightning", new List<string> {"闪电兵"}},
            {"Shotgun", new List<string> {"散弹兵"}},
            {"Crack", new List<string> {"神枪手"}},
            {"Commander", new List<string> {"指挥官"}},

            {"snap shot", new List<string> {"快速射击"}},
            {"bullet ejection", new List<string> {"子弹弹射"}},
            {"Shotgun shot", new List<string> {"散弹射击"}},
            {"dartle", new List<string> {"神枪连射"}},
            {"Missile tracking", new List<string> {"导弹跟踪"}},

            {"Resume", new List<string> {"继续游戏"}},
            {"Restart", new List<string> {"重新开始"}},
            {"Menu", new List<string> {"主界面"}},

            {"Distance", new List<string> {"当前距离"}},
            {"MaxDistance", new List<string> {"最远距离"}},
            {"Warning: bullets fired in succession are quickly lightening", new List<string> {"友情提示：连续射击子弹会被快速打光"}},

            {"You lose", new List<string> {"您的帮派被灭了"}},
            {"Touch move shoot", new List<string> {"点击移动射击"}},

            {"Bullet Infinite", new List<string> {"无限子弹"}},
            {"Volume On", new List<string> {"打开声音"}},
            {"Volume Off", new List<string> {"关闭声音"}},

            {"The solider is full", new List<string> {"队伍人数已满"}}
        };

        /// <summary>
        /// Non-English languages that have translations, as SystemLanguage values; a language's
        /// position here is its index into each translation list.
        /// </summary>
        public static List<int> LanguageList = new List<int>
        {
            (int) SystemLanguage.Chinese
        };

        /// <summary>
        /// Static, so it holds the callbacks of all enabled Language components; entries are added
        /// in OnEnable and removed in OnDisable.
        /// </summary>
        private static readonly List<Action> CallbackList = new List<Action>();

        /// <summary>
        /// When true, a text is translated only if it equals a whole English key. When false, the
        /// first key or translation found inside the text is replaced.
        /// </summary>
        public bool AllMatch;

        /// <summary>
        /// Case-insensitive search for str inside text. begin and end give the span, e.g. text "Buy
        /// 3" and str "Buy" give 0 and 3.
        /// </summary>
        public static bool Compare(string text, string str, out int begin, out int end)
        {
            if (text.Contains(str, StringComparison.InvariantCultureIgnoreCase))
            {
                begin = text.IndexOf(str, StringComparison.InvariantCultureIgnoreCase);
                end = begin + str.Length;
                return true;
            }
            begin = -1;
            end = -1;
            return false;
        }

        public static bool FindLanguage(string text, bool allMatch, out List<string> translations, out string english, out int begin, out int end)
        {
            // Longer keys are tried first, e.g. text "Shotgun shot" matches "Shotgun shot" and not
            // "Shotgun" (0 to 7).
            foreach (var entry in LanguageDictionary.OrderByDescending(l => l.Key.Length))
            {
                english = entry.Key;
                translations = entry.Value;
                // Whole-text mode checks only English keys and reports begin and end as -1, which
                // GetStr reads as "replace the whole text".
                if (allMatch)
                {
                    begin = -1;
                    end = -1;
                    if (text.Equals(english, StringComparison.InvariantCultureIgnoreCase))
                        return true;
                }
                else
                {
                    if (Compare(text, english, out begin, out end))
                        return true;

                    // Translations are searched too, so text already shown in Chinese can be found
                    // and switched back to English.
                    foreach (var s in translations)
                    {
                        if (Compare(text, s, out begin, out end))
                            return true;
                    }
                }
            }
            translations = null;
            english = null;
            begin = -1;
            end = -1;
            return false;
        }

        public static string GetStr(string text, bool allMatch = false)
        {
            List<string> translations;
            string english;
            int begin, end;
            if (FindLanguage(text, allMatch, out translations, out english, out begin, out end) == false) return text;

            // An unset key reads as 0 and falls back to the device language.
            var language = PlayerPrefs.GetInt("language");
            if (language == 0) language = (int) Application.systemLanguage;
            string str;
            if (language == (int) SystemLanguage.English)
            {
                if (begin == -1) return english;
                // English: the key is spliced over the matched span, e.g. "购买 3" matched at 0 to 2
                // gives "Buy 3".
                str = text.Substring(0, begin) + english + text.Substring(end);
            }
            else
            {
                var languageIndex = LanguageList.IndexOf(language);
                // A language not in LanguageList leaves the text unchanged. Otherwise the
                // translation at the language's position is used, e.g. Chinese and "Buy 3" give
                // "购买 3".
                if (languageIndex == -1 || languageIndex > translations.Count) return text;
                if (begin == -1) return translations[languageIndex];
                str = text.Substring(0, begin) + translations[languageIndex] + text.Substring(end);
            }
            return str;
        }

        /// <summary>
        /// Same as ChangeLanguage, but static and without the log line.
        /// </summary>
        public static void ChangeLanguage2(int language)
        {
            PlayerPrefs.SetInt("language", language);
            foreach (var action in CallbackList)
                action();
        }

        public void ChangeLanguage(int language)
        {
            Debug.Log("change language " + language);
            PlayerPrefs.SetInt("language", language);
            foreach (var action in CallbackList)
                action();
        }

        #region life cycle

        /// <summary>
        /// Awake and OnEnable both translate. For a string like "开始游戏", the second pass finds the
        /// Start entry's translation and writes back the same text.
        /// </summary>
        public void Awake()
        {
            OnTextUpdate();
        }

        public void OnEnable()
        {
            CallbackList.Add(OnTextUpdate);
            OnTextUpdate();
        }

        public void OnDisable()
        {
            CallbackList.Remove(OnTextUpdate);
        }

        public void OnTextUpdate()
        {
            var text = GetComponent<Text>();
            var str = GetStr(text.text, AllMatch);
            // Assigns only on change, so text with no match is not rewritten.
            if (text.text != str) text.text = str;
        }

        #endregion
    }
}
