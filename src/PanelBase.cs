/*
 * Base for panels that stores the skin path, skin, layer and Init arguments, and offers empty
 * virtual hooks for the show, update and close stages.
 */
using UnityEngine;

public class PanelBase : MonoBehaviour
{
    public string skinpath;
    public GameObject skin;
    public PanelLayer layer;
    public object[] args;

    //方法
    public virtual void Init(params object[] args) {
        this.args = args;
    }

    public virtual void OnShowing()
    {

    }

    public virtual void OnShowed()
    {

    }

    public virtual void Updata()
    {


    }

    public virtual void OnCloseing()
    {

    }

    public virtual void OnCloseed()
    { 
    
    }

    protected virtual void Close()
    {
        // The key handed to PanelMgr is the runtime type's full name, for example "InitPanelCtr".
        string name = this.GetType().ToString();
        PanelMgr.instance.ClosePanel(name);

    }
}
