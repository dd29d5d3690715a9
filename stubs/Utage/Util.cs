// Stand-in for Utage (the visual-novel engine): FilePathUtil, AssetBundleHelper, ColorUtil, AssetFile,
// MiniAnimationData, SoundManager. Only what src/ calls.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Utage
{
	public static class FilePathUtil
	{
		// Joins with single '/' between parts; empty parts are skipped and "scheme://" stays intact.
		public static string Combine(params string[] paths)
		{
			var sb = new StringBuilder();
			foreach (string part in paths)
			{
				if (string.IsNullOrEmpty(part)) continue;
				string p = part.Replace('\\', '/');
				if (sb.Length == 0)
				{
					sb.Append(p);
					continue;
				}
				bool endsWithSlash = sb[sb.Length - 1] == '/';
				if (endsWithSlash) p = p.TrimStart('/');
				else if (!p.StartsWith("/")) sb.Append('/');
				sb.Append(p);
			}
			return sb.ToString();
		}
	}

	public static class AssetBundleHelper
	{
		public static AssetBundleTargetFlags RuntimeAssetBundleTarget()
		{
#if UNITY_ANDROID
			return AssetBundleTargetFlags.Android;
#elif UNITY_IOS
			return AssetBundleTargetFlags.iOS;
#else
			return AssetBundleTargetFlags.Windows;
#endif
		}
	}

	public static class ColorUtil
	{
		public static string AddColorTag(string text, Color color)
		{
			return "<color=#" + ToHex(color.r) + ToHex(color.g) + ToHex(color.b) + ToHex(color.a) + ">" + text + "</color>";
		}

		static string ToHex(float v)
		{
			return ((int)Math.Round(Mathf.Clamp01(v) * 255)).ToString("X2");
		}
	}

	// A file the engine would load; the stand-in loads none.
	public interface AssetFile
	{
		string FileName { get; }
		bool IsLoadEnd { get; }
	}

	// Frames of a small sprite-pattern animation, read from pairs of cells (pattern name, duration).
	[Serializable]
	public class MiniAnimationData
	{
		[Serializable]
		public class Data
		{
			public string ComvertName;
			public float Duration;
		}

		[SerializeField]
		List<Data> dataList = new List<Data>();

		public bool TryParse(StringGridRow row, int index)
		{
			dataList.Clear();
			for (int i = index; ; i += 2)
			{
				string name = row.GetCell(i);
				if (string.IsNullOrEmpty(name)) break;
				object duration;
				string time = row.GetCell(i + 1);
				if (string.IsNullOrEmpty(time) || !StringGridRow.TryConvert(time, typeof(float), out duration)) return false;
				dataList.Add(new Data { ComvertName = name, Duration = (float)duration });
			}
			return true;
		}
	}

	// The engine's sound player; the stand-in plays nothing.
	public class SoundManager : MonoBehaviour
	{
	}
}
