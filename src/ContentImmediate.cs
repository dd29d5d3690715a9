/*
 * Measures the size a UI element's layout wants right now. GetPreferredSize forces an immediate
 * layout rebuild on the element. It then asks each axis for either the minimum or the preferred
 * layout size, following the mode set on that axis of the required ContentSizeFitter. The
 * RectTransform and the fitter are looked up on first use and cached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;

[RequireComponent(typeof(UnityEngine.UI.ContentSizeFitter))]
public class ContentImmediate : MonoBehaviour
{

    private RectTransform m_RectTransform;

    private ContentSizeFitter m_ContentSizeFitter;
    private RectTransform rectTransform
    {
        get
        {
            if (m_RectTransform == null)
                m_RectTransform = GetComponent<RectTransform>();
            return m_RectTransform;
        }
    }

    private ContentSizeFitter contentSizeFitter
    {
        get
        {
            if (m_ContentSizeFitter == null)
                m_ContentSizeFitter = GetComponent<ContentSizeFitter>();
            return m_ContentSizeFitter;
        }
    }




    public Vector2 GetPreferredSize()
    {
        // Rebuilding first makes the layout values current within this frame, instead of after the
        // next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        return new Vector2(HandleSelfFittingAlongAxis(0), HandleSelfFittingAlongAxis(1));
    }


    float HandleSelfFittingAlongAxis(int axis)
    {
        // Axis 0 is horizontal and 1 is vertical. Unconstrained and PreferredSize both fall
        // through to the preferred size.
        ContentSizeFitter.FitMode fitting = (axis == 0 ? contentSizeFitter.horizontalFit : contentSizeFitter.verticalFit);
        if (fitting == ContentSizeFitter.FitMode.MinSize)
            return LayoutUtility.GetMinSize(rectTransform, axis);
        else
            return LayoutUtility.GetPreferredSize(rectTransform, axis);
    }
}
