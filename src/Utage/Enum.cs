/*
 * Collects the enumerations and delegate types shared by the game UI and the Utage engine; none of
 * them holds logic. A member without an explicit value is numbered from zero in declaration order.
 * Inserting a member therefore shifts every later value, which matters wherever a value is stored,
 * saved or compared as an integer. AssetFileLoadFlags, AssetBundleTargetFlags and UiEventMask give
 * each nonzero member its own bit, so their values can be combined with bitwise OR and tested with
 * AND.
 */
using UnityEngine;
using System;

public enum Gender
{
	/// <summary>
	/// UNKNOW is declared first, so its value is 0 and it is the default of any unassigned Gender
	/// field.
	/// </summary>
	UNKNOW,
	MALE,
	FEMALE,
}

public enum PanelLayer
{
	Normal,
	Fixed,
	PopUp
}

public enum PropertyType
{
	coffe,
	dia,
}

public enum SceneType
{
	First_1,
	First_2,
	Second_1,
}

/// <summary>
/// ウィンドウを表示する時のメソッド
/// </summary>
public enum WindowShowStyle
{
	Normal,     //从透明渐渐显示（alpha 0-->1）
	CenterToBig,     //从中间慢慢变大显示（scale 0-->1）
	FromDown,   //从下往上移动显示（y -1000-->0）
}

namespace Utage
{
	/// <summary>
	/// エラーメッセージ列挙
	/// </summary>
	public enum AdvErrorMsg
	{
		Import,							//読み込みエラー
		NotLinkedScenarioLabel,			//シナリオラベルと結びついていない
		RedefinitionScenarioLabel,		//シナリオラベルの再定義
		NotFoundScnarioLabel,			//シナリオラベルが見つからない
		NotSettingSheet,				//セッティング用のシートのみしかない
		UnknownTag,						//不明なタグ
		SoundType,						//サウンドタイプ
		BgLayerIsNotDefined,			//背景レイヤーが定義されていない
		ReadLayerSaveData,				//レイヤーのセーブデータ
		ElseIf,			//Elseif 文がない
		Else,		//Else文がない
		EndIf,				//EndIf文がない
		CommandParseNull,				//コマンドの文字列を解析できなかった
		NotScenarioLabel,				//シナリオラベルで指定される定義になっていない
		NotFoundTweenGameObject,		//Tween対象のGameObject見つからない
		UpdateSceneLabel,				//シナリオラベルではシーン回想フラグを書換できません
		EndSceneGallery,				//すべての回想シーンを見終わりました
		ChacacterCountOnImport,			//インポート時に表示キャラ数が上限を越えてる
	}

	/// <summary>
	/// コマンドの処理を終えるタイプのこと
	/// </summary>
	public enum AdvCommandWaitType
	{
		ThisAndAdd,	//首尾一貫やる
		PageWait,	//現在のページ
		InputWait,	//入力待ちまで
		Add,		//追加処理はやる
		NoWait,		//待ちはしない
	}

	//どの文字種で改ページするか
	/// <summary>
	/// テキストウィンドウ関係の列挙
	/// </summary>
	public enum AdvPageControllerType
	{
		InputBrPage,
		KeepText,
		Next,
		Input,
		Br,
		InputBr,
		BrPage,
	}

	/// <summary>
	/// レンダーテクスチャの経由タイプ
	/// </summary>
	public enum AdvRenderTextureMode
	{
		//なし
		None,
		//レンダーテクスチャから作られたImage
		Image,
		//Advで用意したレンダーテクスチャ用のディフォルトシェーダ
		DefaultShader,
		//ユーザーが用意したレンダーテクスチャ用のシェーダ
		Cusotm,
	}

	/// <summary>
	/// リソースの取得先の定義
	/// </summary>
	public enum AssetFileStrageType
	{
		Server,							//サーバー上
		StreamingAssets,				//StreamingAssetsフォルダ
		Resources,						//Resourcesフォルダ	
		StreamingAssetsAndServer,		//StreamionAssetsにあるか確認して、なければサーバーから取得する
	}


	/// <summary>
	/// アセットファイルの種類
	/// </summary>
	public enum AssetFileType
	{
		Text,
		Texture,
		Sound,
		UnityObject,
	}

	/// <summary>
	/// ロード完了時のコールバック
	/// </summary>
	public delegate void AssetFileLoadComplete(AssetFile file);

	/// <summary>
	/// ファイル取得時の引数
	/// </summary>
	[System.Flags]
	public enum AssetFileLoadFlags
	{
		/// <summary>
		/// None is zero, so a test such as (flags &amp; Streaming) != 0 is false for it, while
		/// Streaming | Tsv combines to 0x0009.
		/// </summary>
		None = 0,
		Streaming = 0x0001,
		Audio3D = 0x0002,
		TextureMipmap = 0x0004,
		Tsv = 0x0008,
	}

	public enum AssetFileLoadPriority
	{
		Default,
		Preload,
		BackGround,
		DownloadOnly,
	}

	/// <summary>
	/// アセットファイルのイベント
	/// </summary>
	public delegate void AssetFileEvent(AssetFile file);

	public enum CsvType
	{
		Csv,
		Tsv,
	}

	/// <summary>
	/// ビルドするAssetBundleを対応プラットフォーム別に区分けするためのフラグ
	/// </summary>
	[System.Flags]
	public enum AssetBundleTargetFlags
	{
		/// <summary>
		/// Each platform is one bit, so a target set such as Android | Windows is 1 + 8 = 9 and
		/// each platform is tested with bitwise AND.
		/// </summary>
		Android = 1 << 0,
		iOS = 1 << 1,
		WebGL = 1 << 2,
		Windows = 1 << 3,
		OSX = 1 << 4,
	}

	/// <summary>
	/// This enum has no access modifier, so it is internal and visible only inside its own
	/// assembly.
	/// </summary>
	enum ImageEffectType
	{
		Custom,
		ColorFade,
		Bloom,
		Blur,
		Mosaic,
		GrayScale,
		MotionBlur,
		ScreenOverlay,
		Sepia,
		NegaPosi,
		FishEye,
		Twirl,
		Vortex,
	}

	/// <summary>
	/// 言語を表す列挙型
	/// 他の言語を使いたいときは、使う分だけここに定義を追加して下さい
	/// </summary>
	public enum LanguageName
	{
		English,
		Japanese,
		Chinese,
	}

	/// <summary>
	/// 入力受け付け時間切れ時の通知用
	/// </summary>
	/// <param name="limitTime">入力受け付け時間切れ時の限界時間</param>
	public delegate float LimitTimeDelegate(float limitTime);

	public enum LipSynchMode
	{
		Text,
		Voice,
	}

	[System.Flags]
	public enum LipSynchType
	{
		Text,
		Voice,
		TextAndVoice,
	}

	public enum MotionPlayType
	{
		Default,
		Loop,
		PingPong,
		IdleOnEnd,
		NoReplay,
		RandomGroup,
	}

	/// <summary>
	/// 音の種類
	/// </summary>
	public enum SoundType
	{
		/// <summary>
		/// Values are fixed explicitly from 0 to 3, and Max equals 4, the number of sound types
		/// declared before it.
		/// </summary>
		Bgm = 0,
		Se = 1,
		Ambience = 2,
		Voice = 3,
		Max = 4,
	}


	public enum SoundPlayMode
	{
		//新規再生
		Add,
		//リプレイ
		Replay,
		//再生中のものがあれば再生しない
		NotPlaySame,
	}

	/// <summary>
	/// Because of params, callers can pass any number of untyped values directly, and the handler
	/// must cast each element of obj itself.
	/// </summary>
	public delegate bool StateDelegate(params object[] obj);

	[System.Flags]
	public enum UiEventMask
	{
		/// <summary>
		/// Each event is a single bit from 0x1 up to 0x10000, seventeen in all; for example,
		/// PointerDown | PointerUp gives 0x1200.
		/// </summary>
		BeginDrag = 0x1,
		Cancel = 0x2,
		Deselect = 0x4,
		Drag = 0x8,
		Drop = 0x10,
		EndDrag = 0x20,
		InitializePotentialDrag = 0x40,
		Move = 0x80,
		PointerClick = 0x100,
		PointerDown = 0x200,
		PointerEnter = 0x400,
		PointerExit = 0x800,
		PointerUp = 0x1000,
		Scroll = 0x2000,
		Select = 0x4000,
		Submit = 0x8000,
		UpdateSelected = 0x10000,
	}

	public enum VoiceStopType
	{
		OnNextVoice,
		OnClick,
	}

	public enum iTweenType
	{
		/// <summary>
		/// Max comes last and gets the value 21, which equals the number of members declared before
		/// it.
		/// </summary>
		ColorFrom,
		ColorTo,
		MoveAdd,
		MoveBy,
		MoveFrom,
		MoveTo,
		PunchPosition,
		PunchRotation,
		PunchScale,
		RotateAdd,
		RotateBy,
		RotateFrom,
		RotateTo,
		ScaleAdd,
		ScaleBy,
		ScaleFrom,
		ScaleTo,
		ShakePosition,
		ShakeRotation,
		ShakeScale,
		Stop,
		Max,
	}
}
