/*
 * Holds one named decorate entry from a settings row: its DecorateName becomes both the key and
 * the name of its graphic list, and each row handed to AddGraphicInfo (the first here, later ones
 * by the owner) adds a "Decorate" graphic. BootInit then gives that list a resolver that turns
 * file names into paths, first through an optional static hook for custom root folders and
 * otherwise through the boot setting's decorate directory.
 */
using System;
using UnityEngine;

namespace Utage
{
	public class AdvDecorateSettingData : AdvSettingDictinoayItemBase
	{
		public enum Type
		{
			Decorate,
		}

		AdvGraphicInfoList graphic;

		public Type TextureType { get; private set; }

		public AdvGraphicInfoList Graphic { get; private set; }

		//名称
		public string FileName { get; private set; }
		public AssetFile File { get; set; }

		public override bool InitFromStringGridRow(StringGridRow row)
		{
			this.RowData = row;

			string name = AdvParser.ParseCell<string>(row, AdvColumnName.DecorateName);
			InitKey(name);

			this.TextureType = AdvParser.ParseCell<Type>(row, AdvColumnName.Type);

			this.Graphic = new AdvGraphicInfoList(name);
			AddGraphicInfo(row);


			return true;
		}

		internal void BootInit(AdvSettingDataManager dataManager)
		{
			Graphic.BootInit(
				(fileName, fileType) =>
				{
					return FileNameToPath(fileName, fileType, dataManager.BootSetting);
				},
				dataManager
				);
		}

		/// <summary>
		/// When the hook leaves rootDir null, the default decorate directory is used; any other
		/// value is combined with ResourceDir and the file name.
		/// </summary>
		string FileNameToPath(string fileName, string fileType, AdvBootSetting settingData)
		{
			string rootDir = null;
			if (CallbackParseCustomFileTypeRootDir != null)
			{
				CallbackParseCustomFileTypeRootDir(fileType, ref rootDir);
				if (rootDir != null)
				{
					return FilePathUtil.Combine(settingData.ResourceDir, rootDir, fileName);
				}
			}

			return settingData.DecotateDirInfo.FileNameToPath(fileName);
		}

		internal void AddGraphicInfo(StringGridRow row)
		{
			Graphic.Add("Decorate", row, this);
		}

		public delegate void ParseCustomFileTypeRootDir(string fileType, ref string rootDir);

		/// <summary>
		/// Static, so one assignment applies to every decorate entry.
		/// </summary>
		public static ParseCustomFileTypeRootDir CallbackParseCustomFileTypeRootDir;
	}
}
