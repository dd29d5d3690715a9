using UnityEngine;
using System.Collections.Generic;

namespace Manager
{
    public class LanguageManager : MonoBehaviour
    {

        public string tableName;
        public Dictionary<string, List<string>> localLanguageDict = new Dictionary<string, List<string>>();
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

        public void ChanageLanguage(int kind)
        {
            languageKind = kind;
            if (ChangeTextUI != null)
            {
                ChangeTextUI();
            }
        }

        public delegate void Del();
        public Del ChangeTextUI;
    }
}
