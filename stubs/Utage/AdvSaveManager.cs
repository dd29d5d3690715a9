// Stand-in for Utage (the visual-novel engine): AdvSaveManager and AdvSaveData. Saves hold the scenario
// label and the parameters, one file each: Application.persistentDataPath/Save/<DirectoryName>/Auto.save for the
// automatic save and Save<i>.save for the numbered ones (each story's engine has its story name as DirectoryName,
// the layout that the project's StorySaveProgress clears). The automatic save is written on OnApplicationQuit
// (public, as the project had made it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Utage
{
	public class AdvSaveData
	{
		public string Path { get; private set; }
		public bool IsSaved { get; private set; }
		public DateTime Date { get; private set; }
		public string ScenarioLabel { get; private set; }
		public Dictionary<string, object> ParamData { get; private set; }

		public AdvSaveData(string path)
		{
			Path = path;
			Clear();
		}

		public void Clear()
		{
			IsSaved = false;
			Date = DateTime.MinValue;
			ScenarioLabel = "";
			ParamData = new Dictionary<string, object>();
		}

		public void SaveGame(AdvEngine engine)
		{
			IsSaved = true;
			Date = DateTime.Now;
			ScenarioLabel = engine.ScenarioPlayer.CurrentScenarioLabel;
			ParamData = engine.Param.Snapshot();
		}

		// One line per entry: "date<TAB>ticks", "label<TAB>label", "param<TAB>name<TAB>type<TAB>value" (escaped).
		public void Write()
		{
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
			var lines = new List<string>();
			lines.Add("date\t" + Date.Ticks);
			lines.Add("label\t" + Uri.EscapeDataString(ScenarioLabel));
			foreach (var pair in ParamData)
			{
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : pair.Value is bool ? "bool" : "string";
				string value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				lines.Add("param\t" + Uri.EscapeDataString(pair.Key) + "\t" + type + "\t" + Uri.EscapeDataString(value));
			}
			File.WriteAllLines(Path, lines.ToArray());
		}

		public void Read()
		{
			Clear();
			if (!File.Exists(Path)) return;
			try
			{
				foreach (string line in File.ReadAllLines(Path))
				{
					string[] cells = line.Split('\t');
					switch (cells[0])
					{
						case "date": Date = new DateTime(long.Parse(cells[1], CultureInfo.InvariantCulture)); break;
						case "label": ScenarioLabel = Uri.UnescapeDataString(cells[1]); break;
						case "param":
							Type type = cells[2] == "int" ? typeof(int) : cells[2] == "float" ? typeof(float) : cells[2] == "bool" ? typeof(bool) : typeof(string);
							string text = Uri.UnescapeDataString(cells[3]);
							object value;
							if (type == typeof(string) || !StringGridRow.TryConvert(text, type, out value)) value = text;
							ParamData[Uri.UnescapeDataString(cells[1])] = value;
							break;
					}
				}
				IsSaved = true;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Clear();
			}
		}

		public void Delete()
		{
			if (File.Exists(Path)) File.Delete(Path);
			Clear();
		}
	}

	public class AdvSaveManager : MonoBehaviour
	{
		public const string SaveRoot = "Save";

		[SerializeField]
		string directoryName = "";
		[SerializeField]
		int saveMax = 10;
		[SerializeField]
		bool isAutoSave = true;

		AdvSaveData autoSaveData;
		List<AdvSaveData> saveDataList;

		// Changing the directory reads the saves found there.
		public string DirectoryName { get { return directoryName; } set { directoryName = value; Init(); } }
		public string SaveDirPath { get { return FilePathUtil.Combine(Application.persistentDataPath, SaveRoot, directoryName); } }
		public AdvSaveData AutoSaveData { get { if (autoSaveData == null) Init(); return autoSaveData; } }
		public List<AdvSaveData> SaveDataList { get { if (saveDataList == null) Init(); return saveDataList; } }

		AdvEngine Engine { get { return GetComponent<AdvEngine>(); } }

		public void Init()
		{
			autoSaveData = new AdvSaveData(FilePathUtil.Combine(SaveDirPath, "Auto.save"));
			autoSaveData.Read();
			saveDataList = new List<AdvSaveData>();
			for (int i = 0; i < saveMax; ++i)
			{
				var data = new AdvSaveData(FilePathUtil.Combine(SaveDirPath, "Save" + i + ".save"));
				data.Read();
				saveDataList.Add(data);
			}
		}

		// Writes the automatic save when auto save is on and a game has started.
		public void OnApplicationQuit()
		{
			AdvEngine engine = Engine;
			if (isAutoSave && engine != null && engine.IsStarted) SaveAutoSave();
		}

		public void SaveAutoSave()
		{
			Save(AutoSaveData);
		}

		public void Save(int index)
		{
			Save(SaveDataList[index]);
		}

		void Save(AdvSaveData data)
		{
			data.SaveGame(Engine);
			data.Write();
		}

		public void Delete(AdvSaveData data)
		{
			data.Delete();
		}

		public void Delete(int index)
		{
			SaveDataList[index].Delete();
		}

		public void DeleteAutoSave()
		{
			AutoSaveData.Delete();
		}

		// The automatic save and every numbered save.
		public void DeleteAll()
		{
			DeleteAutoSave();
			foreach (AdvSaveData data in SaveDataList) data.Delete();
		}
	}
}
