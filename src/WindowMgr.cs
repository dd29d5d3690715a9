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

    public GameObject openWindow(string containername, string prefabname) {

        GameObject obj = null;

        if (findWindow(prefabname) == null) {
            GameObject res = Resources.Load(prefabname) as GameObject;
            GameObject node1 = GameObject.Instantiate(res);
            node1.name = prefabname;
            Transform ts = GameObject.Find(containername).transform;
            node1.transform.SetParent(ts);
            node1.transform.localPosition = Vector3.zero;
            node1.transform.eulerAngles = Vector3.zero;
            node1.transform.localScale = Vector3.one;
            objCache.Add(node1);
            obj = node1;
        }
        else {
            obj = findWindow(prefabname);
            obj.SetActive(true);
        }
        return obj;
    }
    GameObject findWindow(string prafebname) {
        for (int i = 0; i < objCache.Count; i++) {
            if (objCache[i].name == prafebname) {
                return objCache[i];
            }
        }
        return null;
    }
    public void closeWindow(string prafebname) {
        GameObject obj = findWindow(prafebname);
        if (obj != null) {
            obj.SetActive(false);
        }
    }

    public void clearCache() {
        objCache.Clear();
    }

    public void delete(string prafabname) {
        GameObject.Destroy(findWindow(prafabname));
        objCache.Remove(findWindow(prafabname));
    }
}
