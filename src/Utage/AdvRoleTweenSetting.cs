/*
 * Builds a dictionary of role tween presets from a settings grid, keyed by tween name, and records
 * for each tween name the key of the first entry registered under it as a default.
 * TryParseContinues reports rows after the first whose CharacterName is empty as continuations.
 * ParseFromStringGridRow takes the previous row's tween name when a row leaves it blank, and
 * rejects duplicate keys with a logged error. GetRoleTweendata looks up the exact key and falls
 * back to that default mapping.
 */
using System.Collections.Generic;

namespace Utage
{
    /// <summary>
    /// RoleTween設定データ
    /// </summary>
    public class AdvRoleTweenSetting : AdvSettingDataDictinoayBase<AdvRoleTweenSettingData>
    {
        //Tween名に対応したデフォルトキー
        private DictionaryString defaultKey = new DictionaryString();
        

        public AdvRoleTweenSetting()
        {
        }

        // SettingDataのパース処理
        protected override bool TryParseContinues(AdvRoleTweenSettingData last, StringGridRow row)
        {
            // The first row has nothing to continue.
            if (last == null) return false;

            string label = AdvParser.ParseCellOptional<string>(row, AdvColumnName.CharacterName, string.Empty);
            return string.IsNullOrEmpty(label);
        }

        //行のパース
        protected override AdvRoleTweenSettingData ParseFromStringGridRow(AdvRoleTweenSettingData last, StringGridRow row)
        {
            //Tween名
            string name = AdvParser.ParseCellOptional<string>(row, AdvColumnName.TweenName, string.Empty);
            // A blank tween name is inherited from the previous entry; on the first row there is
            // none, so the error is logged and the row yields nothing.
            if (string.IsNullOrEmpty(name))
            {
                if (last == null)
                {
                    UnityEngine.Debug.LogError(row.ToErrorString("Not Found RoleTween Name"));
                    return null;
                }
                else
                {
                    name = last.TweenName;
                }
            }

            //データのパース
            AdvRoleTweenSettingData data = new AdvRoleTweenSettingData();
            // A row without its own TweenName fails InitFromStringGridRow, so the entry is keyed
            // by the inherited name instead.
            if (!data.InitFromStringGridRow(row)) data.InitDefault(name);


            if (!Dictionary.ContainsKey(data.Key))
            {
                AddData(data);
            }
            else
            {
                // A duplicate key logs the key in red and returns null, so the row is neither
                // added nor recorded as a default.
                string error = string.Empty;
                error += row.ToErrorString(ColorUtil.AddColorTag(data.Key, UnityEngine.Color.red) + "  is already contains");
                UnityEngine.Debug.LogError(error);
                return null;

            }

            //すでに同じキーのデータがあったらデフォルトとして登録しない
            if (!defaultKey.ContainsKey(name))
            {
                defaultKey.Add(name, data.Key);
            }

            return data;
        }

        //指定したキーのRoleTweenを持つか
        public bool Contains(string tweenName)
        {
            return Dictionary.ContainsKey(tweenName);
        }
        //指定したキーのRoleTweenを取得
        public AdvRoleTweenSettingData GetRoleTweendata(string tweenName)
        {
            AdvRoleTweenSettingData data = null;

            // An empty or null name skips the direct lookup and goes straight to the default
            // mapping.
            if (string.IsNullOrEmpty(tweenName))
            {
                data = FindData(defaultKey.Get(tweenName));
            }
            else
            {
                data = FindData(tweenName);
                // A name with no entry of its own is retried through the default mapping before
                // giving up.
                if (data == null)
                {
                    data = FindData(defaultKey.Get(tweenName));
                    if (data == null)
                    {
                        return null;
                    }
                }
            }

            return data;
        }

        public AdvRoleTweenSettingData FindData(string tweenName)
        {
            AdvRoleTweenSettingData data;
            if (!Dictionary.TryGetValue(tweenName, out data))
            {
                return null;
            }
            return data;
        }
    }
}
