/*
 * Declares the contracts the Utage code relies on for click events, fades, graphic customization,
 * binary save data, setting sheets, asset setting rows, effect strength and transitions. Only
 * interfaces are declared here, and all behavior lives in the implementing classes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using System.IO;
using System.Collections.Generic;

namespace Utage
{
	/// <summary>
	/// This interface has no access modifier, so it is internal and visible only inside its
	/// assembly.
	/// </summary>
	interface IAdvClickEvent
	{
		GameObject gameObject { get; }
		void AddClickEvent(bool isPolygon, StringGridRow row, UnityAction<BaseEventData> action);
		void RemoveClickEvent();
	}

	public interface IAdvFade
	{
		void FadeIn(float time, Action onComplete);
		void FadeOut(float time, Action onComplete);
		void RuleFadeIn(AdvEngine engine, AdvTransitionArgs data, Action onComplete);
		void RuleFadeOut(AdvEngine engine, AdvTransitionArgs data, Action onComplete);
	}

	public interface IAdvGraphicObjectCustom
	{
		void ChangeResourceOnDrawSub(AdvGraphicInfo graphic);
		void OnEffectColorsChange(AdvEffectColor color);
	}

	public interface IBinaryIO
	{
		string SaveKey { get; }
		/// <summary>
		/// OnRead must consume exactly what OnWrite wrote, in the same order and with the same
		/// types, because BinaryReader reads raw bytes without field names; a single mismatch
		/// shifts every later read.
		/// </summary>
		void OnWrite(BinaryWriter writer);
		void OnRead(BinaryReader reader);
	}

	public interface IAdvSaveData : IBinaryIO
	{
		void OnClear();
	}

	public interface IAdvSetting
	{
		List<StringGrid> GridList { get; }
		void ParseGrid(StringGrid grid);
		void BootInit(AdvSettingDataManager dataManager);
		void DownloadAll();
	}

	public interface IAssetFileSettingData
	{
		StringGridRow RowData { get; }
	}

	public interface IAssetFileSoundSettingData : IAssetFileSettingData
	{
		float IntroTime { get; }
		float Volume { get; }
	}

	public interface IImageEffectStrength
	{
		float Strength { get; set; }
	}

	public interface ITransition
	{
		void Open();
		void Close();
		void CancelClosing();
		bool IsPlaying { get; }
	}
}
