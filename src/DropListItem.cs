/*
 * Handles one entry of the home-screen drop-down. On click it hands its UIText key and visible
 * text to the DropDownListManager on the scene object named DropdownList, setting the key first
 * because PressBtn reads it.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 *  下拉菜单List每一个Item的脚本
 *  2017年4月27日10:12:31
*/
public class DropListItem : MonoBehaviour
{
    private Button itemBtn;
    private Text itemText;
    private DropDownListManager dropDownListManager;
    private UIText btnUIText;
    private void Awake()
    {
        // 实例化组件
        itemBtn = GetComponent<Button>();
        itemText = GetComponentInChildren<Text>();
        dropDownListManager = GameObject.Find("DropdownList").GetComponent<DropDownListManager>();
        // 绑定按钮事件
        itemBtn.onClick.AddListener(OnPressBtn);
        btnUIText = GetComponentInChildren<UIText>();
    }
    /// <summary>
    /// 按钮点击事件
    /// </summary>
    private void OnPressBtn()
    {
        dropDownListManager.nextKeyString = btnUIText.key;
        dropDownListManager.PressBtn(itemText.text);
    }
}
