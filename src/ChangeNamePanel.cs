/*
 * Checks a name typed into an InputField and, when it passes, hands a stored parameter name and
 * value on to the message receiver and the level's ParameManager. NameIsOk must store those values
 * before the confirm button is pressed, since NameVenify sends them rather than the typed text. A
 * rejected name is shown back in red. Update clears that red text once the field gets focus and
 * keeps the placeholder prompt in step with focus and language.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class ChangeNamePanel : MonoBehaviour {

    public static ChangeNamePanel install;
    private int maxLength = 8; //名字最大范围
    private int minLength = 1; //名字最小范围
    public InputField inputField;
    public Text nameInput;       //名称
    public Text placeholder;     //提示语言
    public Button confirmBtn;    //确认按钮
    bool isOver;                  //名字是否符合范围
    string forbidInfo;            //禁止输入名字            
    public static bool isChangeName;
    static string parameName;
    static string text;

    TestRecieveMessage tr;
	void Awake ()
    {
        install = this;
    }

   
    // Use this for initialization
    void Start ()
    {
        confirmBtn.onClick.AddListener(NameVenify);
        isOver = true;
        // Needs a scene object named ResieveMessage with a TestRecieveMessage component; otherwise
        // this lookup throws.
        tr = GameObject.Find("ResieveMessage").GetComponent<TestRecieveMessage>();
    }

    void OnEnable()
    {
        int languageKind = PlayerPrefs.GetInt("LanguageKind");

        if (languageKind == Manager.LanguageManager.Language.ChineseT)
        {
            placeholder.text = "輸入名字";
        }
        else
        {
            placeholder.text = "输入名字";
        }
    }

    void NameVenify()
    {
        int wideCount = 0;
        int narrowCount = 0;
        string input = nameInput.text;
        char[] inputChars = input.ToCharArray();
        //名字输入检测
        for (int i = 0; i < inputChars.Length; i++)
        {
            // Characters above code 255 count as two and the rest as one. For example, two Chinese
            // characters plus "ab" weigh 2*2+2 = 6, within 1..8, while five Chinese characters
            // weigh 10 and fail. An empty name weighs 0 and fails too.
            if (inputChars[i] > 255)
            {
                wideCount = wideCount + 1;

            }
            else
            {

                narrowCount = narrowCount + 1;
            }
         
        }

        int count = wideCount * 2 + narrowCount;

        if (count >= minLength && count <= maxLength)
        {
            isOver = false;
            
        }
        else
        {
            isOver = true;
        }
        
        //输入范围数字、字母、中文、以及符号字符中符号的检查
        string forbidName = "^?![\\u4e00-\\u9fa5a-zA-Z\\d!@#$%^&*.,_+-=]{0,13}$";
        // Only CJK ideographs, ASCII letters and digits pass, up to 13 characters; the weighted
        // length check above is the tighter limit.
        string forbidFruit = "^[\\u4e00-\\u9fa5a-zA-Z\\d]{0,13}$";
        Regex regName = new Regex(forbidName);
        Regex regFruit = new Regex(forbidFruit);

        if (regFruit.IsMatch(nameInput.text) && !isOver) 
        {
            tr.OnEndEditInputFiled(parameName, text);
            GameObject.Find("LevelManager").GetComponent<ParameManager>().ChangeParame(ChapterEventNew.CurStoryName, parameName, text);
            
        }
        else 
        {

            // forbidInfo keeps the raw text so Update can recognise the exact colored string
            // written below.
            forbidInfo = nameInput.text;
            inputField.text = string.Format("<color=#e65151>{0}</color>", forbidInfo);
        }

      
    }

    //名字是否可用
    public static void NameIsOk(string _paramName,string _text)
    {
        parameName = _paramName;
        text = _text;
    }

    public void HideGameObject()
    {
        gameObject.SetActive(false);
    }


    // Update is called once per frame
    void Update ()
    {
	    if(inputField.isFocused)
        {
            placeholder.text = string.Empty;

            if(inputField.text == string.Format("<color=#e65151>{0}</color>", forbidInfo))
            {
                inputField.text = string.Empty;
            }
        }
        else
        {
            int languageKind = PlayerPrefs.GetInt("LanguageKind");

            if (languageKind == Manager.LanguageManager.Language.ChineseT)
            {
                placeholder.text = "輸入名字";
            }
            else
            {
                placeholder.text = "输入名字";
            }
        }
      
	}
}
