// unity4.3+UGUI 给控件添加事件监听
using UnityEngine.EventSystems;  
using UnityEngine.UI;
using UnityEngine;
  
public class EventTriggerListener : EventTrigger  
{
    
    public delegate void Mydelegate(GameObject go);
       public Mydelegate onClick;


    public delegate void UpTriggerClick(GameObject go);
    public UpTriggerClick upTriggerClick;



    /// <summary>
    /// Returns the listener already on go, or adds one, so repeated calls share one component and
    /// its delegates.
    /// </summary>
    public static EventTriggerListener Get(GameObject go)  
    {  
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();  
        if (listener == null)   
            listener = go.AddComponent<EventTriggerListener>();  
  
        return listener;  
    }  


    /// <summary>
    /// Passes this component's GameObject to onClick; with no delegate assigned, a click does
    /// nothing.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        
        if (onClick != null)   
            onClick(gameObject);
        
    }

}  
