// Stand-in for Utage (the visual-novel engine): selections (AdvSelectionManager, AdvSelection,
// AdvUguiSelection) and AdvSelectionTimeLimit with the project's TimeLeft. Only what src/ calls.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Utage
{
	public class AdvSelection
	{
		public int Index { get; private set; }
		public string Text { get; private set; }
		public string JumpLabel { get; private set; }

		public AdvSelection(int index, string text, string jumpLabel)
		{
			Index = index;
			Text = text ?? "";
			JumpLabel = jumpLabel ?? "";
		}
	}

	public class AdvSelectionManager : MonoBehaviour
	{
		public UnityEvent<AdvSelectionManager> OnBeginShow = new UnityEvent<AdvSelectionManager>();
		public UnityEvent<AdvSelectionManager> OnSelected = new UnityEvent<AdvSelectionManager>();
		public UnityEvent<AdvSelectionManager> OnClear = new UnityEvent<AdvSelectionManager>();

		readonly List<AdvSelection> selections = new List<AdvSelection>();
		public List<AdvSelection> Selections { get { return selections; } }
		public bool IsShowing { get; private set; }
		public AdvSelection Selected { get; private set; }

		public AdvSelection AddSelection(string text, string jumpLabel)
		{
			var selection = new AdvSelection(selections.Count, text, jumpLabel);
			selections.Add(selection);
			return selection;
		}

		public void Show()
		{
			IsShowing = true;
			OnBeginShow.Invoke(this);
		}

		// Records the choice, raises OnSelected and jumps to its label when it has one.
		public void Select(int index)
		{
			Selected = selections[index];
			IsShowing = false;
			OnSelected.Invoke(this);
			if (!string.IsNullOrEmpty(Selected.JumpLabel))
			{
				AdvEngine engine = GetComponent<AdvEngine>();
				if (engine != null) engine.JumpScenario(Selected.JumpLabel);
			}
		}

		public void Clear()
		{
			selections.Clear();
			IsShowing = false;
			OnClear.Invoke(this);
		}
	}

	public class AdvUguiSelection : MonoBehaviour
	{
		public AdvSelection Data { get; private set; }

		public void Init(AdvSelection data) { Data = data; }
	}

	// Counts down while enabled; TimeLeft is the share of the time limit still left, from 1 to 0.
	public class AdvSelectionTimeLimit : MonoBehaviour
	{
		public float limitTime = 10f;
		float time;

		public float TimeLeft { get { return limitTime <= 0 ? 0f : Mathf.Clamp01(1f - time / limitTime); } }

		void OnEnable() { time = 0; }

		void Update() { time += Time.deltaTime; }
	}
}
