/*
 * Leaves the story for the main screen. ReturnMainScreen saves, closes the config and game UI,
 * shows the canvas under "Root1", disables sound, ends the scenario thread and deactivates the
 * engine and manager. It may then show the diamond reward panel.
 */
using UnityEngine;
using Utage;
using Tangzx.ABSystem;
public class ReturnMainGame : MonoBehaviour 
{
     GameObject soundManageres;
    GameObject root;
    GameObject rootChild;
    public AdvScenarioPlayer scenarioPlayer;

    [SerializeField]
    protected AdvEngine engine;
    public GameObject manager;

    public UtageUguiMainGame mainGame;
    public UtageUguiConfig config;

    GameObject root1;
    public AdvEngine Engine
    {
        get { return engine ?? (engine = GameObject.FindObjectOfType<AdvEngine>()); }
    }

    AdvSaveManager saveManager;
    public AdvSaveManager SaveManager
    {
        // Reads the engine field rather than Engine, so engine must already be set when
        // SaveManager is first used.
        get { return saveManager ?? (saveManager = engine.gameObject.GetComponent<AdvSaveManager>()); }
    }

    void Start()
    {
        root1 = GameObject.Find("Root1");
        // root is never assigned, so rootChild is set whenever "Root1" exists, and
        // ReturnMainScreen needs it.
        if (root == null && root1 != null)
        {

            this.rootChild = root1.transform.Find("MainCanvas").gameObject;
           
        }
        soundManageres = GameObject.Find("SoundManager");
        scenarioPlayer = GameObject.Find("AdvEngine").GetComponent<AdvScenarioPlayer>();
    }
    public void OpenConfig()
    {
        config.Open();
        config.GetComponent<PopWindowAnimator>().ShowWindow();
    }

    public void ReturnMainScreen()
    {
        this.SaveManager.OnApplicationQuit();
        config.Close();
        mainGame.Close();
        this.rootChild.SetActive(true);
        this.soundManageres.SetActive(false);
        this.scenarioPlayer.MainThread.OnEndThread();
        this.engine.gameObject.SetActive(false);
        this.manager.SetActive(false);

        int isShowDiaPanel = PlayerPrefs.GetInt("isShowDiaPanel");
        Debug.LogError("return:" + DiamondPanel.getDiaNum);

        // The panel shows only on the first return with a nonzero diamond gain; setting
        // reward_flag to "unfirst" stops later returns from showing it.
        if (EndTitle.reward_flag == "first" && DiamondPanel.getDiaNum != 0)
        {
            DiamondPanel.ShowDiamondPanel();
            EndTitle.isShowDiaPanel = false;
            EndTitle.reward_flag = "unfirst";
        }


    }
}
