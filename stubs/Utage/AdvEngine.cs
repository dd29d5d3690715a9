// Stand-in for Utage (the visual-novel engine): AdvEngine and the parts src/ reaches through it
// (parameters, scenario player and its command delivery, page, config). Plain: it reads no scenario
// books and draws nothing. The members marked "stand-in only" are how a test plays a scenario's part.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Utage
{
	public class AdvEngine : MonoBehaviour
	{
		readonly AdvParamManager param = new AdvParamManager();
		readonly AdvSettingDataManager dataManager = new AdvSettingDataManager();
		AdvScenarioPlayer scenarioPlayer;
		AdvPage page;
		AdvConfig config;
		AdvSaveManager saveManager;
		AdvBacklogManager backlogManager;
		AdvSelectionManager selectionManager;
		AdvMessageWindowManager messageWindowManager;

		public AdvParamManager Param { get { return param; } }
		public AdvScenarioPlayer ScenarioPlayer { get { return Part(ref scenarioPlayer); } }
		public AdvPage Page { get { return Part(ref page); } }
		public AdvConfig Config { get { return Part(ref config); } }
		public AdvSaveManager SaveManager { get { return Part(ref saveManager); } }
		public AdvBacklogManager BacklogManager { get { return Part(ref backlogManager); } }
		public AdvSelectionManager SelectionManager { get { return Part(ref selectionManager); } }
		public AdvMessageWindowManager MessageWindowManager { get { return Part(ref messageWindowManager); } }

		public bool IsStarted { get; private set; }
		public bool IsEndScenario { get { return ScenarioPlayer.IsEndScenario; } }

		// The engine's parts are components on its GameObject, as src/ finds them there (GetComponent<AdvSaveManager>()).
		T Part<T>(ref T cache) where T : Component
		{
			if (cache == null)
			{
				cache = GetComponent<T>();
				if (cache == null) cache = gameObject.AddComponent<T>();
			}
			return cache;
		}

		void Awake()
		{
			Part(ref scenarioPlayer);
			Part(ref page);
			Part(ref config);
			Part(ref saveManager);
			Part(ref backlogManager);
			Part(ref selectionManager);
			Part(ref messageWindowManager);
		}

		public void StartGame(string scenarioLabel)
		{
			IsStarted = true;
			BacklogManager.Clear();
			SelectionManager.Clear();
			JumpScenario(scenarioLabel);
		}

		public void JumpScenario(string label)
		{
			ScenarioPlayer.JumpScenario(label);
		}

		// Stand-in only: delivers a SendMessage command line (Arg1 = message name) to ScenarioPlayer.SendMessageTarget,
		// as a scenario would. Returns the command; the scenario then waits while its IsWait stays true.
		public AdvCommandSendMessage SendMessageCommand(string name, string arg2 = "", string arg3 = "", string arg4 = "", string arg5 = "", string arg6 = "", string text = "")
		{
			var command = new AdvCommandSendMessage(AdvCommand.MakeRow("SendMessage", text, name, arg2, arg3, arg4, arg5, arg6));
			ScenarioPlayer.DoCommand(command);
			return command;
		}

		// Stand-in only: delivers a SendMessageByName command line: the GameObject named objectName gets the
		// method functionName with the command, as a scenario would.
		public AdvCommandSendMessageByName SendMessageByNameCommand(string objectName, string functionName, string arg3 = "", string arg4 = "", string arg5 = "", string arg6 = "", string text = "")
		{
			var command = new AdvCommandSendMessageByName(AdvCommand.MakeRow("SendMessageByName", text, objectName, functionName, arg3, arg4, arg5, arg6));
			ScenarioPlayer.DoCommand(command);
			return command;
		}

		// Stand-in only: shows one page of text as a scenario would: the page's text, a backlog entry
		// (windowName is the window the line shows in, e.g. "Right", "Left", "Pang"), then Page.OnEndPage.
		public AdvBacklog AddBacklogPage(string text, string characterName = "", string windowName = "", string nameShow = null)
		{
			Page.SetText(text, characterName, windowName);
			AdvBacklog log = string.IsNullOrEmpty(text) ? null : BacklogManager.AddLog(text, characterName, nameShow ?? characterName, windowName);
			Page.EndPage();
			return log;
		}

	}

	// Scenario variables, typed string / int / float / bool.
	public class AdvParamManager
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public IEnumerable<string> Names { get { return values.Keys; } }

		public bool HasParameter(string name) { return name != null && values.ContainsKey(name); }

		public object GetParameter(string name)
		{
			object value;
			return name != null && values.TryGetValue(name, out value) ? value : null;
		}

		// Defines the parameter, or sets it (converted to its type) when it exists.
		public void SetParameter(string name, object value)
		{
			if (!TrySetParameter(name, value))
			{
				if (HasParameter(name))
				{
					Debug.LogError(name + " : cannot set " + value);
					return;
				}
				values[name] = IsParamType(value) ? value : (value == null ? "" : value.ToString());
			}
		}

		// Sets an existing parameter, converting the value to its type; false if it isn't defined or won't convert.
		public bool TrySetParameter(string name, object value)
		{
			object old;
			if (name == null || !values.TryGetValue(name, out old) || value == null) return false;
			Type type = old.GetType();
			object converted;
			if (value.GetType() == type) converted = value;
			else if (!StringGridRow.TryConvert(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), type, out converted)) return false;
			values[name] = converted;
			return true;
		}

		public void Clear() { values.Clear(); }

		static bool IsParamType(object value)
		{
			return value is string || value is int || value is float || value is bool;
		}

		public Dictionary<string, object> Snapshot() { return new Dictionary<string, object>(values); }

		public void Restore(Dictionary<string, object> data)
		{
			values.Clear();
			foreach (var pair in data) values[pair.Key] = pair.Value;
		}
	}

	public class AdvScenarioThread
	{
		public bool IsPlaying { get; set; }

		public void OnEndThread() { IsPlaying = false; }
	}

	public class AdvScenarioPlayer : MonoBehaviour
	{
		// Receives SendMessage commands ("OnDoCommand", "OnWait").
		public GameObject SendMessageTarget;

		readonly AdvScenarioThread mainThread = new AdvScenarioThread();
		public AdvScenarioThread MainThread { get { return mainThread; } }

		public bool IsEndScenario { get; private set; }
		public string CurrentScenarioLabel { get; private set; }
		// Every label jumped to, in order.
		public List<string> JumpHistory { get; private set; }
		public AdvCommand WaitingCommand { get; private set; }
		public bool IsWaitingCommand { get { return WaitingCommand != null; } }

		public AdvScenarioPlayer()
		{
			CurrentScenarioLabel = "";
			JumpHistory = new List<string>();
		}

		public void JumpScenario(string label)
		{
			CurrentScenarioLabel = label ?? "";
			JumpHistory.Add(CurrentScenarioLabel);
			IsEndScenario = false;
			mainThread.IsPlaying = true;
		}

		public void EndScenario()
		{
			IsEndScenario = true;
			WaitingCommand = null;
			mainThread.OnEndThread();
		}

		public void DoCommand(AdvCommand command)
		{
			var sendMessage = command as AdvCommandSendMessage;
			if (sendMessage != null)
			{
				if (SendMessageTarget == null)
				{
					Debug.LogError("SendMessageTarget is null");
					return;
				}
				SendMessageTarget.SendMessage("OnDoCommand", sendMessage, SendMessageOptions.DontRequireReceiver);
				SendMessageTarget.SendMessage("OnWait", sendMessage, SendMessageOptions.DontRequireReceiver);
				WaitingCommand = sendMessage.IsWait ? command : null;
				return;
			}
			var byName = command as AdvCommandSendMessageByName;
			if (byName != null)
			{
				GameObject target = GameObject.Find(byName.Name);
				if (target == null)
				{
					Debug.LogError("SendMessageByName: not found GameObject " + byName.Name);
					return;
				}
				target.SendMessage(byName.FunctionName, byName, SendMessageOptions.RequireReceiver);
				WaitingCommand = byName.IsWait ? command : null;
			}
		}

		// The scenario stays on a waiting command; SendMessage receivers are asked "OnWait" each frame.
		void Update()
		{
			var sendMessage = WaitingCommand as AdvCommandSendMessage;
			if (sendMessage != null)
			{
				if (SendMessageTarget != null) SendMessageTarget.SendMessage("OnWait", sendMessage, SendMessageOptions.DontRequireReceiver);
				if (!sendMessage.IsWait) WaitingCommand = null;
				return;
			}
			var byName = WaitingCommand as AdvCommandSendMessageByName;
			if (byName != null && !byName.IsWait) WaitingCommand = null;
		}
	}

	public class AdvPageData
	{
		public string Text { get; set; }
		public string CharacterName { get; set; }
		public string WindowName { get; set; }
		public bool IsEmptyText { get { return string.IsNullOrEmpty(Text); } }
	}

	public class AdvPage : MonoBehaviour
	{
		// Raised when a page of text has been shown (a test or the scene wires ChatManager.OnEndPage here).
		public UnityEvent<AdvPage> OnEndPage = new UnityEvent<AdvPage>();

		AdvEngine engine;
		public AdvEngine Engine { get { return engine != null ? engine : (engine = GetComponent<AdvEngine>()); } }
		public AdvPageData CurrentData { get; private set; }

		public AdvPage() { CurrentData = new AdvPageData(); }

		public bool EnableSkip() { return !Engine.IsEndScenario; }

		public void SetText(string text, string characterName, string windowName)
		{
			CurrentData = new AdvPageData { Text = text ?? "", CharacterName = characterName ?? "", WindowName = windowName ?? "" };
			Engine.MessageWindowManager.CurrentWindow.SetText(CurrentData.Text, CurrentData.CharacterName);
		}

		public void EndPage() { OnEndPage.Invoke(this); }
	}

	public class AdvConfig : MonoBehaviour
	{
		public float BgmVolume { get; set; } = 1f;
		public float SeVolume { get; set; } = 1f;
		public float AmbienceVolume { get; set; } = 1f;

	}

	[Serializable]
	public class AdvConfigSaveData
	{
	}

	public class AdvEngineStarter : MonoBehaviour
	{
		[SerializeField]
		AdvEngine engine;
		public AdvEngine Engine { get { return engine; } set { engine = value; } }
	}
}
