/*
 * Shows one reward row of the invite panel. InitProgressItem sets the threshold label, progress
 * text and fill, and enables the claim button only when canGet is true. Claiming posts an
 * invite_reward request with the threshold as step. On success the row marks itself done, updates
 * InviteCodeDataManager and the main-screen badge, and opens DiamondPanel with the diamonds
 * gained.
 */
using LitJson;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class InviteProgressItem : MonoBehaviour
{
	[SerializeField] private Text content;

	[SerializeField] private Text progressText;

	[SerializeField] private Image iconImg;

	[SerializeField] private Image progressImg;

	[SerializeField] private Button getBtn;

	/// <summary>
	/// Row index from the last InitProgressItem call; CheckResult uses it to find this row's data.
	/// </summary>
	private int tempIndex;

	public void InitProgressItem(int index, bool isComplete, int progress, bool canGet)
	{
		tempIndex = index;
		content.text = $"邀請{InviteDataManager.Instance.InviteDataList[index].InviteNum}位朋友";
		progressText.text = $"({progress}/{InviteDataManager.Instance.InviteDataList[index].InviteNum})";
		if (isComplete)
		{
			iconImg.sprite = Resources.Load<Sprite>("InviteFriend/diamond_icon_done");
			progressImg.fillAmount = 1f;
			getBtn.enabled = false;
			return;
		}
		// The fill is progress divided by threshold, e.g. 2 of 5 gives 0.4.
		progressImg.fillAmount = (float)progress / (float)InviteDataManager.Instance.InviteDataList[index].InviteNum;
		if (canGet)
		{
			getBtn.enabled = true;
			getBtn.onClick.AddListener(delegate
			{
				// The lambda captures index, so the request sends this row's threshold.
				GetDiamond(InviteDataManager.Instance.InviteDataList[index].InviteNum);
			});
			iconImg.sprite = Resources.Load<Sprite>("InviteFriend/" + InviteCodeDataManager.ImgNameList[index]);
		}
		else
		{
			iconImg.sprite = Resources.Load<Sprite>("InviteFriend/" + InviteCodeDataManager.ImgNameListSub[index]);
			getBtn.enabled = false;
		}
	}

	private void GetDiamond(int level)
	{
		string token = GameStartData.LoadJsonFromFile("IDInfo", "tok");
		string ttp = GameStartData.LoadJsonFromFile("IDInfo", "ttp");
		string uid = GameStartData.LoadJsonFromFile("IDInfo", "uid");
		JsonData jsonData = new JsonData();
		jsonData["uid"] = uid;
		jsonData["ttp"] = ttp;
		jsonData["tok"] = token;
		jsonData["cmd"] = "expand";
		jsonData["_cmd"] = "invite_reward";
		jsonData["step"] = level.ToString();
		StartCoroutine(WWWEX.WaitForResponse(WWWEX.URL, jsonData.ToJson(), CheckResult));
	}

	private void CheckResult(string text)
	{
		Debug.LogError("====GetDiamondResult: " + text);
		JsonData jsonData = JsonMapper.ToObject(text);
		string code = jsonData["code"].ToString();
		if (int.Parse(code) == 1)
		{
			// InitDict is called with this row's threshold, the same key InviteFriendPanel looks
			// up in GetDict.
			InviteCodeDataManager.isNewGetList[tempIndex] = false;
			InviteCodeDataManager.InitDict(InviteDataManager.Instance.InviteDataList[tempIndex].InviteNum);
			GameObject.Find("MainCanvas/MainScreen/Mask/FunctionBtn/HasNewGetInfo").GetComponent<InviteInfoManager>().ShowInfoItem();
			iconImg.sprite = Resources.Load<Sprite>("InviteFriend/diamond_icon_done");
			getBtn.enabled = false;
			// Diamonds gained are the new cash minus the cached dianum, e.g. 150 - 120 = 30. The
			// cached value is read before anything here changes it.
			DiamondPanel.getDiaNum = int.Parse(jsonData["attr"]["cash"].ToString()) - int.Parse(GetProperty.instatce.dianum);
			DiamondPanel.ShowDiamondPanel();
		}
		else
		{
			Debug.LogError("====GetDiamondResult is Error");
		}
	}
}
