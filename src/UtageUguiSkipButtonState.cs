/*
 * Each frame, enables or disables a skip toggle depending on whether the engine's current page
 * allows skipping.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;
using DG.Tweening;

[AddComponentMenu("Utage/TemplateUI/SkipButtonState")]
public class UtageUguiSkipButtonState : MonoBehaviour
{
	[SerializeField]
	AdvEngine engine;
	/// <summary>
	/// Uses the serialized engine when one is assigned; otherwise it searches the scene and stores
	/// the found engine in the field for later calls.
	/// </summary>
	public AdvEngine Engine { get { return engine ?? (engine = FindObjectOfType<AdvEngine>()); } }
	public Toggle target;

	void Update()
	{
		if (target == null) return;
		target.interactable = Engine.Page.EnableSkip();
	}
}
