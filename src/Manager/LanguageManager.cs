/*
 * Scene singleton holding localized texts keyed by text key, each a list with one entry per
 * language, plus the static index of the active language. ChangeLanguage sets that index and then
 * invokes ChangeTextUI, which UI texts subscribe to. Each subscriber then re-reads its string at
 * the new index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Manager
{
    public class LanguageManager : MonoBehaviour
    {

        public string tableName;
        public Dictionary<string, List<string>> localLanguageDict = new Dictionary<string, List<string>>();
        /// <summary>
        /// Static, so the choice is shared across scene objects and read directly as a list index;
        /// 0 selects the first entry.
        /// </summary>
        public static int languageKind = 0;
        private static LanguageManager _instance = null;


        public static LanguageManager Instance
        {
            get { return _instance; }
        }
        private void Awake()
        {
            _instance = this;
            if (localLanguageDict == null) { localLanguageDict = new Dictionary<string, List<string>>(); }
        }

        // The language kinds, as LanguageKind stores them: index 0 of each text is zhTW, index 1 zhCN.
        public static class Language
        {
            public const int ChineseT = 0;
            public const int ChineseS = 1;
        }

        public void ChangeLanguage(int kind)
        {
            languageKind = kind;
            // With no subscribers the delegate is null, so this check avoids a
            // NullReferenceException.
            if (ChangeTextUI != null)
            {
                ChangeTextUI();
            }
        }

        public delegate void Del();
        public Del ChangeTextUI;
    }
}
