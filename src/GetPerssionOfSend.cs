/*
 * Lazily provides a single instance: the first read of Instance returns one found in the scene, or
 * creates a new GameObject named after the type and adds the component to it.
 */
using UnityEngine;

public class GetPerssionOfSend : MonoBehaviour {
    private static GetPerssionOfSend _instance = null;
    public static GetPerssionOfSend Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GetPerssionOfSend)) as GetPerssionOfSend;
                if (_instance == null)
                {
                    _instance = new GameObject().AddComponent<GetPerssionOfSend>();
                    _instance.gameObject.name = _instance.GetType().FullName;
                }
            }
            return _instance;
        }
    }
}
