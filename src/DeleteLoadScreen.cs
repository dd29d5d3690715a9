/*
 * Hides the scene object named LoadScreen once at start if it exists; Update does nothing.
 */
using UnityEngine;

public class DeleteLoadScreen : MonoBehaviour
{
    public GameObject loadScreen;

	void Start ()
    {
        loadScreen = GameObject.Find("LoadScreen");
        if (loadScreen != null)
        {
            loadScreen.SetActive(false);
        }
	}
	
	void Update ()
    {
			
	}
}
