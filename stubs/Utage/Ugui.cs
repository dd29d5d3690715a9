// Stand-in for Utage (the visual-novel engine): its uGUI parts (UguiNovelText and its generator with the
// project's graphicObjectList, UtageUguiConfig, UtageUguiMainGame, AvatarImage) and the message windows
// (AdvMessageWindowManager, AdvMessageWindow). Plain: they keep state and draw nothing.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Utage
{
	public class UguiNovelText : Text
	{
	}

	public class UguiNovelTextGenerator : MonoBehaviour
	{
		// The inline graphics (emoji) laid out in the text.
		public List<GameObject> graphicObjectList = new List<GameObject>();
	}

	// A screen of the template UI: Open shows it, Close hides it.
	public abstract class UtageUguiView : MonoBehaviour
	{
		public virtual void Open() { gameObject.SetActive(true); }

		public virtual void Close() { gameObject.SetActive(false); }
	}

	public class UtageUguiConfig : UtageUguiView
	{
	}

	public class UtageUguiMainGame : UtageUguiView
	{
	}

	public class AvatarImage : MonoBehaviour
	{
		public bool HasChanged { get; set; }
	}

	public class AdvMessageWindow
	{
		public string Name { get; private set; }
		public string Text { get; private set; }
		public string NameText { get; private set; }

		public AdvMessageWindow(string name) { Name = name; Text = ""; NameText = ""; }

		public void SetText(string text, string nameText) { Text = text ?? ""; NameText = nameText ?? ""; }
	}

	public class AdvMessageWindowManager : MonoBehaviour
	{
		readonly AdvMessageWindow currentWindow = new AdvMessageWindow("MessageWindow");
		public AdvMessageWindow CurrentWindow { get { return currentWindow; } }
	}
}
