using System.Collections.Generic;

namespace Utage
{
	/// <summary>
	/// Decorate設定処理クラス
	/// </summary>
	public class AdvDecorateSetting : AdvSettingDataDictinoayBase<AdvDecorateSettingData>
	{
		// SettingDataのパース処理
		protected override bool TryParseContinues(AdvDecorateSettingData last, StringGridRow row)
		{
			// A row continues the previous entry only when CharacterName and Pattern are both
			// empty, and its graphic is added to that entry; the first row never continues.
			if (last == null)
			{
				return false;
			}
			string characterLabel = AdvParser.ParseCellOptional<string>(row, AdvColumnName.CharacterName, string.Empty);
			string pattern = AdvParser.ParseCellOptional<string>(row, AdvColumnName.Pattern, string.Empty);
			if (string.IsNullOrEmpty(characterLabel) && string.IsNullOrEmpty(pattern))
			{
				last.AddGraphicInfo(row);
				return true;
			}
			else
			{
				return false;
			}
		}

		public override void BootInit(AdvSettingDataManager dataManager)
		{
			foreach (AdvDecorateSettingData data in List)
			{
				data.BootInit(dataManager);
			}
		}

		/// <summary>
		/// Forwards to each entry's graphic list, so all decoration files are requested at once.
		/// </summary>
		public override void DownloadAll()
		{
			foreach (AdvDecorateSettingData data in List)
			{
				data.Graphic.DownloadAll();
			}
		}
	}
}
