using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Opens and closes PanelBase panels, keyed by their type name (the key PanelBase.Close uses).
/// A panel sits on its skin, loaded from Resources by skinPath and put under the child named after its layer.
/// </summary>
public class PanelMgr : MonoBehaviour
{
    public static PanelMgr instance;

    private Dictionary<string, PanelBase> dict = new Dictionary<string, PanelBase>();

    void Awake()
    {
        instance = this;
    }

    public T OpenPanel<T>(string skinPath, params object[] args) where T : PanelBase
    {
        string name = typeof(T).ToString();
        if (dict.ContainsKey(name))
        {
            return (T)dict[name];
        }
        GameObject res = Resources.Load<GameObject>(skinPath);
        GameObject skin = res != null ? Instantiate(res) : new GameObject(name);
        T panel = skin.AddComponent<T>();
        panel.skinpath = skinPath;
        panel.skin = skin;
        panel.Init(args);
        dict.Add(name, panel);
        Transform parent = transform.Find(panel.layer.ToString());
        skin.transform.SetParent(parent != null ? parent : transform, false);
        panel.OnShowing();
        panel.OnShowed();
        return panel;
    }

    public void ClosePanel(string name)
    {
        PanelBase panel;
        if (!dict.TryGetValue(name, out panel))
        {
            return;
        }
        panel.OnCloseing();
        dict.Remove(name);
        panel.OnCloseed();
        Destroy(panel.skin);
    }
}
