/*
 * Holds one lip-sync setting, keyed by the row's scenario label: how mouth movement is driven, the
 * interval between mouth flaps while text is shown, a multiplier on voice volume, and the tag of
 * the child object to animate. The serialized fields carry inspector defaults, while
 * InitFromStringGridRow overwrites each from the row, an empty optional cell taking the default
 * written in that call. Mini-animation frames are parsed only when the grid has a Name0 column.
 */
using UnityEngine;

namespace Utage
{
	/// <summary>
	/// リップシンク設定データ
	/// </summary>
	public class AdvLipSynchData : AdvSettingDictinoayItemBase
	{
		/// <summary>
		/// リップシンクを動かすタイプ
		/// </summary>
		[SerializeField]
		LipSynchType type = LipSynchType.TextAndVoice;
		public LipSynchType Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// 文字を出しているときに口パクを動かす間隔（秒）
		/// </summary>
		[SerializeField]
		float interval = 0.2f;
		public float Interval
		{
			get { return interval; }
			set { interval = value; }
		}

		/// <summary>
		/// 口の動きに反映するとき、ボイスボリュームを何倍にするか
		/// </summary>
		[SerializeField]
		float scaleVoiceVolume = 1f;
		public float ScaleVoiceVolume
		{
			get { return scaleVoiceVolume; }
			set { scaleVoiceVolume = value; }
		}

		//口パクを動かす子のタグ
		[SerializeField]
		string tag = "eye";

		public string Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		//ミニアニメデータ
		[SerializeField]
		MiniAnimationData animationData = new MiniAnimationData();
		//ミニアニメ
		public MiniAnimationData AnimationData
		{
			get { return animationData; }
		}


		public override bool InitFromStringGridRow(StringGridRow row)
		{
			string command = AdvCommandParser.ParseScenarioLabel(row, AdvColumnName.Label);
			InitKey(command);

			this.Type = AdvParser.ParseCellOptional<LipSynchType>(row, AdvColumnName.Type, LipSynchType.TextAndVoice);
			this.Interval = AdvParser.ParseCellOptional<float>(row, AdvColumnName.Interval, 0.2f);
			this.ScaleVoiceVolume = AdvParser.ParseCellOptional<float>(row, AdvColumnName.ScaleVoiceVolume, 1f);
			// An empty Tag cell yields "lip", not the field initializer's "eye".
			this.Tag = AdvParser.ParseCellOptional<string>(row, AdvColumnName.Tag, "lip");

			int index;
			// The Name0 column index is where the mini-animation parser starts reading; without
			// that column animationData stays as constructed.
			if (row.Grid.TryGetColumnIndex(AdvColumnName.Name0.QuickToString(), out index))
			{
				animationData.TryParse(row, index);
			}

			return true;
		}
	}
}
