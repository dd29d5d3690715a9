/*
 * Declares an empty MonoBehaviour registered under the Utage template UI component menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;

[AddComponentMenu("Utage/TemplateUI/StartChapter")]
public class UtageUguiStartChapter : MonoBehaviour
{
	
}
