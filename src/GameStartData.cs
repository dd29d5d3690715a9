/*
 * Drives the login screen and loads the player's server state into the game's static managers.
 * Control runs through callbacks: LoginGame or ResetGame call RegisterID, whose reply goes to
 * ResponseCreatID, which saves it to the IDInfo file and sends getInfos; that reply reaches
 * ResponsePlayerInfo, which applies it in ParseLVJson and fades out the panel. LoginID skips the
 * first request by reading tok, ttp and uid back from IDInfo. Facebook binding follows the same
 * pattern: CheckAccountBindFB asks the server, and CheckResult either binds or, after a prompt,
 * forces a fresh login.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using LitJson;
public class GameStartData : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so the last GameStartData to awake is the one Instance returns.
	/// </summary>
	private static GameStartData _instance;  

	[SerializeField]
	private UrlType url;

	/// <summary>
	/// Kept in the serialized url field and exposed through the Url property.
	/// </summary>
	public enum UrlType
	{
		Intranet,
		Extranet
	}

	public string text;

	public string gameDataText;

	public string folderName = "PlayInfo";
	public string fileName = "IDInfo";
	public string gameData = "GameData";
	public string defaultUID = "1";

	/// <summary>
	/// Holds the parsed login reply from ResponseCreatID; its tok, ttp and uid are forwarded in the
	/// getInfos request and to remote notifications.
	/// </summary>
	public Dictionary<string, string> messageDic = new Dictionary<string, string>();

	public Dictionary<string,string> lvDic=new Dictionary<string, string>();

	[SerializeField] private Button login, reset;

	CanvasGroup loginCg;

	public Text idText;

	public CanvasGroup teachingCanvas;
	public CanvasGroup mainCanvas;
	public CanvasGroup bg;

	public StoryItem[] storySetState;

	public static GameStartData Instance
	{ 
		get{ 
			return _instance; 
		} 
	}  

	void Awake(){  
		_instance = this;  
	} 

	public UrlType Url {
		get { return url; }
		set {
			url = value;
		}
	}

	/// <summary>
	/// Raw values from the udata object of the getInfos reply, kept as strings; energy and
	/// recover_time are parsed again later in ParseLVJson for the coffee timer.
	/// </summary>
	string energy;
	string maxEnergy;
	string cash;
	string cash_free;
	string time;
	string recover_time;
	string time_sec;

	public GameObject gameStart;

	[SerializeField] private Button FacebookLoginBtn, WechatLoginBtn; 
	[SerializeField] private Text title;
	public ReturnMainGame returnHome;

	public GameObject rhObj;
    string textCreat;
	RemoteNotification RemoteSend;

	void Start()
    {    
        // The localized binding-reward text is used as a format string with 50 filled into its
        // placeholder.
        title.text = string.Format(Manager.LanguageManager.Instance.localLanguageDict["LC_UI_Binding_Diamonds"][Manager.LanguageManager.languageKind], 50);
        // The id label is filled only after a login has set IsShowId to 1, using the id stored by
        // ResponseCreatID.
        if (PlayerPrefs.GetInt("IsShowId") == 1 && idText)
        {
            idText.text = "Id:" + PlayerPrefs.GetString("id");
        }
        // loginCg stays null if this object has no CanvasGroup; HidePanel and HideLogin both check
        // for that.
        loginCg = gameObject.GetComponent<CanvasGroup>();
		if (login) {
			login.onClick.AddListener (LoginGame);
		}
		if (reset) {
			reset.onClick.AddListener (ResetGame);
		}
        if (FacebookLoginBtn)
        {
            FacebookLoginBtn.onClick.AddListener(FacebookLoginGame);
        }

		// Gives RefreshPlayerInfo a delegate so other code can close this panel without holding
		// this component.
		RefreshPlayerInfo.hideLoginPanel = HidePanel;
		storySetState = FindObjectsOfType<StoryItem> ();

		rhObj = GameObject.Find ("Canvas-AdvUI");

		ChapterEventNew.isPrelude = false;
    }

    void FacebookLoginGame()
    {
        // IsFirstLoad is set before control passes to the Facebook login.
        PlayerPrefs.SetInt("IsFirstLoad", 1);
        FacebookLogin.InitFB();
    }

	/// <summary>
	/// Hides the login group and the background independently, each only if it is assigned, unlike
	/// HideLogin which needs both.
	/// </summary>
	public void HidePanel(){
		if (loginCg != null)
		{
			loginCg.DOFade(0, 0.5f);
			loginCg.interactable = false;
			loginCg.blocksRaycasts = false;
		}
		if (bg != null)
		{
			// bg is made invisible at once by setting alpha to 0, so the fade that follows starts
			// from 0.
			bg.alpha = 0f;
			bg.DOFade(0, .5f);
			bg.blocksRaycasts = false;
		}
	}
    void WechatLoginGame()
    {

    }
	public void LoginGame(){
		// The waiting panel shown here is hidden near the end of ParseLVJson, after the player
		// data has been applied.
		LoadWaitingPanel.ShowLoadWaitingPanel ("LoadWaitPanelParent");
        PlayerPrefs.SetInt("IsFirstLoad", 1);
        PlayerPrefs.SetInt("IsShowId",1);

        RegisterID(defaultUID);
	}

    /// <summary>
    /// Restores the outfit list to its three-entry default (first two owned, third not), deletes
    /// IDInfo and all story saves, resets sound, notice and paid flags, clears progress, then
    /// starts a new login and resets every story's prefs.
    /// </summary>
    public void ResetGame()
    {
        List<bool> characterNumber = new List<bool>();
        characterNumber.Add(true);
        characterNumber.Add(true);//服装状态数量增加需要修改
        characterNumber.Add(false);
        AvatorController.boughtList = characterNumber;

        // With IDInfo gone, LoginID cannot read a saved token until ResponseCreatID writes a new
        // file.
        DeleLoginInfo("IDInfo");
        SingleTon<StorySaveProgress>.GetInstance().DeleSaveAll();
        PlayerPrefs.SetInt("bgm", 1);
        PlayerPrefs.SetInt("sound", 1);
        PlayerPrefs.SetInt("notice", 1);
        PlayerPrefs.SetInt("IsRestStory",1);
		PlayerPrefs.SetInt("isPaid",0);
        ProgressManager.isPass.Clear();
		LevelInfo.storyInfo.Clear();
		RegisterID(defaultUID);
        // RefreshProgress is called right after the request is started, not from its callback.
        RefreshProgress();
    }

    /// <summary>
    /// Clears story and pass state, then posts a login command with fixed android fields and
    /// defaultUID as uid; when FacebookLogin is 1 the stored Facebook user id is added as both udid
    /// and pid. The reply is handled by ResponseCreatID.
    /// </summary>
    public void RegisterID(string uid){
        LevelInfo.storyInfo.Clear();
        ProgressManager.isPass.Clear();

	    Dictionary<string, string> creatDic = new Dictionary<string, string>();
		creatDic.Add ("os", "android");	
			creatDic.Add ("acctok", " ");
			creatDic.Add ("platform", "android");
			creatDic.Add ("uid", defaultUID);
			creatDic.Add ("cmd", "login");
        if (PlayerPrefs.GetInt("FacebookLogin") == 1)
        {
            creatDic.Add("udid", PlayerPrefs.GetString("FacebookUserId"));
            creatDic.Add("pid", PlayerPrefs.GetString("FacebookUserId"));
        }
            StartCoroutine(WWWEX.WaitForResponse(WWWEX.URL, creatDic, ResponseCreatID));
    }



    /// <summary>
    /// Overwrites IDInfo with the raw reply, then reads tok, ttp and uid from it to send getInfos
    /// and to register remote notifications. A GameObject named LoadAsset with a RemoteNotification
    /// component must exist, and the reply must hold all three keys, or the dictionary lookups
    /// throw.
    /// </summary>
    void ResponseCreatID(string text){
		
        Debug.LogError("ResponseCreatID received");
        RemoteSend =GameObject.Find("LoadAsset").GetComponent<RemoteNotification>();

		// Save deletes any older IDInfo first, so this reply is what LoginID reads on later
		// sessions.
		Save (text, "IDInfo");
		Dictionary<string, string> js = new Dictionary<string, string>();
		JSONObject infoComString=new JSONObject(text);
		messageDic=infoComString.ToDictionary();
		js.Add ("tok", messageDic["tok"]);
		js.Add ("ttp", messageDic["ttp"]);
		js.Add ("os", "windows");	
		js.Add ("uid", messageDic["uid"]);
		js.Add ("cmd", "getInfos");
		js.Add ("client_ver", "1.0.0");
		// Stored under id for the label that Start shows.
		PlayerPrefs.SetString ("id",js["uid"]);
		StartCoroutine (WWWEX.WaitForResponse (WWWEX.URL, js, ResponsePlayerInfo));
        Debug.LogError("Send1");
        RemoteSend.NotificationInfo(messageDic["tok"], messageDic["ttp"], messageDic["uid"]);
	}

	/// <summary>
	/// Resumes a saved session from IDInfo instead of logging in again; if the file is missing
	/// every value is null and is sent as such.
	/// </summary>
	public void LoginID(){
        RemoteSend = GameObject.Find("LoadAsset").GetComponent<RemoteNotification>();
        Dictionary<string, string> infoDic = new Dictionary<string, string>();
        string token=LoadJsonFromFile("IDInfo","tok");
        string ttp=LoadJsonFromFile("IDInfo","ttp");
        string uid=LoadJsonFromFile("IDInfo","uid");
		infoDic.Add ("tok", token);
		infoDic.Add ("ttp", ttp);
		infoDic.Add ("os", "windows");	
		infoDic.Add ("uid", uid);
		infoDic.Add ("cmd", "getInfos");
		infoDic.Add ("client_ver", "1.0.0");
		StartCoroutine (WWWEX.WaitForResponse (WWWEX.URL, infoDic, ResponsePlayerInfo));
        Debug.LogError("Send2");
        RemoteSend.NotificationInfo(token, ttp, uid);
    }  

	/// <summary>
	/// Both login paths end here: the player data is applied first, then the login panel fades out.
	/// </summary>
	void ResponsePlayerInfo(string text){
        ParseLVJson(text);
		HideLogin ();
	}
		
	/// <summary>
	/// Replaces any existing file, unlike DataFromServer.Save; WriteLine adds a line break after
	/// the content.
	/// </summary>
	void Save(string saveContent, string filename)
	{
        string file = Application.persistentDataPath + "/" + filename;
        if (File.Exists(file))
        {
            File.Delete(file);
        }

        FileInfo fileInfo = new FileInfo(file);
        StreamWriter writer = fileInfo.CreateText();
		writer.WriteLine(saveContent);
		writer.Close();//关闭
		writer.Dispose();//释放
	}

	/// <summary>
	/// Reads the whole file, parses it as a JSON object and returns the value for key; returns null
	/// when the file does not exist and throws when the key is absent. The file is read and parsed
	/// again on every call, so LoginID reads IDInfo three times.
	/// </summary>
	public static string LoadJsonFromFile(string filename,string key)
	{
		string filePath=Application.persistentDataPath +"/" +filename;
		//读取保存的数据
		Dictionary<string ,string> js =new Dictionary<string, string>();
		if (File.Exists(filePath))
		{
			StreamReader sr = new StreamReader(filePath);
			if (sr == null)
			{
				return null;
			}
			string gdJson = sr.ReadToEnd();
			sr.Close();
			sr.Dispose();
			JSONObject infoComString=new JSONObject(gdJson);
			js=infoComString.ToDictionary();
			return js[key];
		}
		return null;
	}

    /// <summary>
    /// Applies the saved language first, then reads udata, builds level and parameter data from
    /// lvData, and fills month card, ad and invite state from exData before syncing story icons,
    /// the coffee timer, the main screen and the outfit list. A non-numeric value makes int.Parse
    /// throw and stops it partway.
    /// </summary>
    void ParseLVJson(string text)
    {
        Debug.LogError("GameStartData: " + text);
		int langKind=PlayerPrefs.GetInt("LanguageKind") ;
		Manager.LanguageManager.Instance.ChangeLanguage(langKind);
		JsonData JsonObj = JsonMapper.ToObject(text);

        #region 基础数据初始化
        energy = JsonObj["udata"]["energy"].ToString();
		maxEnergy = JsonObj["udata"]["maxEnergy"].ToString();
		cash = JsonObj["udata"]["cash"].ToString();
        cash_free = JsonObj["udata"]["cash_free"].ToString();
        recover_time = JsonObj["udata"]["recover_time"].ToString();
		time_sec = JsonObj["udata"]["time_sec"].ToString();
		time = JsonObj["udata"]["time"].ToString();
        if (idText != null)
        {
            idText.text = JsonObj["udata"]["uid"].ToString();
        }

        LevelInfo level=new LevelInfo();
		level.Level (JsonObj["lvData"]);

		ParameInfo para=new ParameInfo();
		para.CreatParameDic (JsonObj["lvData"]);

        // Broadcasts the current energy and cash to listeners of the currency message.
        SingleTon<NotificationCentre>.GetInstance().SendMessage(MessageContent.Message_Currency, this.energy, this.cash);

        // Marks that the last login used this path; BindResult and ForceLoginFB set it back to 0.
        PlayerPrefs.SetInt("DefaultLogin", 1);

		RefreshPlayerInfo.RefeshPlayerInfoType ();

        InviteCodeDataManager.IsInit = false;
        LocalCardManager.ResetAll();
        LocalCardManager.isApply = false;
		//月卡信息初始化
		if (int.Parse (JsonObj ["exData"] ["month_card"] ["day"].ToString ()) <= 0) {
			// A day count of 0 or less resets all three month card fields; otherwise the remaining
			// days and today's claim state come from the reply, e.g. day 5 and state true give
			// hasBought true, leftDays 5, todayGet true.
			RewardData.hasBought = false;
			RewardData.leftDays = 0;
			RewardData.todayGet = false;
		} else {
			RewardData.hasBought = true;
			RewardData.leftDays = int.Parse (JsonObj ["exData"] ["month_card"] ["day"].ToString ());
			RewardData.todayGet = bool.Parse (JsonObj ["exData"] ["month_card"] ["state"].ToString ());
		}
		//每日免费看广告获得咖啡数量限制
		AdsDataManager.leftTimes = int.Parse (JsonObj ["exData"] ["times"].ToString ());

        // The access log is sent only while RefreshCostUI.isAccessLogin is false; setting the flag
        // keeps later logins from sending it again.
        if (!RefreshCostUI.isAccessLogin)
        {
            DalneRio.SWRestApiHelper.LogAccess(); 
            RefreshCostUI.isAccessLogin = true;
        }
        
        #endregion

        #region 邀请码信息初始化
        int inviteMax = int.Parse(JsonObj["exData"]["invite"]["max"].ToString());
        int count = JsonObj["exData"]["invite"]["rw_list"].Count;
        InviteCodeDataManager.hasEnterCode = bool.Parse(JsonObj["exData"]["invite"]["get_rw"].ToString());
        // InitDictAll runs before the per-entry InitDict calls and InitNum runs last, e.g. rw_list
        // [1,3] with max 5 passes 1 and 3 to InitDict, then 5 to InitNum.
        InviteCodeDataManager.InitDictAll();
        for (int i = 0; i < count; i++)
        {
            InviteCodeDataManager.InitDict(int.Parse(JsonObj["exData"]["invite"]["rw_list"][i].ToString()));
        }
        InviteCodeDataManager.InitNum(inviteMax);
       

        //检测是否要显示有新领奖状态信息
        GameObject hasNewGetInfo = GameObject.Find("MainCanvas/MainScreen/Mask/FunctionBtn/HasNewGetInfo");
        // The badge is refreshed only when an object exists at that exact hierarchy path.
        if (hasNewGetInfo != null)
        {
            hasNewGetInfo.GetComponent<InviteInfoManager>().ShowInfoItem();
        }
        #endregion

        // For each story whose GameObject is found by name, InitIcon decides its state: true sets
        // OnReading to 0 and enables the item, false sets it to 1 and disables it. The object must
        // carry StoryItem and NumberChanged components.
        foreach (KeyValuePair<string,LevelInfo> entry in LevelInfo.storyInfo)
        {
            GameObject obj=GameObject.Find(entry.Key);
            if (obj!=null)
            {
                StoryItem st = obj.GetComponent<StoryItem>();
                if (level.InitIcon(entry.Value, entry.Key))
                {
                    PlayerPrefs.SetInt(entry.Key + "OnReading", 0);
                    st.SetState(true);
                }
                else
                {
                    PlayerPrefs.SetInt(entry.Key + "OnReading", 1);
                    st.SetState(false);
                }
                st.gameObject.GetComponent<NumberChanged>().SetCurNum();
            } 
			
        }

        // Below 3 energy the recover countdown is shown, started from recover_time and announced;
        // e.g. energy 2 turns the timer on, while 3 or more only resets the panel.
        if (int.Parse(this.energy) < 3)
        {
            FreeCoffeeManager.Instance.ResetCountingPanel();
            FreeCoffeeManager.Instance.TimeCounterObj.SetActive(true);
            FreeCoffeeManager.Instance.InitRecoverTime(this.recover_time);
            SingleTon<NotificationCentre>.GetInstance().SendMessage(MessageContent.Message_Notification, this.energy, this.recover_time);
        }
		else
		{
			FreeCoffeeManager.Instance.ResetCountingPanel();
		}

		LoadWaitingPanel.HideLoadWaitingPanel ("LoadWaitPanelParent");
		if (rhObj != null) {
			returnHome = rhObj.GetComponent<ReturnMainGame> ();
			returnHome.ReturnMainScreen ();
		}
		MainScripts.Instance.InitMainPanel ();
		StoriesWindowCtr.instance.HideTeachingCanvas();

		// The outfit list is rebuilt with the first two entries owned and the third owned only if
		// IsBuyClothe finds the choice in story 101's selections.
		AvatorController.boughtList.Clear ();
		bool iscloth =IsBuyClothe();
		List<bool> characterNumber = new List<bool>();
        characterNumber.Add(true);
        characterNumber.Add(true);
        characterNumber.Add(iscloth);
        AvatorController.boughtList = characterNumber;

        ClotheDataManager.InitListData();
	}

	/// <summary>
	/// A missing file is only logged, so deleting twice is harmless.
	/// </summary>
	void DeleLoginInfo(string fileName)
	{
		string file = Application.persistentDataPath + "/" + fileName;
		if (File.Exists(file))
		{
			File.Delete(file);
		}
		else
		{
			Debug.Log ("Not found " + file);
		}
	}

	/// <summary>
	/// Enables every StoryItem in the scene, sets each listed story's Id back to 1 when it is in
	/// storyInfo, and resets its prefs to chapter 1, hair index 1 and 0 for reading and outfit
	/// values.
	/// </summary>
	void RefreshProgress()

	{

        storySetState = FindObjectsOfType<StoryItem>();
        foreach(StoryItem story in storySetState)
        {
            story.SetState(true);
        }

        foreach (StoryData storyinfo in ChapterEventNew.StoryDataList)
        {
            if (LevelInfo.storyInfo.ContainsKey(storyinfo.StoryName))
            {
                LevelInfo.storyInfo[storyinfo.StoryName].Id = 1;
            }
            PlayerPrefs.SetInt(storyinfo.StoryName + "Chapter", 1);
            PlayerPrefs.SetInt(storyinfo.StoryName + "OnReading", 0);
            PlayerPrefs.SetInt(storyinfo.StoryName + "InitCloth", 0);

            PlayerPrefs.SetInt(storyinfo.StoryName + "InitStoryClothe", 0);
            PlayerPrefs.SetInt(storyinfo.StoryName + "hairIndex", 1);
            PlayerPrefs.SetInt(storyinfo.StoryName + "clotheIndex", 0);
        }

	}

	/// <summary>
	/// Does nothing unless both loginCg and bg are assigned, whereas HidePanel handles each
	/// separately.
	/// </summary>
	void HideLogin(){
		if (loginCg != null && bg != null) {
			loginCg.DOFade(0, 0.5f);
			loginCg.interactable = false;
			loginCg.blocksRaycasts = false;
			bg.alpha = 0f;
			bg.DOFade(0, 0.5f);
			bg.blocksRaycasts = false;
		}

	}


	#region FB

	/// <summary>
	/// Asks the server, using the session saved in IDInfo and the stored Facebook user id, whether
	/// that id is already bound; the JSON is sent as a string and the reply goes to CheckResult.
	/// </summary>
	public void CheckAccountBindFB(){
		string token=LoadJsonFromFile("IDInfo","tok");
		string ttp=LoadJsonFromFile("IDInfo","ttp");
		string uid=LoadJsonFromFile("IDInfo","uid");
		string fbPlayerID=PlayerPrefs.GetString("FacebookUserId");

		JsonData jsonSend = new JsonData();
		jsonSend ["uid"] = uid;
		jsonSend ["ttp"] = ttp;
		jsonSend ["tok"] = token;
		jsonSend ["cmd"] = "attribute";
		jsonSend ["_cmd"] = "search";
		jsonSend ["pid"] = fbPlayerID;

		StartCoroutine (WWWEX.WaitForResponse (WWWEX.URL, jsonSend.ToJson(), CheckResult));

	}

	/// <summary>
	/// A bind_uid of -1 means no account is bound yet, so binding proceeds; any other value shows a
	/// prompt whose continue action runs ForceLoginFB.
	/// </summary>
	public void CheckResult(string text){
		Debug.LogError ("CheckResult: " + text);
		JsonData response = JsonMapper.ToObject(text);

		string result = response ["bind_uid"].ToString ();

		if (result.Equals ("-1")) {
			BindToFacebook ();
		} else {
			InfoPanel.ShowPanel (Manager.LanguageManager.Instance.localLanguageDict ["LC_UI_FB_Tip"] [Manager.LanguageManager.languageKind], 2,
				Manager.LanguageManager.Instance.localLanguageDict ["LC_UI_Continue"] [Manager.LanguageManager.languageKind], ForceLoginFB);
		}
	}

	/// <summary>
	/// Sends the same session fields as the check with _cmd bind, putting the Facebook id in both
	/// udid and pid.
	/// </summary>
	public void BindToFacebook(){
		string token=LoadJsonFromFile("IDInfo","tok");
		string ttp=LoadJsonFromFile("IDInfo","ttp");
		string uid=LoadJsonFromFile("IDInfo","uid");
		string fbPlayerID=PlayerPrefs.GetString("FacebookUserId");

		JsonData jsonSend = new JsonData();
		jsonSend ["uid"] = uid;
		jsonSend ["ttp"] = ttp;
		jsonSend ["tok"] = token;
		jsonSend ["cmd"] = "attribute";
		jsonSend ["_cmd"] = "bind";
		jsonSend ["udid"] = fbPlayerID;
		jsonSend ["pid"] = fbPlayerID;		

		StartCoroutine (WWWEX.WaitForResponse (WWWEX.URL, jsonSend.ToJson(), BindResult));
	}

	/// <summary>
	/// Only code 1 counts as success: the attr energy and cash replace the stored coffee and
	/// diamond counts, the UI refreshes, the login flags switch to Facebook and user info is
	/// fetched. Any other code is only logged.
	/// </summary>
	public void BindResult(string text){		
		Debug.LogError ("BindResult: " + text);
		JsonData response = JsonMapper.ToObject(text);
		int result = int.Parse (response ["code"].ToString ());
		if (result == 1) {
			int coffee = int.Parse (response ["attr"] ["energy"].ToString ());
			Debug.LogError ("coffee = " + coffee);
			int dia = int.Parse (response ["attr"] ["cash"].ToString ());
			Debug.LogError ("diamonds = " + dia);

			GetProperty.instatce.coffeNum =  response ["attr"] ["energy"].ToString ();
			GetProperty.instatce.dianum=  response ["attr"] ["cash"].ToString ();

			RefreshCostUI.RefreshMainUI ();
			FacebookLogin.needToBind = false;
			Debug.LogError ("绑定成功！");
            InfoPanel.ShowPanel(Manager.LanguageManager.Instance.localLanguageDict["LC_UI_SuccessTip"][Manager.LanguageManager.languageKind], 1, 
				Manager.LanguageManager.Instance.localLanguageDict["LC_UI_Confirm"][Manager.LanguageManager.languageKind]);

			PlayerPrefs.SetInt ("FacebookLogin", 1);
			PlayerPrefs.SetInt ("WechatLogin", 0);
			PlayerPrefs.SetInt("DefaultLogin", 0);
			FacebookLogin.getUserInfo ();

		} else {
			Debug.LogError ("其他错误");
		}
	}
    /// <summary>
    /// Drops local pass data and story saves, switches the flags to Facebook, then runs LoginGame;
    /// since FacebookLogin is now 1, RegisterID sends the Facebook id as udid and pid.
    /// </summary>
    private void ForceLoginFB()
    {
        FacebookLogin.needToBind = false;
        PlayerPrefs.SetInt("FacebookLogin", 1);
        PlayerPrefs.SetInt("WechatLogin", 0);
        PlayerPrefs.SetInt("DefaultLogin", 0);
        ProgressManager.isPass.Clear();
        SingleTon<StorySaveProgress>.GetInstance().DeleSaveAll();
        LoginGame();
        FacebookLogin.getUserInfo();
    }
	#endregion

	/// <summary>
	/// True only when story 101 has a selection list containing 101_ch2_dia_3; a missing story key
	/// returns false.
	/// </summary>
	bool IsBuyClothe(){
		if (ProgressManager.selectionId.ContainsKey ("101")) {
			if (ProgressManager.selectionId ["101"].Contains ("101_ch2_dia_3")) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}
}
