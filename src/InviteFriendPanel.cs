/*
 * Drives the invite-friend popup: it shows the player's own invite code, lets them copy or share
 * it, accepts a friend's code once, and lays out five reward progress rows. ShowInviteFriend
 * reuses the panel under its parent or instantiates it from Resources, then InitInvitePanel takes
 * the code from InviteCodeDataManager or fetches it from the server. It also rebinds the button
 * listeners and picks the input or done state from hasEnterCode. Server calls post JSON with the
 * saved uid, ttp and tok, cmd "expand" and a sub-command, and their callbacks treat a reply code
 * of 1 as success. The Android share path writes a merged JPG to savePath, which ShareInviteCode
 * then reads back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using LitJson;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class InviteFriendPanel : MonoBehaviour
{
	[SerializeField] private Button closeBtn;

	[SerializeField] private Text inviteCode;

	[SerializeField] private Button copyBtn;

	[SerializeField] private Button shareBtn;

	[SerializeField] private InputField inputCode;

	[SerializeField] private Button sureBtn;

	[SerializeField] private Button sureBtnDis;

	[SerializeField] private GameObject InputCodeField;

	[SerializeField] private List<Transform> ItemList;

	[SerializeField] private Image rewardIconImg;

	[SerializeField] private GameObject InfoField;

	[SerializeField] private Text InfoText;

	[SerializeField] private UIText InfoUIText;

	[SerializeField] private Image InfoTextImg;

	[SerializeField] private Text InfoTextSub;

	/// <summary>
	/// Path of the last JPG written by MergerTextureAndSave; ShareInviteCode turns it into a file
	/// Uri, so it has to be set before that call.
	/// </summary>
	private string savePath;

	/// <summary>
	/// Asks the server for the player's own invite code. The reply arrives later in
	/// ResponseInviteCode, so the code text keeps its old value until the coroutine finishes.
	/// </summary>
	private void GetInviteCode()
	{
		string token = GameStartData.LoadJsonFromFile("IDInfo", "tok");
		string ttp = GameStartData.LoadJsonFromFile("IDInfo", "ttp");
		string uid = GameStartData.LoadJsonFromFile("IDInfo", "uid");
		JsonData jsonData = new JsonData();
		jsonData["uid"] = uid;
		jsonData["ttp"] = ttp;
		jsonData["tok"] = token;
		jsonData["cmd"] = "expand";
		jsonData["_cmd"] = "invite_code";
		StartCoroutine(WWWEX.WaitForResponse(WWWEX.URL, jsonData.ToJson(), ResponseInviteCode));
	}

	/// <summary>
	/// On success the code is cached in InviteCodeDataManager and IsInit is set, so later openings
	/// show the cached code without another request. A reply whose code field is not an integer
	/// makes int.Parse throw.
	/// </summary>
	private void ResponseInviteCode(string text)
	{
		Debug.LogError("====ResponseInviteCode: " + text);
		JsonData jsonData = JsonMapper.ToObject(text);
		string code = jsonData["code"].ToString();
		if (int.Parse(code) == 1)
		{
			InviteCodeDataManager.InviteCode = jsonData["invite_code"].ToString();
			inviteCode.text = InviteCodeDataManager.InviteCode;
			InviteCodeDataManager.IsInit = true;
		}
		else
		{
			Debug.LogError("获取邀请码失败");
		}
	}

	/// <summary>
	/// Looks for the object named InviteFriendPanelParent. If it already has a child, that first
	/// child is taken as this panel and is re-shown and re-initialised. Otherwise the prefab is
	/// loaded, parented with unit scale and zero local position, and initialised. With no parent it
	/// only logs.
	/// </summary>
	public static void ShowInviteFriend()
	{
		GameObject parentObject = GameObject.Find("InviteFriendPanelParent");
		if (parentObject != null)
		{
			if (parentObject.transform.childCount != 0)
			{
				parentObject.transform.GetChild(0).GetComponent<PopWindowAnimator>().ShowWithoutCreate();
				parentObject.transform.GetChild(0).GetComponent<InviteFriendPanel>().InitInvitePanel();
				return;
			}
			GameObject original = Resources.Load("InviteFriendPanel") as GameObject;
			GameObject panel = UnityEngine.Object.Instantiate(original);
			panel.transform.SetParent(parentObject.transform);
			panel.transform.localScale = Vector3.one;
			panel.transform.localPosition = Vector3.zero;
			panel.GetComponent<InviteFriendPanel>().InitInvitePanel();
		}
		else
		{
			Debug.LogError("No parent: ShowInviteFriend");
		}
	}

	/// <summary>
	/// Shows the info popup with the given text and hides it through a DOTween sequence after a
	/// 2-second delay. Each call starts its own sequence.
	/// </summary>
	private void SetInfoTextAndShow(string contentText)
	{
		InfoText.text = contentText;
		InfoField.GetComponent<PopWindowAnimator>().ShowWithoutCreate();
		Sequence sequence = DOTween.Sequence();
		sequence.AppendCallback(delegate
		{
			InfoField.GetComponent<PopWindowAnimator>().HideWithoutDes();
		}).SetDelay(2f);
		sequence.Play();
	}

	/// <summary>
	/// Runs on every opening of the same instance, so each listener list is cleared before a
	/// handler is added. Without the clearing, repeat openings would stack handlers, and one click
	/// would send several requests.
	/// </summary>
	public void InitInvitePanel()
	{
		if (InviteCodeDataManager.IsInit)
		{
			inviteCode.text = InviteCodeDataManager.InviteCode;
		}
		else
		{
			GetInviteCode();
		}
		if (sureBtn != null)
		{
			sureBtn.onClick.RemoveAllListeners();
			sureBtn.onClick.AddListener(delegate
			{
				CheckInviteCode();
			});
		}
		if (shareBtn != null)
		{
			shareBtn.onClick.RemoveAllListeners();
			shareBtn.onClick.AddListener(delegate
			{
				MergerTextureAndSave();
			});
		}
		if (copyBtn != null)
		{
			copyBtn.onClick.RemoveAllListeners();
			copyBtn.onClick.AddListener(delegate
			{
				CopyInviteCode();
			});
		}
		// The progress rows are rebuilt on each opening, so they follow the current
		// InviteCodeDataManager state.
		InitProgressItems();
		inputCode.onValueChanged.RemoveAllListeners();
		inputCode.onValueChanged.AddListener(delegate(string str)
		{
			EreaseContent(str);
		});
		// hasEnterCode chooses between the editable input state and the locked done state. The
		// else branch matches what CheckSuccess sets after a code is accepted.
		if (!InviteCodeDataManager.hasEnterCode)
		{
			InfoTextImg.sprite = Resources.Load<Sprite>("InviteFriend/invite_code_placeholder");
			InfoUIText.key = "LC_INVITE_Input";
			InfoTextSub.text = LanguageManager.Instance.localLanguageDict["LC_INVITE_Input"][LanguageManager.languageKind];
			inputCode.enabled = true;
			inputCode.text = string.Empty;
			rewardIconImg.sprite = Resources.Load<Sprite>("InviteFriend/diamond_icon_30");
			sureBtn.gameObject.SetActive(true);
			sureBtnDis.gameObject.SetActive(false);
		}
		else
		{
			InfoTextImg.sprite = Resources.Load<Sprite>("InviteFriend/fd_code_placeholder");
			InfoUIText.key = "LC_INVITE_Success_input";
			InfoTextSub.text = LanguageManager.Instance.localLanguageDict["LC_INVITE_Success_input"][LanguageManager.languageKind];
			inputCode.enabled = false;
			inputCode.text = string.Empty;
			rewardIconImg.sprite = Resources.Load<Sprite>("InviteFriend/diamond_icon_done");
			sureBtn.gameObject.SetActive(false);
			sureBtnDis.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the prompt sub-text while the field holds text and restores the input prompt when it
	/// is emptied. This includes emptying done by code elsewhere in this class.
	/// </summary>
	private void EreaseContent(string str)
	{
		if (!string.IsNullOrEmpty(str))
		{
			InfoTextSub.text = string.Empty;
		}
		else
		{
			InfoTextSub.text = LanguageManager.Instance.localLanguageDict["LC_INVITE_Input"][LanguageManager.languageKind];
		}
	}

	/// <summary>
	/// Shares through GJCNativeShare rather than through an Android intent.
	/// </summary>
	public void ShareWithNative()
	{
		StartCoroutine(ShareCodeAndImgIOS());
	}

	private IEnumerator ShareCodeAndImgIOS()
	{
		yield return new WaitForEndOfFrame();
		System.Random rd = new System.Random();
		// rd.Next(1, 4) returns 1, 2 or 3, so one of three cards is chosen, e.g. share_photo_s2.
		string cardName = "share_photo_s" + rd.Next(1, 4);
		Texture2D tempImage = Resources.Load<Texture2D>("ExtraCard/" + cardName);
		Texture2D[] textures = new Texture2D[2]
		{
			tempImage,
			Resources.Load<Texture2D>("CardCombine/combinePart")
		};
		// The canvas is fixed at 629x759. The card is copied with its bottom-left corner at y =
		// 130 and combinePart at y = 0, below it. SetPixels32 needs each block to fit inside the
		// canvas, and GetPixels32 needs both source textures to be readable.
		int width = 629;
		int height = 759;
		Texture2D newTexture = new Texture2D(width, height);
		Color32[] color = textures[0].GetPixels32();
		newTexture.SetPixels32(0, 130, textures[0].width, textures[0].height, color);
		Color32[] colorSub = textures[1].GetPixels32();
		newTexture.SetPixels32(0, 0, textures[1].width, textures[1].height, colorSub);
		newTexture.Apply();
		GJCNativeShare.Instance.NativeShare("#Stories#邀请码为:" + InviteCodeDataManager.InviteCode, newTexture);
		UnityEngine.Object.Destroy(newTexture);
	}

	/// <summary>
	/// Builds the same composite as ShareCodeAndImgIOS and saves it as a JPG in persistentDataPath,
	/// named after the chosen card. It then hands off to ShareInviteCode, which reads savePath.
	/// </summary>
	private void MergerTextureAndSave()
	{
		System.Random rd = new System.Random();
		string cardName = "share_photo_s" + rd.Next(1, 4);
		Texture2D tempImage = Resources.Load<Texture2D>("ExtraCard/" + cardName);
		Texture2D[] textures = new Texture2D[2]
		{
			tempImage,
			Resources.Load<Texture2D>("CardCombine/combinePart")
		};
		int width = 629;
		int height = 759;
		Texture2D newTexture = new Texture2D(width, height);
		Color32[] color = textures[0].GetPixels32();
		newTexture.SetPixels32(0, 130, textures[0].width, textures[0].height, color);
		Color32[] colorSub = textures[1].GetPixels32();
		newTexture.SetPixels32(0, 0, textures[1].width, textures[1].height, colorSub);
		newTexture.Apply();
		savePath = Application.persistentDataPath + "/" + cardName + ".jpg";
		FileStream fileStream = new FileStream(savePath, FileMode.Create, FileAccess.Write);
		byte[] jpgBytes = newTexture.EncodeToJPG();
		// The texture can be destroyed here because jpgBytes already holds the encoded image.
		UnityEngine.Object.Destroy(newTexture);
		fileStream.Write(jpgBytes, 0, jpgBytes.Length);
		fileStream.Close();
		fileStream.Dispose();
		ShareInviteCode();
	}

	private void ShareInviteCode()
	{
		using (AndroidJavaClass strictMode = new AndroidJavaClass("android.os.StrictMode"))
		{
			using (AndroidJavaObject vmPolicyBuilder = new AndroidJavaObject("android.os.StrictMode$VmPolicy$Builder"))
			{
				strictMode.CallStatic("setVmPolicy", vmPolicyBuilder.Call<AndroidJavaObject>("build"));
			}
		}
		using (AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent"))
		{
			using (AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent"))
			{
				// setType is called again later with image/jpeg. The last call wins, so the
				// chooser gets an image share that also carries EXTRA_TEXT.
				intent.Call<AndroidJavaObject>("setType", "text/plain");
				intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "分享");
				intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "Title");
				intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), inviteCode.text);
				intent.Call<AndroidJavaObject>("setFlags", intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK"));
				AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
				AndroidJavaObject file = new AndroidJavaObject("java.io.File", new object[1]
				{
					savePath
				});
				AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("fromFile", new object[1]
				{
					file
				});
				intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uri);
				intent.Call<AndroidJavaObject>("setType", "image/jpeg");
				using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
					AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", new object[2]
					{
						intent,
						"请选择"
					});
					currentActivity.Call("startActivity", chooser);
				}
			}
		}
	}

	/// <summary>
	/// Fills five rows from the InviteDataManager thresholds. A row whose reward was claimed
	/// (GetDict true for its InviteNum) shows as complete. Otherwise it is claimable only when its
	/// InviteNumList entry equals the threshold, and unclaimable rows show CompleteNum as progress.
	/// E.g. threshold 3, list entry 3, not claimed gives 3/3 with the button live. ItemList and
	/// both data lists need at least five entries.
	/// </summary>
	private void InitProgressItems()
	{
		for (int i = 0; i < 5; i++)
		{
			if (!InviteCodeDataManager.GetDict[InviteDataManager.Instance.InviteDataList[i].InviteNum])
			{
				if (InviteCodeDataManager.InviteNumList[i] == InviteDataManager.Instance.InviteDataList[i].InviteNum)
				{
					ItemList[i].GetComponent<InviteProgressItem>().InitProgressItem(i, isComplete: false, InviteDataManager.Instance.InviteDataList[i].InviteNum, canGet: true);
				}
				else
				{
					ItemList[i].GetComponent<InviteProgressItem>().InitProgressItem(i, isComplete: false, InviteCodeDataManager.CompleteNum, canGet: false);
				}
			}
			else
			{
				ItemList[i].GetComponent<InviteProgressItem>().InitProgressItem(i, isComplete: true, InviteDataManager.Instance.InviteDataList[i].InviteNum, canGet: false);
			}
		}
	}

	/// <summary>
	/// Copies the localized LC_INVITE_Code prefix plus the code to the Android clipboard, then
	/// shows the copy-success popup. A Looper is prepared on the calling thread if it has none
	/// before the clipboard service is used.
	/// </summary>
	private void CopyInviteCode()
	{
		AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass clipboardManagerClass = new AndroidJavaClass("android.content.ClipboardManager");
		AndroidJavaObject clipboard = new AndroidJavaClass("android.content.ClipboardManager");
		AndroidJavaClass looper = new AndroidJavaClass("android.os.Looper");
		AndroidJavaClass clipData = new AndroidJavaClass("android.content.ClipData");
		if (looper.CallStatic<AndroidJavaObject>("myLooper") == null)
		{
			looper.CallStatic<AndroidJavaObject>("prepare");
		}
		clipboard = currentActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");
		AndroidJavaObject clip = clipData.CallStatic<AndroidJavaObject>("newPlainText", "data", LanguageManager.Instance.localLanguageDict["LC_INVITE_Code"][LanguageManager.languageKind] + InviteCodeDataManager.InviteCode);
		clipboard.Call("setPrimaryClip", clip);
		SetInfoTextAndShow(LanguageManager.Instance.localLanguageDict["LC_INVITE_Copy_success"][LanguageManager.languageKind]);
	}

	/// <summary>
	/// Sends the typed text as it is, including an empty string. The server decides whether it is
	/// valid, and CheckResult handles the reply.
	/// </summary>
	private void CheckInviteCode()
	{
		string token = GameStartData.LoadJsonFromFile("IDInfo", "tok");
		string ttp = GameStartData.LoadJsonFromFile("IDInfo", "ttp");
		string uid = GameStartData.LoadJsonFromFile("IDInfo", "uid");
		JsonData jsonData = new JsonData();
		jsonData["uid"] = uid;
		jsonData["ttp"] = ttp;
		jsonData["tok"] = token;
		jsonData["cmd"] = "expand";
		jsonData["_cmd"] = "to_be_invit_to";
		jsonData["code"] = inputCode.text;
		StartCoroutine(WWWEX.WaitForResponse(WWWEX.URL, jsonData.ToJson(), CheckResult));
	}

	/// <summary>
	/// On success the cached energy and cash strings are updated from attr before CheckSuccess
	/// refreshes the main UI, so the refresh sees the new values. On failure an error dialog opens
	/// and the field is cleared.
	/// </summary>
	private void CheckResult(string text)
	{
		Debug.LogError("====CheckResult: " + text);
		JsonData jsonData = JsonMapper.ToObject(text);
		string code = jsonData["code"].ToString();
		if (int.Parse(code) == 1)
		{
			SetInfoTextAndShow(LanguageManager.Instance.localLanguageDict["LC_INVITE_Success"][LanguageManager.languageKind]);
			GetProperty.instatce.coffeNum = jsonData["attr"]["energy"].ToString();
			GetProperty.instatce.dianum = jsonData["attr"]["cash"].ToString();
			CheckSuccess();
		}
		else
		{
			InfoPanel.ShowPanel(LanguageManager.Instance.localLanguageDict["LC_INVITE_Error"][LanguageManager.languageKind], 1, LanguageManager.Instance.localLanguageDict["LC_UI_Confirm"][LanguageManager.languageKind]);
			inputCode.text = null;
		}
	}

	/// <summary>
	/// Locks the panel into the done state and sets hasEnterCode so later InitInvitePanel calls
	/// keep it. The input is cleared before the sub-text is set, so any prompt EreaseContent writes
	/// is then replaced by the success text.
	/// </summary>
	private void CheckSuccess()
	{
		RefreshCostUI.RefreshMainUI();
		inputCode.text = string.Empty;
		InfoTextImg.sprite = Resources.Load<Sprite>("InviteFriend/fd_code_placeholder");
		InfoUIText.key = "LC_INVITE_Success_input";
		InfoTextSub.text = LanguageManager.Instance.localLanguageDict["LC_INVITE_Success_input"][LanguageManager.languageKind];
		inputCode.enabled = false;
		rewardIconImg.sprite = Resources.Load<Sprite>("InviteFriend/diamond_icon_done");
		sureBtn.gameObject.SetActive(false);
		sureBtnDis.gameObject.SetActive(true);
		InviteCodeDataManager.hasEnterCode = true;
	}
}
