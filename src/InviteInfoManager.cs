/*
 * Each time the object is enabled, switches between two UI panels through their CanvasGroups. The
 * choice depends on whether any invite reward is waiting and on the static isOpen flag.
 */
using UnityEngine;

public class InviteInfoManager : MonoBehaviour {
    [SerializeField]
    private CanvasGroup cg;
    [SerializeField]
    private CanvasGroup cgInvite;
    public static bool isOpen = false;

    void OnEnable()
    {
        ShowInfoItem();
    }
    public void ShowInfoItem()
    {
        // With a new reward and isOpen false, the first panel shows; with a new reward and isOpen
        // true, the invite panel shows instead; with no new reward, both are hidden. Alpha and
        // blocksRaycasts change together, so a hidden panel also stops taking clicks.
        if (InviteCodeDataManager.HasNewGetInfo() && !isOpen)
        {
            cg.alpha = 1;
            cg.blocksRaycasts = true;
            cgInvite.alpha = 0;
            cgInvite.blocksRaycasts = false;
        }
        else if (InviteCodeDataManager.HasNewGetInfo() && isOpen)
        {
            cg.alpha = 0;
            cg.blocksRaycasts = false;
            cgInvite.alpha = 1;
            cgInvite.blocksRaycasts = true;
        }
        else
        {
            cg.alpha = 0;
            cg.blocksRaycasts = false;
            cgInvite.alpha = 0;
            cgInvite.blocksRaycasts = false; 
        }
    }

    // Update is called once per frame
    void Update()
    {
     
    }

   
}
