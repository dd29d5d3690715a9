/*
 * Localizes the Text component on its object. On Start it writes the string for key at the current
 * language index, then subscribes so later language changes rewrite it.
 */
using UnityEngine;
using Manager;

public class UIText : MonoBehaviour
{

    public string key;
    bool temp = true;
    void Start()
    {
        
        GetLocalizeLanguage();
        // Writing once before subscribing sets the text even if the language never changes;
        // LanguageManager must already exist by Start.
        LanguageManager.Instance.ChangeTextUI += new LanguageManager.Del(GetLocalizeLanguage);
    }

    void GetLocalizeLanguage()
    {
        
        if (!string.IsNullOrEmpty(key))
        {
            string str = LanguageManager.Instance.localLanguageDict[key][LanguageManager.languageKind];
            // An empty string leaves the existing text in place, and the this != null check skips
            // objects Unity has destroyed while they are still subscribed.
            if (!string.IsNullOrEmpty(str) && this != null)
            {


                GetComponent<UnityEngine.UI.Text>().text = LanguageManager.Instance.localLanguageDict[key][LanguageManager.languageKind];
                    
              
               

            }
            
        }
    }
}
