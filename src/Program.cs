using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// 起動処理
/// Unity の代わりに、各シーンが持つオブジェクトを登録して最初のシーン(MainScene)を読み込み、プレイヤーループを回す
/// 引数: --frames N (N フレームで終了) --input FILE (入力スクリプト) --save DIR (セーブフォルダ)
/// </summary>
public static class Program
{
	/// <summary>
	/// エントリーポイント
	/// </summary>
	public static int Main(string[] aArgs)
	{
		int nFrames = 0;
		for (int i = 0; i + 1 < aArgs.Length; i += 2)
		{
			switch (aArgs[i])
			{
				case "--frames": nFrames = int.Parse(aArgs[i + 1]); break;
				case "--input": Input.LoadScript(aArgs[i + 1]); break;
				case "--save": Application.persistentDataPath = aArgs[i + 1]; break;
				default: throw new ArgumentException("unknown option: " + aArgs[i]);
			}
		}

		RegisterScenes();
		SceneManager.LoadScene(SceneDefine.SCENE_NAME_ROOT);
		PlayerLoop.Run(nFrames);
		return PlayerLoop.ExceptionCount == 0 ? 0 : 1;
	}

	/// <summary>
	/// シーンごとの構築処理を登録する
	/// </summary>
	public static void RegisterScenes()
	{
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_ROOT, BuildMainScene);
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_ENTRY, () => Create<SceneEntry>(null, "SceneEntry"));
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_SPLASH, () => Create<SceneSplash>(null, "SceneSplash"));
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_TITLE, () => Create<SceneTitle>(null, "SceneTitle"));
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_GAME_START, () => Create<SceneGameStart>(null, "SceneGameStart"));
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_HOME, BuildHomeScene);
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_BATTLE_PREPARE, BuildBattlePrepareScene);
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_BATTLE, BuildBattleScene);
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_BATTLE_RESULT, BuildBattleResultScene);
		foreach (string strMap in StageManager.BATTLE_MAP_SCENE_NAME)
		{
			SceneManager.RegisterBuilder(strMap, () => BuildBattleMapScene(strMap));
		}
	}

	/// <summary>
	/// MainScene: 起動中ずっと生きるマネージャー群と共通 UI
	/// </summary>
	static void BuildMainScene()
	{
		GameObject cSystem = new GameObject("GameSystem");
		UnityEngine.Object.DontDestroyOnLoad(cSystem);
		Create<GameSystemManager>(cSystem, "GameSystemManager");
		Create<ScrapDollSceneManager>(cSystem, "ScrapDollSceneManager");
		Create<ScrapDollFileSystem>(cSystem, "ScrapDollFileSystem");
		Create<AssetLoadManager>(cSystem, "AssetLoadManager");
		Create<DatabaseManager>(cSystem, "DatabaseManager");
		Create<DatabaseHotReloadManager>(cSystem, "DatabaseHotReloadManager");
		Create<ValueDefineManager>(cSystem, "ValueDefineManager");
		Create<GameTextManager>(cSystem, "GameTextManager");
		Create<SoundManager>(cSystem, "SoundManager");
		Create<UIManager>(cSystem, "UIManager");
		Create<UIScreenManager>(cSystem, "UIScreenManager");
		Create<EffectManager>(cSystem, "EffectManager");
		Create<ObjectPoolManager>(cSystem, "ObjectPoolManager");
		Create<ScrapDollInputManager>(cSystem, "ScrapDollInputManager");
		Create<VibrationManager>(cSystem, "VibrationManager");
		SetSerialized(Create<DOTweenManager>(cSystem, "DOTweenManager"), "m_cTweenPositionCurve", AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f));
		Create<AnimationManager>(cSystem, "AnimationManager");
		Create<CharacterSkinManager>(cSystem, "CharacterSkinManager");
		Create<PlayerManager>(cSystem, "PlayerManager");
		Create<TimelineEventManager>(cSystem, "TimelineEventManager");
		Create<TutorialManager>(cSystem, "TutorialManager");
		Create<MissionManager>(cSystem, "MissionManager");
		Create<AchievementManager>(cSystem, "AchievementManager");
		Create<AutoPlayManager>(cSystem, "AutoPlayManager");
		Create<CameraManager>(cSystem, "CameraManager");
		Create<StageManager>(cSystem, "StageManager");

		GameObject cCamera = new GameObject("Main Camera");
		cCamera.tag = "MainCamera";
		cCamera.AddComponent<Camera>();
		cCamera.transform.SetParent(cSystem.transform, false);

		GameObject cEventSystem = Create<EventSystem>(cSystem, "EventSystem").gameObject;
		cEventSystem.AddComponent<ScrapDollInputModule>();

		GameObject cCanvas = CreateCanvas(cSystem, "CommonCanvas");
		CreateUI<UIScreenFilter>(cCanvas, "UIScreenFilter");
		CreateUI<UIScreenCaptureFilter>(cCanvas, "UIScreenCaptureFilter");
		CreateUI<UILoadingWindow>(cCanvas, "UILoadingWindow");
		CreateUI<UILoadingScreen>(cCanvas, "UILoadingScreen");
		CreateUI<UINetworkConnection>(cCanvas, "UINetworkConnection");
		CreateUI<UIDialog>(cCanvas, "UIDialog");
		CreateUI<UIKeyboardDialogParts>(cCanvas, "UIKeyboardDialogParts");
		CreateUI<UIPictureStoryShow>(cCanvas, "UIPictureStoryShow");
		CreateUI<UIProductionGuide>(cCanvas, "UIProductionGuide");

		Create<SceneMain>(null, "SceneMain");
	}

	/// <summary>
	/// HomeScene: ホームの各メニュー
	/// </summary>
	static void BuildHomeScene()
	{
		GameObject cCanvas = CreateCanvas(null, "HomeCanvas");
		CreateUI<UIHomeTopScreen>(cCanvas, "UIHomeTopScreen");
		CreateUI<UIHomeBattleModeMenu>(cCanvas, "UIHomeBattleModeMenu");
		CreateUI<UIHomeShopMenu>(cCanvas, "UIHomeShopMenu");
		CreateUI<UIHomeKeyConfigMenu>(cCanvas, "UIHomeKeyConfigMenu");
		CreateUI<UIHomeHelpMenu>(cCanvas, "UIHomeHelpMenu");
		CreateUI<UIHomeLangaugeMenu>(cCanvas, "UIHomeLangaugeMenu");
		CreateUI<UIHomeTutorialMenu>(cCanvas, "UIHomeTutorialMenu");
		CreateUI<UIHomeMissionTopScreen>(cCanvas, "UIHomeMissionTopScreen");
		CreateUI<UIHomeStageSelectMenu>(cCanvas, "UIHomeStageSelectMenu");
		Create<SceneHome>(null, "SceneHome");
	}

	/// <summary>
	/// BattlePrepareScene: バトル準備画面(ホームに加算読み込み)
	/// </summary>
	static void BuildBattlePrepareScene()
	{
		GameObject cCanvas = CreateCanvas(null, "BattlePrepareCanvas");
		CreateUI<UIHomeBattlePrepareScreen>(cCanvas, "UIHomeBattlePrepareScreen");
		CreateUI<UIHomeBattlePrepareMenu>(cCanvas, "UIHomeBattlePrepareMenu");
		CreateUI<UIHomeBattlePrepareTeamSetting>(cCanvas, "UIHomeBattlePrepareTeamSetting");
	}

	/// <summary>
	/// BattleScene: バトルのマネージャー群とバトル UI
	/// </summary>
	static void BuildBattleScene()
	{
		GameObject cBattle = new GameObject("Battle");
		Create<TileManager>(cBattle, "TileManager");
		Create<JunkManager>(cBattle, "JunkManager");
		Create<ItemManager>(cBattle, "ItemManager");
		Create<AudienceManager>(cBattle, "AudienceManager");
		Create<AIManager>(cBattle, "AIManager");
		Create<EnemyManager>(cBattle, "EnemyManager");
		Create<ScrapRushManager>(cBattle, "ScrapRushManager");
		Create<BattleManager>(cBattle, "BattleManager");
		Create<BattleResultManager>(cBattle, "BattleResultManager");

		GameObject cCanvas = CreateCanvas(null, "BattleCanvas");
		CreateUI<TimeCounter>(cCanvas, "TimeCounter");
		CreateUI<UIBattlePause>(cCanvas, "UIBattlePause");
		CreateUI<UIBattleFinish>(cCanvas, "UIBattleFinish");
		CreateUI<UI3DPlayerCrownController>(cCanvas, "UI3DPlayerCrownController");
		CreateUI<UIBattleTimeWarning>(cCanvas, "UIBattleTimeWarning");
		CreateUI<UIBattleDestroyNotice>(cCanvas, "UIBattleDestroyNotice");
		CreateUI<UIBattleSuddenDeath>(cCanvas, "UIBattleSuddenDeath");
		CreateUI<UIBattleItemShop>(cCanvas, "UIBattleItemShop");
		CreateUI<UIBattleBonusTimeNotice>(cCanvas, "UIBattleBonusTimeNotice");
		CreateUI<UIBattleEvolution>(cCanvas, "UIBattleEvolution");
		CreateUI<UIBattleFantastic>(cCanvas, "UIBattleFantastic");
		CreateUI<UIBattleRemainCharaLifeCount>(cCanvas, "UIBattleRemainCharaLifeCount");
		CreateUI<UIBattleEvolutionPopup>(cCanvas, "UIBattleEvolutionPopup");
		CreateUI<UIBattleTeamScoreBoard>(cCanvas, "UIBattleTeamScoreBoard");
		CreateUI<UIRefereeComment>(cCanvas, "UIRefereeComment");
		CreateUI<UIBattleNotCreateCubeNotify>(cCanvas, "UIBattleNotCreateCubeNotify");
		CreateUI<UIBattleRespawnCharaIcon>(cCanvas, "UIBattleRespawnCharaIcon");
		CreateUI<UIBattleKillCutIn>(cCanvas, "UIBattleKillCutIn");
		CreateUI<UIBattleTeamEmblem>(cCanvas, "UIBattleTeamEmblem");
		CreateUI<UIBattleBackgroundSpot>(cCanvas, "UIBattleBackgroundSpot");
		CreateUI<UIBattleTutorialStartCut>(cCanvas, "UIBattleTutorialStartCut");
		CreateUI<UIBattleTutorialClearCut>(cCanvas, "UIBattleTutorialClearCut");
		CreateUI<UIBattleTutorialMessage>(cCanvas, "UIBattleTutorialMessage");
		CreateUI<UIBattleEnemyJunkPoint>(cCanvas, "UIBattleEnemyJunkPoint");
		CreateUI<UIBattleEnemyLifeCount>(cCanvas, "UIBattleEnemyLifeCount");
		CreateUI<UIBattlePlayerRushModeInfo>(cCanvas, "UIBattlePlayerRushModeInfo");
		CreateUI<UIBattleRushModeWaveClear>(cCanvas, "UIBattleRushModeWaveClear");
		CreateUI<UIBattleEnemyDestroyCombo>(cCanvas, "UIBattleEnemyDestroyCombo");
		CreateUI<UIBattleResultTransitionFade>(cCanvas, "UIBattleResultTransitionFade");
		CreateUI<UIBattleResultVictoryCutIn>(cCanvas, "UIBattleResultVictoryCutIn");
		Create<SceneBattle>(null, "SceneBattle");
	}

	/// <summary>
	/// BattleSurvivalResultScene: リザルト画面(バトルに加算読み込み)
	/// </summary>
	static void BuildBattleResultScene()
	{
		GameObject cCanvas = CreateCanvas(null, "BattleResultCanvas");
		CreateUI<UIBattleResult>(cCanvas, "UIBattleResult");
		CreateUI<UIBattleResultSurvivalVictory>(cCanvas, "UIBattleResultSurvivalVictory");
		CreateUI<UIBattleResultPointVictory>(cCanvas, "UIBattleResultPointVictory");
		CreateUI<UIBattleResultRush>(cCanvas, "UIBattleResultRush");
	}

	/// <summary>
	/// バトルマップ(バトルに加算読み込み)
	/// </summary>
	static void BuildBattleMapScene(string strName)
	{
		Create<BattleMapObject>(null, strName);
	}

	/// <summary>
	/// シーンファイルが持つはずのシリアライズ値を設定する
	/// </summary>
	static void SetSerialized(Component cTarget, string strField, object cValue)
	{
		System.Reflection.FieldInfo cField = cTarget.GetType().GetField(strField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
		cField.SetValue(cTarget, cValue);
	}

	/// <summary>
	/// UI 用のキャンバス
	/// </summary>
	static GameObject CreateCanvas(GameObject cParent, string strName)
	{
		GameObject cCanvas = Create<Canvas>(cParent, strName).gameObject;
		cCanvas.AddComponent<UnityEngine.UI.GraphicRaycaster>();
		return cCanvas;
	}

	/// <summary>
	/// UI パーツをプレハブから作る
	/// プレハブのファイルは無いので、読み込むと空の代わり(探された子やコンポーネントはその場でできる)になる
	/// </summary>
	static T CreateUI<T>(GameObject cParent, string strName) where T : Component
	{
		T cUI = UnityEngine.Object.Instantiate(Resources.Load<T>("UI/" + strName), cParent.transform, false);
		cUI.name = strName;
		cUI.GetComponent<RectTransform>();
		return cUI;
	}

	/// <summary>
	/// コンポーネントを持つ GameObject を作る
	/// </summary>
	static T Create<T>(GameObject cParent, string strName) where T : Component
	{
		GameObject cObj = new GameObject(strName);
		if (cParent != null)
		{
			cObj.transform.SetParent(cParent.transform, false);
		}
		return cObj.AddComponent<T>();
	}
}
