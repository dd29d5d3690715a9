// Stand-in for Utage (the visual-novel engine): the setting-sheet bases that src/Utage builds on
// (AdvSettingDictinoayItemBase, AdvSettingDataDictinoayBase<T>), AdvSettingDataManager, AdvBootSetting,
// AdvGraphicInfo(List), AdvLipSynchSetting, AdvEffectColor, AdvTransitionArgs. Plain collections; no files are read.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utage
{
	public abstract class AdvSettingDictinoayItemBase : IAssetFileSettingData
	{
		public string Key { get; private set; }
		public StringGridRow RowData { get; protected set; }

		protected void InitKey(string key) { Key = key; }

		public abstract bool InitFromStringGridRow(StringGridRow row);
	}

	public abstract class AdvSettingDataDictinoayBase<T> : IAdvSetting where T : AdvSettingDictinoayItemBase, new()
	{
		readonly List<StringGrid> gridList = new List<StringGrid>();
		public List<StringGrid> GridList { get { return gridList; } }
		public List<T> List { get; private set; }
		public Dictionary<string, T> Dictionary { get; private set; }

		protected AdvSettingDataDictinoayBase()
		{
			List = new List<T>();
			Dictionary = new Dictionary<string, T>();
		}

		// Rows are read in order; a row that continues the previous entry is handed to OnParseContinues.
		public void ParseGrid(StringGrid grid)
		{
			gridList.Add(grid);
			T last = null;
			foreach (StringGridRow row in grid.Rows)
			{
				if (TryParseContinues(last, row))
				{
					OnParseContinues(last, row);
					continue;
				}
				T data = ParseFromStringGridRow(last, row);
				if (data != null) last = data;
			}
		}

		protected virtual bool TryParseContinues(T last, StringGridRow row) { return false; }

		protected virtual void OnParseContinues(T last, StringGridRow row) { }

		protected virtual T ParseFromStringGridRow(T last, StringGridRow row)
		{
			T data = new T();
			if (!data.InitFromStringGridRow(row)) return null;
			if (Dictionary.ContainsKey(data.Key))
			{
				Debug.LogError(row.ToErrorString(data.Key + "  is already contains"));
				return null;
			}
			AddData(data);
			return data;
		}

		protected void AddData(T data)
		{
			List.Add(data);
			Dictionary[data.Key] = data;
		}

		public virtual void BootInit(AdvSettingDataManager dataManager) { }

		public virtual void DownloadAll() { }
	}

	public class AdvLipSynchSetting : AdvSettingDataDictinoayBase<AdvLipSynchData>
	{
	}

	public class AdvBootSetting
	{
		[Serializable]
		public class DefaultDirInfo
		{
			public string defaultDir;
			public string RootDir { get; set; }

			public string FileNameToPath(string fileName)
			{
				return FilePathUtil.Combine(RootDir, defaultDir, fileName);
			}
		}

		public string ResourceDir { get; set; }
		public DefaultDirInfo DecotateDirInfo { get; private set; }

		public AdvBootSetting()
		{
			ResourceDir = "";
			DecotateDirInfo = new DefaultDirInfo { defaultDir = "Texture/Decorate" };
		}

		public void BootInit(string resourceDir)
		{
			ResourceDir = resourceDir;
			DecotateDirInfo.RootDir = resourceDir;
		}
	}

	public class AdvSettingDataManager
	{
		public AdvBootSetting BootSetting { get; private set; }
		public AdvDecorateSetting DecorateSetting { get; private set; }
		public AdvRoleTweenSetting RoleTweenSetting { get; private set; }
		public AdvLipSynchSetting LipSynchSetting { get; private set; }

		public AdvSettingDataManager()
		{
			BootSetting = new AdvBootSetting();
			DecorateSetting = new AdvDecorateSetting();
			RoleTweenSetting = new AdvRoleTweenSetting();
			LipSynchSetting = new AdvLipSynchSetting();
		}

		IEnumerable<IAdvSetting> SettingList
		{
			get { yield return DecorateSetting; yield return RoleTweenSetting; yield return LipSynchSetting; }
		}

		public void BootInit(string resourceDir)
		{
			BootSetting.BootInit(resourceDir);
			foreach (IAdvSetting setting in SettingList) setting.BootInit(this);
		}

		public void DownloadAll()
		{
			foreach (IAdvSetting setting in SettingList) setting.DownloadAll();
		}
	}

	public class AdvGraphicInfo
	{
		public string DataType { get; private set; }
		public string Key { get; private set; }
		public StringGridRow RowData { get; private set; }
		public string FileName { get; private set; }
		public string FileType { get; private set; }
		public string FilePath { get; private set; }

		public AdvGraphicInfo(string dataType, string key, StringGridRow row)
		{
			DataType = dataType;
			Key = key;
			RowData = row;
			FileName = row != null ? row.ParseCellOptional<string>(AdvColumnName.FileName.QuickToString(), "") : "";
			FileType = row != null ? row.ParseCellOptional<string>(AdvColumnName.Type.QuickToString(), "") : "";
		}

		public void BootInit(Func<string, string, string> fileNameToPath)
		{
			FilePath = fileNameToPath(FileName, FileType);
		}
	}

	public class AdvGraphicInfoList
	{
		public string Key { get; private set; }
		public List<AdvGraphicInfo> InfoList { get; private set; }
		public AdvGraphicInfo Main { get { return InfoList.Count > 0 ? InfoList[0] : null; } }

		public AdvGraphicInfoList(string key)
		{
			Key = key;
			InfoList = new List<AdvGraphicInfo>();
		}

		public void Add(string dataType, StringGridRow row, AdvSettingDictinoayItemBase settingData)
		{
			InfoList.Add(new AdvGraphicInfo(dataType, Key, row));
		}

		public void BootInit(Func<string, string, string> fileNameToPath, AdvSettingDataManager dataManager)
		{
			foreach (AdvGraphicInfo info in InfoList) info.BootInit(fileNameToPath);
		}

		// Nothing is downloaded: the stand-in draws nothing.
		public void DownloadAll() { }
	}

	public class AdvEffectColor
	{
	}

	public class AdvTransitionArgs
	{
	}
}
