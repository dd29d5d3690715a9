// Stand-in for Utage (the visual-novel engine): the backlog (AdvBacklogManager, AdvBacklog), with the
// project's AdvBacklog.NameShow and MainMessageWindowShow. Only what src/ reads.
using System.Collections.Generic;
using UnityEngine;

namespace Utage
{
	public class AdvBacklog
	{
		public string Text { get; private set; }
		public string MainCharacterNameText { get; private set; }
		// The name as shown above the line.
		public string NameShow { get; private set; }
		// The message window the line showed in ("Right", "Left", "Pang").
		public string MainMessageWindowShow { get; private set; }

		public AdvBacklog(string text, string characterName, string nameShow, string windowShow)
		{
			Text = text ?? "";
			MainCharacterNameText = characterName ?? "";
			NameShow = nameShow ?? "";
			MainMessageWindowShow = windowShow ?? "";
		}
	}

	public class AdvBacklogManager : MonoBehaviour
	{
		[SerializeField]
		int maxLog = 100;

		readonly List<AdvBacklog> backlogs = new List<AdvBacklog>();
		public AdvBacklog LastLog { get { return backlogs.Count > 0 ? backlogs[backlogs.Count - 1] : null; } }

		public AdvBacklog AddLog(string text, string characterName, string nameShow, string windowShow)
		{
			var log = new AdvBacklog(text, characterName, nameShow, windowShow);
			backlogs.Add(log);
			if (backlogs.Count > maxLog) backlogs.RemoveAt(0);
			return log;
		}

		public void Clear() { backlogs.Clear(); }
	}
}
