/*
 * Records which scene type is being entered and starts an asynchronous load of the matching scene;
 * CurrentScenType changes at once, before that load finishes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneMgr : SingleTon<SceneMgr>
{
    public SceneType CurrentScenType { get; private set; }

    public void LoadToFirst_1()
    {
        CurrentScenType = SceneType.First_1;
        SceneManager.LoadSceneAsync("test");
    }

    public void LoadToFirst_2()
    {
        CurrentScenType = SceneType.First_2;
        SceneManager.LoadSceneAsync("test_1");
    }

    public void LoadToSecond_1()
    {
        CurrentScenType = SceneType.Second_1;
        SceneManager.LoadSceneAsync("Story_02");
    }   
}
