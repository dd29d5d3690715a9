/*
 * Holds one role tween preset, keyed by its tween name, with four optional raw string arguments
 * from the Arg1, Arg2, Arg3 and Arg6 columns. A row without a TweenName fails to initialise, after
 * which the owning setting calls InitDefault with an inherited name; that sets only the key and
 * name, leaving all arguments null.
 */
using UnityEngine;
using DG.Tweening;

namespace Utage
{
	//個々のRole設定
	public class AdvRoleTweenSettingData : AdvSettingDictinoayItemBase
	{
		//名称
		private string tweenName;

		private string arg1;
		private string arg2;
		private string arg3;
		private string arg6;
		

		public string TweenName
		{
			get { return tweenName; }
		}

		public string Arg1
		{
			get { return arg1; }
		}

		public string Arg2
		{
			get { return arg2; }
		}

		public string Arg3
		{
			get { return arg3; }
		}

		public string Arg6
		{
			get { return arg6; }
		}

		public override bool InitFromStringGridRow(StringGridRow row)
		{
			this.RowData = row;

			//行キー
			string name = AdvParser.ParseCellOptional<string>(row, AdvColumnName.TweenName, string.Empty);
			// Returning false before InitKey leaves the key unset for InitDefault; RowData has
			// already been kept.
			if (string.IsNullOrEmpty(name)) return false;
	
			this.InitKey(name);
			this.tweenName = name;
			
			// Args are kept as raw strings (null where empty); they are interpreted by whoever uses the preset.
			this.arg1= AdvParser.ParseCellOptional<string>(row, AdvColumnName.Arg1, null);
			this.arg2= AdvParser.ParseCellOptional<string>(row, AdvColumnName.Arg2, null);
			this.arg3= AdvParser.ParseCellOptional<string>(row, AdvColumnName.Arg3, null);
			this.arg6= AdvParser.ParseCellOptional<string>(row, AdvColumnName.Arg6, null);

			return true;
		}

		public void InitDefault(string name)
		{
			this.InitKey(name);
			this.tweenName = name;
		}
	}
}
