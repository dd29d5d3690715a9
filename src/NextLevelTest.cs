/*
 * Wires a button that closes the config window, ends the running scenario and shows one of two end
 * screens, chosen by the current story's level id.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;
using LitJson;

public class NextLevelTest : MonoBehaviour
{
    public AdvEngine engine;
    public Button nextLevel;
    public GameObject config;
    public GameObject endtitle;
    public GameObject atlast;
    private AdvEngine Engine
    {
        // When the field is unassigned, falls back to the first AdvEngine found in the scene and
        // caches it in the field.
        get { return engine ?? (engine = FindObjectOfType<AdvEngine>()); }
    }

	// Use this for initialization
	void Start () {

        nextLevel.onClick.AddListener(NextLevel);
	}

    void NextLevel()
    {
        config.GetComponent<PopWindowAnimator>().HideWindow();
        // An id up to 13 shows the end title and 14 or above shows the final screen, so exactly
        // one of the two branches runs.
        if(LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id <= 13)
        {
            engine.ScenarioPlayer.EndScenario();
            endtitle.SetActive(true);
        }
        if (LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id > 13)
        {
            engine.ScenarioPlayer.EndScenario();
            atlast.SetActive(true);
            
        }
        

    }
}
