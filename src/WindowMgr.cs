/*
 * Lazily created singleton that instantiates window prefabs from Resources under a named container
 * and caches them by name. Opening a cached name reactivates that object instead of creating
 * another. Closing only deactivates, delete destroys and uncaches, and clearCache forgets every
 * entry without destroying it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowMgr {

    public static WindowMgr Instance;

    [SerializeField]
    List<GameObject> objCache = new List<GameObject>();

    private WindowMgr() { }

    public static WindowMgr GetInstance() {

        if (Instance == null) {
            Instance = new WindowMgr();
        }

        return Instance;
    }

    /// <summary>
    /// The new window is renamed to prefabname because findWindow matches on name; a container name
    /// not found in the scene leaves GameObject.Find returning null.
    /// </summary>
    public GameObject openWindow(string containername, string prefabname) {

        GameObject obj = null;

        if (findWindow(prefabname) == null) {
            GameObject prefab = Resources.Load(prefabname) as GameObject;
            GameObject window = GameObject.Instantiate(prefab);
            window.name = prefabname;
            Transform container = GameObject.Find(containername).transform;
            window.transform.SetParent(container);
            // Position and scale are reset relative to the container after parenting, and the
            // world rotation is zeroed.
            window.transform.localPosition = Vector3.zero;
            window.transform.eulerAngles = Vector3.zero;
            window.transform.localScale = Vector3.one;
            objCache.Add(window);
            obj = window;
        }
        else {
            obj = findWindow(prefabname);
            obj.SetActive(true);
        }
        return obj;
    }
    GameObject findWindow(string prefabname) {
        for (int i = 0; i < objCache.Count; i++) {
            if (objCache[i].name == prefabname) {
                return objCache[i];
            }
        }
        return null;
    }
    public void closeWindow(string prefabname) {
        GameObject obj = findWindow(prefabname);
        if (obj != null) {
            obj.SetActive(false);
        }
    }

    public void clearCache() {
        objCache.Clear();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the second findWindow still finds the entry
    /// and removes it from the cache.
    /// </summary>
    public void delete(string prefabname) {
        GameObject.Destroy(findWindow(prefabname));
        objCache.Remove(findWindow(prefabname));
    }
}
