/*
 * Receives Utage SendMessage commands from the scenario and handles each by its command name in
 * OnDoCommand, while OnWait sets command.IsWait for the same name. The handlers cover a diamond
 * spend, chapter data, chat-log flags, end screens, a rename panel and the login panel. IsEnough
 * stores its result in isWait, and OnWait hands that to the DiaNum command. The balance is read
 * from CofAndDia.instance.diamondNum, copied into the static diaNum and written back only when the
 * spend is affordable. The first instance to wake becomes the static singleton.
 */
using System;
using UnityEngine;
using Utage;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

/// <summary>
/// Utage入門の「第１２回その３　メッセージセンドを使って任意の処理を行う」
/// スクリプトで実行してもらう機能を、カスタムコマンドの方法を使って実装するサンプルです
/// </summary>
public class TestRecieveMessage : MonoBehaviour
{
    public AdvEngine engine;

    //Test Code
    public GameObject amount;

    private Text text;

    //Test Code
    public int reducedNum = 0;

    public bool isWait = false;

    /// <summary>
    /// Copy of the balance as of the last IsEnough call; CallBackDiaNum passes on this copy, not a
    /// fresh read.
    /// </summary>
    public static int diaNum;

    public static TestRecieveMessage instance;

    public int spentDiaNum1;
    public int spentDiaNum2;

    public float x;
    public float y;

    public GameObject conversationImage;

    public bool isLock;

    public string chapterName;

    public int chapterID;

    public bool isShow;

    public int numSelection;

    //显示修改昵称面板
    public GameObject changeName;

    public InputField inputName;

    public GameObject LoginPanel;

    public GameObject EndTitle;

    public GameObject AtLast;

    void Awake()
    {
        // The amount object starts hidden.
        if (amount != null)
        {
            amount.SetActive(false);
        }

        // The first instance to wake is kept, and any later one destroys its whole GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// senMessageのcommandで使用されるコールバック
    /// </summary>
    /// <param name="command">コマンドデータ</param>
    void OnDoCommand(AdvCommandSendMessage command)
    {
        // A name with no case here is only logged, and OnWait's default then sets no wait.
        switch (command.Name)
        {
            case "DiaNum"://dataname
                GetDia(command);
                break;

            case "ResieveMessage":
                ChangeChapeter(command);
                break;

            case "ChatLog":
                GetIsShow(command);
                break;

            case "ShowEnd":
                ShowEnd();
                break;

            case "ShowAtLast":
                ShowAtLast();
                break;

            //改昵称
            case "ChangeName":
                ChangeName(command);
                break;

            //登录界面
            case "LoginPanel":
                ShowLoginPanel(command);
                break;

            default:
                Debug.Log("Unkonw Message:" + command.Name);
                break;
        }
    }

    /// <summary>
    /// カスタムコマンド終了時に処理をブロックしたり解除するメソッド
    /// </summary>
    /// <param name="command">コマンドデータ</param>
    void OnWait(AdvCommandSendMessage command)
    {
        switch (command.Name)
        {
            case "DiaNum":
                // Keeps the script blocked while IsEnough found the balance short of the spend.
                command.IsWait = isWait;
                break;

            case "ChangeName":
                // The script stays blocked while the rename panel is active and goes on once
                // something hides it.
                command.IsWait = changeName.gameObject.activeSelf;
                break;

            case "LoginPanel":
                // The login command always blocks, and nothing in this class releases it.
                command.IsWait = true;
                break;

            default:
                command.IsWait = false;
                break;
        }
    }

    /// <summary>
    /// Test Code
    /// 2つめの引数に入れた数をダイヤ数に加える
    /// </summary>
    /// <param name="command"></param>
    private void GetDia(AdvCommandSendMessage command)
    {
        // An empty Arg2 gives -20, so a bare DiaNum command spends 20.
        reducedNum = command.ParseCellOptional(AdvColumnName.Arg2, -20);
        IsEnough(reducedNum);
    }

    private void IsEnough(int reduced)
    {
        diaNum = CofAndDia.instance.diamondNum;
        // A spend is taken only when the balance covers it: 20 plus -20 gives 0 and goes on, while
        // 20 plus -25 keeps 20, opens the top-up window and blocks.
        Debug.Log(diaNum);
        if (diaNum + reduced >= 0)
        {
            diaNum += reduced;
            CofAndDia.instance.diamondNum = diaNum;
            isWait = false;
        }
        else
        {
            isWait = true;
            WindowMgr.GetInstance().openWindow("UI", "ReChangeDia");
        }
    }

    public void CallBackDiaNum(DiaNumDelegate diamond)
    {
        diamond.Invoke(diaNum);
    }

    /// <summary>
    /// The name is checked for the substrings "1" and "2": a name holding both sets both fields,
    /// and a name holding neither sets nothing.
    /// </summary>
    public void GetSpentDiaNum(AdvCommandSendMessage command, string name)
    {
        if (name.Contains("1"))
        {
            spentDiaNum1 = command.ParseCell<int>(AdvColumnName.Arg2);
        }

        if (name.Contains("2"))
        {
            spentDiaNum2 = command.ParseCell<int>(AdvColumnName.Arg2);
        }
    }

    private void ChangeChapeter(AdvCommandSendMessage command)
    {
        // The defaults are locked true, the name "chaptername" and ID 0. The receivers get them
        // packed in this order in the object array.
        isLock = command.ParseCellOptional(AdvColumnName.Arg2, true);
        chapterName = command.ParseCellOptional(AdvColumnName.Arg3, "chaptername");
        chapterID = command.ParseCellOptional(AdvColumnName.Arg4, 0);
        SingleTon<NotificationCentre>.GetInstance().SendMessage(MessageContent.Message_SendChapterMessage,
            new object[] { isLock, chapterName, chapterID });
    }

    private void GetIsShow(AdvCommandSendMessage command)
    {
        // Both values are only stored here, with the defaults true and 0.
        isShow = command.ParseCellOptional(AdvColumnName.Arg2, true);
        numSelection = command.ParseCellOptional(AdvColumnName.Arg3, 0);
    }

    public  void ShowEnd()
    {
        EndTitle.SetActive(true);
    }

    private void ShowAtLast()
    {
        AtLast.SetActive(true);
    }

    private void ChangeName(AdvCommandSendMessage command)
    {
        changeName.SetActive(true);
        // Clearing old listeners first keeps repeated ChangeName commands from stacking handlers,
        // so each finished edit passes this command's Arg2 and the typed text to NameIsOk.
        inputName.onEndEdit.RemoveAllListeners();
        inputName.onEndEdit.AddListener((text) =>
        {
            // 只要命中了，这里就会被执行
            ChangeNamePanel.NameIsOk(command.Arg2, text);
        });
    }

    /// <summary>
    /// 修改指定名字的参数数据(ParamName)
    /// </summary>
    /// <param name="paramName">修改的参数名</param>
    /// <param name="text">修改为</param>
    public void OnEndEditInputFiled(string paramName,string text)
    {
        // TrySetParameter returns false for a name it doesn't know, and that case is only logged.
        if (!engine.Param.TrySetParameter(paramName, text))
        {
            Debug.LogError(paramName + "is not found");
        }
    }

    private void ShowLoginPanel(AdvCommandSendMessage command)
    {
        // Tutorial completion is logged and the Tutorials pref is set to 0 before the panel shows.
        DalneRio.SWRestApiHelper.LogTutorialComplete();
        PlayerPrefs.SetInt("Tutorials", 0);
        // The panel is shown by making its CanvasGroup visible and clickable rather than by
        // activating the object.
        CanvasGroup canvasGroup = LoginPanel.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }
}
