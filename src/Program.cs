/*
 * Builds every scene of the game in code and then runs the frame loop. Main reads option pairs,
 * registers one builder delegate per scene name with SceneManager, loads the root scene and runs
 * PlayerLoop, returning 1 if any exception was counted. Each builder creates GameObjects through
 * the small Create, CreateUI, CreateRect and CreateCanvas helpers. It then wires the references a
 * scene file would hold by writing fields through reflection: SetSerialized for plain assignments,
 * and ReplaceSerialized where the old referenced object must be destroyed. Main-scene managers sit
 * under a DontDestroyOnLoad root, while pool, character and enemy templates are parked under
 * inactive "Prefabs" objects until they are copied.
 */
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
		// Zero is the value passed to PlayerLoop.Run when no --frames option is given.
		int nFrames = 0;
		// Options are read as name/value pairs, so i steps by 2 and stops while a value still
		// follows; with the args --frames 300 --save, only the first pair is read and the lone
		// --save is ignored without error.
		for (int i = 0; i + 1 < aArgs.Length; i += 2)
		{
			switch (aArgs[i])
			{
				// int.Parse throws FormatException on a non-numeric count, which ends Main before
				// any scene is registered.
				case "--frames": nFrames = int.Parse(aArgs[i + 1]); break;
				// The input script is loaded during parsing, so it is in place before the first
				// frame runs.
				case "--input": Input.LoadScript(aArgs[i + 1]); break;
				// This is set before any scene builder runs, so every object created afterwards
				// sees the chosen folder as its persistent data path.
				case "--save": Application.persistentDataPath = aArgs[i + 1]; break;
				// Any other option name aborts start-up; an unknown option is never skipped.
				default: throw new ArgumentException("unknown option: " + aArgs[i]);
			}
		}

		// Registration comes first so that the root scene name already has a builder when
		// LoadScene is called.
		RegisterScenes();
		SceneManager.LoadScene(SceneDefine.SCENE_NAME_ROOT);
		// PlayerLoop.ExceptionCount is read only after Run returns, so exceptions from every frame
		// count toward the exit code.
		PlayerLoop.Run(nFrames);
		// Exit code 0 means no exception was counted during the run; any count, whether 1 or 100,
		// gives 1.
		return PlayerLoop.ExceptionCount == 0 ? 0 : 1;
	}

	/// <summary>
	/// シーンごとの構築処理を登録する
	/// </summary>
	public static void RegisterScenes()
	{
		// Each scene name maps to a parameterless builder. Simple scenes use a lambda that creates
		// only their scene controller as a root object, while larger scenes point at the Build
		// methods below.
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_ROOT, BuildMainScene);
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_ENTRY, () => Create<SceneEntry>(null, "SceneEntry"));
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_SPLASH, () => Create<SceneSplash>(null, "SceneSplash"));
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_TITLE, BuildTitleScene);
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_GAME_START, () => Create<SceneGameStart>(null, "SceneGameStart"));
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_HOME, BuildHomeScene);
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_BATTLE_PREPARE, BuildBattlePrepareScene);
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_BATTLE, BuildBattleScene);
		SceneManager.RegisterBuilder(SceneDefine.SCENE_NAME_BATTLE_RESULT, BuildBattleResultScene);
		// Every battle map name in StageManager.BATTLE_MAP_SCENE_NAME gets the same map builder,
		// parameterised by its own name.
		foreach (string strMap in StageManager.BATTLE_MAP_SCENE_NAME)
		{
			// The foreach variable is a fresh variable per iteration in C# 5 and later, so each
			// lambda keeps its own map name rather than all of them seeing the last one.
			SceneManager.RegisterBuilder(strMap, () => BuildBattleMapScene(strMap));
		}
		// The editor scene is registered under a literal name rather than a SceneDefine constant.
		SceneManager.RegisterBuilder("TimelineEditorScene", BuildTimelineEditorScene);
	}

	/// <summary>
	/// MainScene: 起動中ずっと生きるマネージャー群と共通 UI
	/// </summary>
	static void BuildMainScene()
	{
		// GameSystem is the root for all persistent managers; everything created with cSystem as
		// its parent is a child of this root and so survives scene loads with it.
		GameObject cSystem = new GameObject("GameSystem");
		UnityEngine.Object.DontDestroyOnLoad(cSystem);
		// Each manager gets its own child object, added in this order. Later steps such as
		// SetupObjectPools and SetupCharacterBase receive the component returned by Create and
		// fill its fields straight away.
		Create<GameSystemManager>(cSystem, "GameSystemManager");
		Create<GlobalParam>(cSystem, "GlobalParam");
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
		SetupObjectPools(Create<ObjectPoolManager>(cSystem, "ObjectPoolManager"));
		Create<ScrapDollInputManager>(cSystem, "ScrapDollInputManager");
		Create<VibrationManager>(cSystem, "VibrationManager");
		// This is a straight line from (0,0) to (1,1), so a tween driven by this curve moves
		// evenly: at half the time it is half way.
		SetSerialized(Create<DOTweenManager>(cSystem, "DOTweenManager"), "m_cTweenPositionCurve", AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f));
		SetupAnimationStates(Create<AnimationManager>(cSystem, "AnimationManager"));
		Create<CharacterSkinManager>(cSystem, "CharacterSkinManager");
		SetupCharacterBase(Create<PlayerManager>(cSystem, "PlayerManager"));
		Create<TimelineEventManager>(cSystem, "TimelineEventManager");
		Create<TutorialManager>(cSystem, "TutorialManager");
		Create<MissionManager>(cSystem, "MissionManager");
		Create<AchievementManager>(cSystem, "AchievementManager");
		Create<AutoPlayManager>(cSystem, "AutoPlayManager");
		// バトルカメラはタイムラインイベントのカメラアクターを兼ねる
		CameraManager cCameraManager = Create<CameraManager>(cSystem, "CameraManager");
		// The battle camera is a child of the camera manager's object, and the manager's
		// m_cBattleCamera field is pointed at it below.
		BattleCamera cBattleCamera = Create<BattleCamera>(cCameraManager.gameObject, "m_cBattleCamera");
		cBattleCamera.gameObject.AddComponent<Animation>();
		cBattleCamera.gameObject.AddComponent<TimelineEventCameraActor>();
		SetSerialized(cCameraManager, "m_cBattleCamera", cBattleCamera);
		Create<StageManager>(cSystem, "StageManager");

		// デバッグ機能: ログの保存とギズモ(ギズモの素材はシーンが持つ)
		Create<LogSender>(cSystem, "LogSender");
		// The gizmo object is kept inactive while its material fields are filled, so in Unity its
		// component does not wake up until both materials are set by SetActive(true) below.
		GameObject cGizmos = new GameObject("DebugGizmos");
		cGizmos.SetActive(false);
		cGizmos.transform.SetParent(cSystem.transform, false);
		DebugGizmos cDebugGizmos = cGizmos.AddComponent<DebugGizmos>();
		SetSerialized(cDebugGizmos, "m_cNormalMaterial", Resources.Load<Material>("Debug/Material/GizmosNormal"));
		SetSerialized(cDebugGizmos, "m_cWireMaterial", Resources.Load<Material>("Debug/Material/GizmosWire"));
		cGizmos.SetActive(true);

		// The MainCamera tag lets Camera.main find this camera, and parenting it under the
		// persistent root keeps it across scene loads.
		GameObject cCamera = new GameObject("Main Camera");
		cCamera.tag = "MainCamera";
		cCamera.AddComponent<Camera>();
		cCamera.transform.SetParent(cSystem.transform, false);

		// The EventSystem and the game's own input module share one object.
		GameObject cEventSystem = Create<EventSystem>(cSystem, "EventSystem").gameObject;
		cEventSystem.AddComponent<ScrapDollInputModule>();

		// CommonCanvas holds the shared UI; its transform also becomes the filter's camera-space
		// root below.
		GameObject cCanvas = CreateCanvas(cSystem, "CommonCanvas");
		// フェードの親: 手前に重ねるオーバーレイのキャンバスと、カメラ空間の共通キャンバス
		UIScreenFilter cScreenFilter = CreateUI<UIScreenFilter>(cCanvas, "UIScreenFilter");
		// A new OverlayCanvas is created here and stored in m_cOverlayCanvasRoot, and
		// ReplaceSerialized disables and destroys the object the field held before.
		ReplaceSerialized(cScreenFilter, "m_cOverlayCanvasRoot", CreateCanvas(cSystem, "OverlayCanvas").transform);
		ReplaceSerialized(cScreenFilter, "m_cCameraSpaceCanvasRoot", cCanvas.transform);
		CreateUI<UIScreenCaptureFilter>(cCanvas, "UIScreenCaptureFilter");
		CreateUI<UILoadingWindow>(cCanvas, "UILoadingWindow");
		CreateUI<UILoadingScreen>(cCanvas, "UILoadingScreen");
		CreateUI<UINetworkConnection>(cCanvas, "UINetworkConnection");
		// ダイアログのボタン(並びはダイアログが開くときに自分で作る)
		UIDialog cDialog = CreateUI<UIDialog>(cCanvas, "UIDialog");
		// The returned array is not kept. The call only looks up Button_00 to Button_03 under the
		// dialog's m_cDialogButtonRoot and fetches their Button components.
		CreateSelectables<UnityEngine.UI.Button>(GetSerialized<Transform>(cDialog, "m_cDialogButtonRoot"), "Button_", 4);
		UIKeyboardDialogParts cKeyboardDialog = CreateUI<UIKeyboardDialogParts>(cCanvas, "UIKeyboardDialogParts");
		// The common keyboard dialog parts get the same ten text IDs as the per-screen dialogs
		// made by CreateKeyboardDialog.
		SetKeyboardDialogTexts(cKeyboardDialog);
		CreateUI<UIPictureStoryShow>(cCanvas, "UIPictureStoryShow");
		CreateUI<UIProductionGuide>(cCanvas, "UIProductionGuide");
		Create<DebugMenuConsole>(cCanvas, "DebugMenuConsole");
		CreateUI<Debug_AIInfoPrint>(cCanvas, "Debug_AIInfoPrint");

		// SceneMain is created with no parent, so it is a root object and, unlike the managers, is
		// not under the DontDestroyOnLoad root.
		Create<SceneMain>(null, "SceneMain");
	}

	/// <summary>
	/// TitleScene: タイトルとオープニングムービーの再生カメラ
	/// </summary>
	static void BuildTitleScene()
	{
		// The movie player sits on a root object named MovieCamera, created before the title
		// controller.
		Create<MoviePlayer>(null, "MovieCamera");
		Create<SceneTitle>(null, "SceneTitle");
	}

	/// <summary>
	/// HomeScene: ホームの各メニュー
	/// </summary>
	static void BuildHomeScene()
	{
		GameObject cCanvas = CreateCanvas(null, "HomeCanvas");
		// トップメニュー: ボタンは上から EBUTTON_TYPE の順に縦に並ぶ
		UIHomeTopScreen cTop = CreateUI<UIHomeTopScreen>(cCanvas, "UIHomeTopScreen");
		// Eight top-menu buttons are linked. Up from the mission button and down from the exit
		// button lead nowhere, because LinkNavigation leaves both ends empty.
		LinkNavigation(true, GetSerialized<UnityEngine.UI.Button>(cTop, "m_cMissionModeButton"), GetSerialized<UnityEngine.UI.Button>(cTop, "m_cLocalBattleModeButton"),
			GetSerialized<UnityEngine.UI.Button>(cTop, "m_cRushModeButton"), GetSerialized<UnityEngine.UI.Button>(cTop, "m_cShopButton"), GetSerialized<UnityEngine.UI.Button>(cTop, "m_cTutorialButton"),
			GetSerialized<UnityEngine.UI.Button>(cTop, "m_cLangaugeButton"), GetSerialized<UnityEngine.UI.Button>(cTop, "m_cHelpButton"), GetSerialized<UnityEngine.UI.Button>(cTop, "m_cExitButton"));
		// This replaces the top screen's own m_cKeyboardDialog with a new dialog parented under
		// that screen.
		CreateKeyboardDialog(cTop);
		UIHomeBattleModeMenu cMode = CreateUI<UIHomeBattleModeMenu>(cCanvas, "UIHomeBattleModeMenu");
		// Loads three sprites, ui/home/uitex_home_battlemode_00 to _02, into the mode menu's
		// sprite array.
		SetSerialized(cMode, "m_aBattleModeSprite", LoadSprites("ui/home/uitex_home_battlemode_", 3));
		// ショップ: 中身の並び(ナビゲーション)は開くときにショップ自身が作る
		UIHomeShopMenu cShop = CreateUI<UIHomeShopMenu>(cCanvas, "UIHomeShopMenu");
		// Looks up Obj_Content00 to Obj_Content17 under the character list, then 6 entries under
		// the block list and 8 under the stage list. The arrays are discarded and no navigation is
		// linked here.
		CreateSelectables<UnityEngine.UI.Selectable>(GetSerialized<Transform>(cShop, "m_cCharacterScrollContentTrans"), "Obj_Content", 18);
		CreateSelectables<UnityEngine.UI.Selectable>(GetSerialized<Transform>(cShop, "m_cBlockScrollContentTrans"), "Obj_Content", 6);
		CreateSelectables<UnityEngine.UI.Selectable>(GetSerialized<Transform>(cShop, "m_cStageScrollContentTrans"), "Obj_Content", 8);
		UIHomeKeyConfigMenu cKeyConfig = CreateUI<UIHomeKeyConfigMenu>(cCanvas, "UIHomeKeyConfigMenu");
		// The twelve key-config buttons, Button_00 to Button_11, are linked vertically in index
		// order.
		LinkNavigation(true, CreateSelectables<UnityEngine.UI.Button>(GetSerialized<Transform>(cKeyConfig, "m_cMenuTrans"), "Button_", 12));
		SetupHelpMenu(CreateUI<UIHomeHelpMenu>(cCanvas, "UIHomeHelpMenu"));
		UIHomeLangaugeMenu cLangauge = CreateUI<UIHomeLangaugeMenu>(cCanvas, "UIHomeLangaugeMenu");
		// The language menu has one button per entry of LANGAUGE_BUTTON_LIST, so adding a language
		// there adds one more button to look up and link.
		LinkNavigation(true, CreateSelectables<UnityEngine.UI.Button>(GetSerialized<Transform>(cLangauge, "m_cMenuTrans"), "Button_", UIHomeLangaugeMenu.LANGAUGE_BUTTON_LIST.Length));
		UIHomeTutorialMenu cTutorial = CreateUI<UIHomeTutorialMenu>(cCanvas, "UIHomeTutorialMenu");
		LinkNavigation(true, CreateSelectables<UnityEngine.UI.Button>(GetSerialized<Transform>(cTutorial, "m_cMenuTrans"), "Button_", 7));
		CreateUI<UIHomeMissionTopScreen>(cCanvas, "UIHomeMissionTopScreen");
		UIHomeStageSelectMenu cStageSelect = CreateUI<UIHomeStageSelectMenu>(cCanvas, "UIHomeStageSelectMenu");
		// One background is loaded per stage pack. The count is eID_MAX minus 1, so if eID_MAX
		// were 5, sprites _00 to _03 would be loaded.
		SetSerialized(cStageSelect, "m_aBackgroundSpriteList", LoadSprites("ui/stage/uitex_stageselect_bg_", (int)Stage.ESTAGE_PACK_ID.eID_MAX - 1));
		Create<SceneHome>(null, "SceneHome");
	}

	/// <summary>
	/// ヘルプのタブ(はじめに・遊び方・クレジット)。タブごとに、そのタブのグループの eHELP_* テキスト(宣言の順)1 つにつき項目を 1 つ並べ、
	/// 項目の説明はそのテキストを表示する(Image_Active などの画像はプレハブの代わりが探されたときにできる)
	/// </summary>
	static void SetupHelpMenu(UIHomeHelpMenu cHelp)
	{
		// はじめに: モードと各メニュー、遊び方: 操作とバトルのしくみ、クレジット: お問い合わせとクレジット
		string[][] aTabGroups = {
			new string[] { "MODE", "BATTLE", "OTHER", "MISSION", "LOCAL_BATTLE", "RUSH", "TUTORIAL", "SHOP" },
			new string[] { "INPUT", "MATCH", "BLOCK", "JUMK", "GIMMICK", "BOUNS_TIME", "ITEM" },
			new string[] { "CONTACT", "CREDIT" } };
		// m_aTabList is read as a plain Array because its element type is reached only through
		// reflection. Tab i pairs with the scene objects Tab_0i and ScrollRect_0i and with the
		// group list aTabGroups[i].
		Array aTabs = GetSerialized<Array>(cHelp, "m_aTabList");
		for (int i = 0; i < aTabs.Length; i++)
		{
			object cTabData = aTabs.GetValue(i);
			Transform cTab = cHelp.transform.Find("Tab_" + i.ToString("00"));
			// Tab names take consecutive text IDs: tab 0 gets eHELP_TAB_01, and tab 2 gets
			// eHELP_TAB_01 + 2.
			cTab.Find("Text_Name").GetComponent<UITextLocalize>().m_eGameTextID = GameText.EGAMEID.eHELP_TAB_01 + i;
			UnityEngine.UI.ScrollRect cScroll = cHelp.transform.Find("ScrollRect_" + i.ToString("00")).GetComponent<UnityEngine.UI.ScrollRect>();
			// The found tab object and scroll rect replace the tab data's old references, which
			// ReplaceSerialized destroys unless they are the same objects.
			ReplaceSerialized(cTabData, "m_cTabObject", cTab.gameObject);
			ReplaceSerialized(cTabData, "m_cTipsScrollRect", cScroll);
			// The tips element type is taken from the existing array field, so the rebuilt list
			// matches the field's declared type without naming it.
			Type cTipsType = GetSerialized<Array>(cTabData, "m_aTipsList").GetType().GetElementType();
			System.Collections.ArrayList lstTips = new System.Collections.ArrayList();
			// Each public static field of the enum is one enum member; the loop keeps only those
			// whose group part belongs to this tab.
			foreach (System.Reflection.FieldInfo cID in typeof(GameText.EGAMEID).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
			{
				// The group is the text between eHELP_ and the last underscore. For eHELP_TAB_01
				// the last underscore is at index 9, giving Substring(6, 3) = TAB, which no tab
				// lists, so tab-name IDs are skipped. Names without the prefix get an empty group
				// and are skipped too.
				string strGroup = cID.Name.StartsWith("eHELP_") ? cID.Name.Substring(6, cID.Name.LastIndexOf('_') - 6) : "";
				if (Array.IndexOf(aTabGroups[i], strGroup) < 0)
				{
					continue;
				}
				// The tip object is found by the member name with eHELP_ removed, so a member
				// eHELP_MODE_01 would be looked for as Tips_MODE_01 under this tab's scroll rect.
				Transform cTips = cScroll.transform.Find("Tips_" + cID.Name.Substring(6));
				cTips.Find("Description/Text").GetComponent<UITextLocalize>().m_eGameTextID = (GameText.EGAMEID)cID.GetValue(null);
				// The true argument lets CreateInstance use a non-public parameterless
				// constructor.
				object cTipsData = Activator.CreateInstance(cTipsType, true);
				SetSerialized(cTipsData, "m_cTipsObject", cTips.gameObject);
				SetSerialized(cTipsData, "m_cDescriptionMenu", cTips.Find("Description"));
				lstTips.Add(cTipsData);
			}
			// ArrayList.ToArray(Type) builds an array of the tips element type; a plain object[]
			// would not match the field's type, and SetValue would reject it.
			SetSerialized(cTabData, "m_aTipsList", lstTips.ToArray(cTipsType));
		}
	}

	/// <summary>
	/// BattlePrepareScene: バトル準備画面(ホームに加算読み込み)
	/// </summary>
	static void BuildBattlePrepareScene()
	{
		GameObject cCanvas = CreateCanvas(null, "BattlePrepareCanvas");
		UIHomeBattlePrepareScreen cScreen = CreateUI<UIHomeBattlePrepareScreen>(cCanvas, "UIHomeBattlePrepareScreen");
		UIHomeBattlePrepareMenu cMenu = CreateUI<UIHomeBattlePrepareMenu>(cCanvas, "UIHomeBattlePrepareMenu");
		UIHomeBattlePrepareTeamSetting cTeam = CreateUI<UIHomeBattlePrepareTeamSetting>(cCanvas, "UIHomeBattlePrepareTeamSetting");
		// The screen and the team setting reference each other, so both fields are set only after
		// both objects exist.
		ReplaceSerialized(cScreen, "m_cTeamSetting", cTeam);
		ReplaceSerialized(cTeam, "m_cBattlePrepare", cScreen);
		CreateKeyboardDialog(cScreen);

		// プレイヤー 1～4 の枠: パッド 1～4 で操作する
		UIHomeBattlePrepareScreen_CharacterInfo[] aPlayers = new UIHomeBattlePrepareScreen_CharacterInfo[4];
		// Slots Player_00 to Player_03 are found by name. Slot i gets a player number and a pad
		// index both cast from i, so slot 2 gets value 2 of each enum.
		for (int i = 0; i < aPlayers.Length; i++)
		{
			aPlayers[i] = cScreen.transform.Find("Player_" + i.ToString("00")).GetComponent<UIHomeBattlePrepareScreen_CharacterInfo>();
			SetSerialized(aPlayers[i], "m_ePlayerNo", (ECHARACTER_NO)i);
			SetSerialized(aPlayers[i], "m_eGamePadIndex", (GamepadInput.GamePad.Index)i);
		}
		// The found slots replace the old list. Old elements that are also in the new array are
		// kept; any others are destroyed.
		ReplaceSerialized(cScreen, "m_aPlayerList", aPlayers);
		UnityEngine.UI.Image[] aHissatsuButtons = new UnityEngine.UI.Image[UIHomeLangaugeMenu.LANGAUGE_BUTTON_LIST.Length];
		for (int i = 0; i < aHissatsuButtons.Length; i++)
		{
			aHissatsuButtons[i] = cScreen.transform.Find("RushMode/Image_HissatsuButton_" + i.ToString("00")).GetComponent<UnityEngine.UI.Image>();
		}
		SetSerialized(cScreen, "m_aRushMode_HissatsuButtonList", aHissatsuButtons);

		// ルール: 対戦モードごとに 制限時間(・ライフ)・初期ジャンクポイント 4 人分・デフォルトボタン を縦に並べる
		Transform cRule = GetSerialized<UIHomeBattlePrepareMenu_Rule>(cMenu, "m_cRuleMenu").transform;
		// Each match type has its own subtree under the rule menu with the same layout, so one
		// loop links all three.
		foreach (string strMatch in new string[] { "PointMatch", "SurvivalMatch", "JunkStealMatch" })
		{
			List<UnityEngine.UI.Selectable> lstRule = new List<UnityEngine.UI.Selectable>();
			lstRule.Add(cRule.Find(strMatch + "/LimitTime/Button_Time").GetComponent<UnityEngine.UI.Button>());
			// Only survival has a life setting. Its list is Time, Life, four point rows and
			// Default, 7 entries, while the other two modes have 6.
			if (strMatch == "SurvivalMatch")
			{
				lstRule.Add(cRule.Find(strMatch + "/Life/Button_Life").GetComponent<UnityEngine.UI.Button>());
			}
			UnityEngine.UI.Selectable[] aPoints = CreateSelectables<UnityEngine.UI.Selectable>(cRule.Find(strMatch + "/DefaultJunkPoint"), "Obj_Point_", 4);
			foreach (UnityEngine.UI.Selectable cPoint in aPoints)
			{
				// Within one point row, the four buttons Button_00 to Button_03 are linked left
				// and right, while the rows themselves are linked up and down through the list
				// below.
				LinkNavigation(false, CreateSelectables<UnityEngine.UI.Button>(cPoint.transform, "Button_", 4));
			}
			lstRule.AddRange(aPoints);
			lstRule.Add(cRule.Find(strMatch + "/Button_Default").GetComponent<UnityEngine.UI.Button>());
			LinkNavigation(true, lstRule.ToArray());
		}

		// アイテム: 出現の切り替え・アイテム 4 つ・デフォルトボタン を縦に並べる
		Transform cItem = GetSerialized<UIHomeBattlePrepareMenu_Item>(cMenu, "m_cItemMenu").transform;
		// The item menu runs top to bottom as the create toggle, Obj_Item00 to Obj_Item03, then
		// Default, six entries in all.
		List<UnityEngine.UI.Selectable> lstItem = new List<UnityEngine.UI.Selectable>();
		lstItem.Add(cItem.Find("ItemCreate/Button_ItemCreate").GetComponent<UnityEngine.UI.Button>());
		lstItem.AddRange(CreateSelectables<UnityEngine.UI.Selectable>(cItem.Find("ItemList"), "Obj_Item", 4));
		lstItem.Add(cItem.Find("Button_Default").GetComponent<UnityEngine.UI.Button>());
		LinkNavigation(true, lstItem.ToArray());
	}

	/// <summary>
	/// キーボード操作ダイアログのテキスト(タイトルと各操作。並びはテキストの ID 順)
	/// </summary>
	static void SetKeyboardDialogTexts(Component cDialog)
	{
		// The field order must follow the text ID order. Field i gets
		// eID_DIALOG_KEYBOARD_INFO_TITLE + i, so m_cCansel at index 3 gets TITLE + 3 and m_cClose
		// at index 9 gets TITLE + 9.
		string[] aFields = { "m_cTitle", "m_cRun", "m_cDecide", "m_cCansel", "m_cPause", "m_cPush", "m_cChargePush", "m_cPetitPush", "m_cRecycle", "m_cClose" };
		for (int i = 0; i < aFields.Length; i++)
		{
			GetSerialized<UITextLocalize>(cDialog, aFields[i]).m_eGameTextID = GameText.EGAMEID.eID_DIALOG_KEYBOARD_INFO_TITLE + i;
		}
	}

	/// <summary>
	/// 画面の子に置くキーボード操作ダイアログ(m_cKeyboardDialog)。テキストは画面が開くときに今の言語になる
	/// </summary>
	static void CreateKeyboardDialog(Component cScreen)
	{
		// The new dialog is parented under the screen's own object, so it is hidden whenever that
		// screen's object is inactive.
		UIKeyboardDialog cDialog = CreateUI<UIKeyboardDialog>(cScreen.gameObject, "UIKeyboardDialog");
		SetKeyboardDialogTexts(cDialog);
		// The old value is read and destroyed before the field is overwritten; in the other order,
		// the new dialog would be destroyed instead.
		UnityEngine.Object.Destroy(GetSerialized<GameObject>(cScreen, "m_cKeyboardDialog"));
		SetSerialized(cScreen, "m_cKeyboardDialog", cDialog.gameObject);
	}

	/// <summary>
	/// シーンやプレハブが持つはずのシリアライズ値を読む
	/// </summary>
	static T GetSerialized<T>(object cTarget, string strField)
	{
		// Only the runtime type is searched, so unlike SetSerialized, private fields declared on a
		// base class are not found. A missing field leaves cField null, and the next line throws.
		System.Reflection.FieldInfo cField = cTarget.GetType().GetField(strField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
		// The cast must fit the stored value; reading as object or Array works for any
		// reference-type field.
		return (T)cField.GetValue(cTarget);
	}

	/// <summary>
	/// シーンが持つはずの参照を設定し、代わりに作られていた空の参照先(プレースホルダー)は捨てる
	/// </summary>
	static void ReplaceSerialized(object cTarget, string strField, object cValue)
	{
		// The old value is captured before it is overwritten, so the objects it refers to can be
		// found afterwards.
		object cOld = GetSerialized<object>(cTarget, strField);
		SetSerialized(cTarget, strField, cValue);
		Array aOld = cOld as Array;
		// An array value is walked element by element, and a single value is wrapped in a
		// one-element array so both go through the same loop. A null old value yields one null
		// element, which is skipped.
		foreach (object cElement in aOld != null ? (System.Collections.IEnumerable)aOld : new object[] { cOld })
		{
			Component cComponent = cElement as Component;
			// Only Components are removed: an old GameObject is not a Component and is left alone.
			// An old element survives when it is the new value itself or one of the new array's
			// elements, as when the player list keeps a slot it found.
			if (cComponent != null && !ReferenceEquals(cComponent, cValue) && Array.IndexOf(cValue as Array ?? new object[0], cComponent) < 0)
			{
				// Unity's Destroy takes effect later in the frame, so deactivating first hides the
				// old object at once.
				cComponent.gameObject.SetActive(false);
				UnityEngine.Object.Destroy(cComponent.gameObject);
			}
		}
	}

	/// <summary>
	/// プレハブが持つはずの、名前に番号の付いた選択できる子(strPrefix00, strPrefix01, ...)
	/// </summary>
	static T[] CreateSelectables<T>(Transform cParent, string strPrefix, int nCount) where T : UnityEngine.UI.Selectable
	{
		T[] aSelectables = new T[nCount];
		for (int i = 0; i < nCount; i++)
		{
			// Names are the prefix plus a two-digit index: prefix Button_ with i = 3 gives
			// Button_03, while prefix Obj_Content gives Obj_Content03 with no separator. A missing
			// child makes Find return null, and the GetComponent call then throws.
			aSelectables[i] = cParent.Find(strPrefix + i.ToString("00")).GetComponent<T>();
		}
		return aSelectables;
	}

	/// <summary>
	/// 明示的なナビゲーションで並べる(縦なら上下、横なら左右。端の先は無い)
	/// </summary>
	static void LinkNavigation(bool bVertical, params UnityEngine.UI.Selectable[] aSelectables)
	{
		for (int i = 0; i < aSelectables.Length; i++)
		{
			// A fresh Navigation replaces whatever the selectable had before. In vertical mode
			// left and right stay empty; in horizontal mode up and down stay empty.
			UnityEngine.UI.Navigation cNavigation = new UnityEngine.UI.Navigation();
			cNavigation.mode = UnityEngine.UI.Navigation.Mode.Explicit;
			// For A, B, C linked vertically: A gets no up link and down to B; B gets up to A and
			// down to C; C gets up to B and no down link. A single selectable gets no links, and
			// an empty list changes nothing.
			UnityEngine.UI.Selectable cPrev = i > 0 ? aSelectables[i - 1] : null;
			UnityEngine.UI.Selectable cNext = i + 1 < aSelectables.Length ? aSelectables[i + 1] : null;
			if (bVertical)
			{
				cNavigation.selectOnUp = cPrev;
				cNavigation.selectOnDown = cNext;
			}
			else
			{
				cNavigation.selectOnLeft = cPrev;
				cNavigation.selectOnRight = cNext;
			}
			// Navigation is a struct, so it must be assigned back through the property for the
			// change to take effect.
			aSelectables[i].navigation = cNavigation;
		}
	}

	/// <summary>
	/// プレハブが持つはずの番号付きスプライト(strPath00, strPath01, ...)
	/// </summary>
	static Sprite[] LoadSprites(string strPath, int nCount)
	{
		Sprite[] aSprites = new Sprite[nCount];
		for (int i = 0; i < nCount; i++)
		{
			// Paths are the prefix plus a two-digit index: ui/home/uitex_home_battlemode_ with i =
			// 2 gives ui/home/uitex_home_battlemode_02. An nCount of 0 returns an empty array.
			aSprites[i] = Resources.Load<Sprite>(strPath + i.ToString("00"));
		}
		return aSprites;
	}

	/// <summary>
	/// BattleScene: バトルのマネージャー群とバトル UI
	/// </summary>
	static void BuildBattleScene()
	{
		// All battle managers are children of one root object named Battle, created with no
		// parent.
		GameObject cBattle = new GameObject("Battle");
		Create<TileManager>(cBattle, "TileManager");
		Create<JunkManager>(cBattle, "JunkManager");
		Create<ItemManager>(cBattle, "ItemManager");
		Create<AudienceManager>(cBattle, "AudienceManager");
		Create<AIManager>(cBattle, "AIManager");
		EnemyManager cEnemyManager = Create<EnemyManager>(cBattle, "EnemyManager");
		// The enemy templates sit under an inactive Prefabs object, so in Unity they stay inactive
		// and do not run while waiting to be copied.
		GameObject cEnemyPrefabs = new GameObject("Prefabs");
		cEnemyPrefabs.SetActive(false);
		cEnemyPrefabs.transform.SetParent(cEnemyManager.transform, false);
		// Each template replaces the object the enemy manager held before.
		ReplaceSerialized(cEnemyManager, "m_cRushCharaBase", CreateEnemyBase<RushCharacter>(cEnemyPrefabs.transform, "RushCharaBase"));
		ReplaceSerialized(cEnemyManager, "m_cEnemyBase", CreateEnemyBase<EnemyCharacter>(cEnemyPrefabs.transform, "EnemyCharaBase"));
		// The small boss template is kept in a local so its curve can be set before it is handed
		// to the manager.
		GameObject cSmallBoss = CreateEnemyBase<SmallBossCharacter>(cEnemyPrefabs.transform, "SmallBossEnemy");
		// コックピットから飛び降りる高さの移動(始点 0 から終点 1 まで)
		SetSerialized(cSmallBoss.GetComponent<SmallBossCharacter>(), "m_cCockpitJumpAnimationCurve", AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f));
		ReplaceSerialized(cEnemyManager, "m_cSmallBossEnemy", cSmallBoss);
		// ボスロボ(プレハブの中身は Battle/Prefab/BossEnemy。登場演出ではタイムラインイベントで動かす)
		GameObject cBossEnemy = Resources.Load<GameObject>("Battle/Prefab/BossEnemy");
		// Both fields are set on the object returned by Resources.Load itself; no instance is made
		// here.
		SetSerialized(cBossEnemy.GetComponent<TimelineEventCharaActor>(), "m_cOverrideController", Resources.Load<AnimatorOverrideController>("Battle/Animator/chrmd_50_boss_timeline"));
		SetSerialized(cBossEnemy.GetComponent<TimelineEventCharaActor>(), "m_bBossRobot", true);
		ReplaceSerialized(cEnemyManager, "m_cBossEnemy", cBossEnemy);
		// ラッシュのウェーブ(次へ進む破壊数・敵の押す力・移動速度。最後のウェーブ以降は最後のものを繰り返す)
		ScrapRushManager cRush = Create<ScrapRushManager>(cBattle, "ScrapRushManager");
		// Each row is one wave: kills needed to clear it, push power and move speed. Row 1 gives
		// the second wave a goal of 8 kills, push power 2 and speed 60.
		int[,] aWaveRows = { { 5, 1, 50 }, { 8, 2, 60 }, { 12, 3, 70 } };
		ScrapRushManager.WaveParam[] aWaveParams = new ScrapRushManager.WaveParam[aWaveRows.GetLength(0)];
		for (int i = 0; i < aWaveParams.Length; ++i)
		{
			aWaveParams[i] = new ScrapRushManager.WaveParam { m_nGoalEnemyDestroyCount = aWaveRows[i, 0], m_nPushPower = aWaveRows[i, 1], m_nMoveSpeed = aWaveRows[i, 2] };
		}
		SetSerialized(cRush, "m_aWaveParams", aWaveParams);
		Create<HitStopController>(cBattle, "HitStopController");
		BattleManager cBattleManager = Create<BattleManager>(cBattle, "BattleManager");
		// The field takes the loaded EventCharacter's GameObject, not the component.
		SetSerialized(cBattleManager, "m_cEventCharacterObject", Resources.Load<EventCharacter>("Battle/Prefab/EventCharacter").gameObject);

		// バトル開始演出(レフェリーと両脇のゲスト、落ちてくるキューブ)
		BattleStartController cStart = Create<BattleStartController>(cBattle, "BattleStartController");
		// The referee is a child of the start controller. Its Animator is added on the same
		// object, and m_cCharaTrans points to its transform.
		RefereeCharacter cReferee = Create<RefereeCharacter>(cStart.gameObject, "chrmd_02_referee_01");
		cReferee.gameObject.AddComponent<Animator>();
		SetSerialized(cStart, "m_cCharaTrans", cReferee.transform);
		// レフェリーが飛んで来る移動(始点 0 から終点 1 まで)
		SetSerialized(cStart, "m_cRefereeFlyAnimationCurve", AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f));
		SetSerialized(cBattleManager, "m_cBattleStartController", cStart);
		BattleResultManager cResult = Create<BattleResultManager>(cBattle, "BattleResultManager");
		// This is a one-element renderer array holding a child named LastResultWinEffect.
		SetSerialized(cResult, "m_aLastResultWinEffect", new MeshRenderer[] { Create<MeshRenderer>(cResult.gameObject, "LastResultWinEffect") });
		// リザルトのチームの並び。チームごとのガラクタ箱の作成点の中は 3 倍
		// (レアガラクタは 10 上から作成点の中を 2 秒で 4 下りて、レアガラクタの位置を越える)
		Transform cPlayerRoot = UnityEngine.Object.Instantiate(Resources.Load<Transform>("Battle/Prefab/ResultPlayerRoot"), cResult.transform, false);
		// The loop runs once per team, eMAX times, on Player_00, Player_01 and so on under the
		// instantiated result root.
		for (int i = 0; i < (int)GameDefine.ETEAM_TYPE.eMAX; ++i)
		{
			cPlayerRoot.Find("Player_" + i.ToString("00") + "/junkbox/JunkCreatePoint").localScale = Vector3.one * 3.0f;
		}
		SetSerialized(cResult, "m_cPlayerRoot", cPlayerRoot);

		// BattleCanvas is a root canvas; each CreateUI call below copies one part under it in this
		// order.
		GameObject cCanvas = CreateCanvas(null, "BattleCanvas");
		CreateUI<TimeCounter>(cCanvas, "TimeCounter");
		CreateUI<UIBattlePause>(cCanvas, "UIBattlePause");
		CreateUI<UIBattleFinish>(cCanvas, "UIBattleFinish");
		CreateUI<UI3DPlayerCrownController>(cCanvas, "UI3DPlayerCrownController");
		CreateUI<UIBattleTimeWarning>(cCanvas, "UIBattleTimeWarning");
		CreateUI<UIBattleController>(cCanvas, "UIBattleController");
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
		UIBattleRespawnCharaIcon cRespawnIcon = CreateUI<UIBattleRespawnCharaIcon>(cCanvas, "UIBattleRespawnCharaIcon");
		// There are fourteen icon slots. Each is an Image on its own Image_Icon child under
		// RespawnIcon_00 to RespawnIcon_13, which carry RectTransforms.
		UnityEngine.UI.Image[] aRespawnIcons = new UnityEngine.UI.Image[14];
		for (int i = 0; i < aRespawnIcons.Length; ++i)
		{
			GameObject cIconRoot = new GameObject("RespawnIcon_" + i.ToString("00"), typeof(RectTransform));
			cIconRoot.transform.SetParent(cRespawnIcon.transform, false);
			aRespawnIcons[i] = Create<UnityEngine.UI.Image>(cIconRoot, "Image_Icon");
		}
		SetSerialized(cRespawnIcon, "m_aRespawnIcons", aRespawnIcons);
		CreateUI<UIBattleKillCutIn>(cCanvas, "UIBattleKillCutIn");
		CreateUI<UIBattleTeamEmblem>(cCanvas, "UIBattleTeamEmblem");
		CreateUI<UIBattleBackgroundSpot>(cCanvas, "UIBattleBackgroundSpot");
		CreateUI<UIBattleTutorialStartCut>(cCanvas, "UIBattleTutorialStartCut");
		CreateUI<UIBattleTutorialClearCut>(cCanvas, "UIBattleTutorialClearCut");
		CreateUI<UIBattleTutorialMessage>(cCanvas, "UIBattleTutorialMessage");
		CreateUI<UIBattleEnemyJunkPoint>(cCanvas, "UIBattleEnemyJunkPoint");
		CreateUI<UIBattleEnemyLifeCount>(cCanvas, "UIBattleEnemyLifeCount");
		UIBattlePlayerRushModeInfo cRushInfo = CreateUI<UIBattlePlayerRushModeInfo>(cCanvas, "UIBattlePlayerRushModeInfo");
		// The two digit renderers, WaveCount_0 and WaveCount_1, are children of the rush info
		// object.
		SetSerialized(cRushInfo, "m_aWaveCount", new UINumberImageRenderer[] { Create<UINumberImageRenderer>(cRushInfo.gameObject, "WaveCount_0"), Create<UINumberImageRenderer>(cRushInfo.gameObject, "WaveCount_1") });
		// 倒した敵のポイントがスコアへ飛ぶ移動(始点 0 から終点 1 まで)
		SetSerialized(cRushInfo, "m_cPointCrushMoveAnimationCurve", AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f));
		SetSerialized(cRushInfo, "m_cPointScoreMoveAnimationCurve", AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f));
		CreateUI<UIBattleRushModeWaveClear>(cCanvas, "UIBattleRushModeWaveClear");
		// 敵を続けて倒したときのコンボ表示(段階ごとの表示と、その段階になる数)
		UIBattleEnemyDestroyCombo cCombo = CreateUI<UIBattleEnemyDestroyCombo>(cCanvas, "UIBattleEnemyDestroyCombo");
		// Three combo levels are set, and level i shows at aComboCounts[i] kills, so 5 kills in a
		// row reaches the second level.
		int[] aComboCounts = { 2, 5, 10 };
		UIBattleEnemyDestroyCombo.ComboLevelData[] aComboLevels = new UIBattleEnemyDestroyCombo.ComboLevelData[aComboCounts.Length];
		for (int i = 0; i < aComboLevels.Length; ++i)
		{
			aComboLevels[i] = new UIBattleEnemyDestroyCombo.ComboLevelData { m_nShowComboCount = aComboCounts[i] };
		}
		SetSerialized(cCombo, "m_aComboLevelDatas", aComboLevels);
		CreateUI<UIBattleResultTransitionFade>(cCanvas, "UIBattleResultTransitionFade");
		CreateUI<UIBattleResultVictoryCutIn>(cCanvas, "UIBattleResultVictoryCutIn");
		// リザルトの UI(ポイントマッチとラッシュはリザルトシーンを読まない。勝利演出の UI は BattleResultManager が持つ)
		CreateUI<UIBattleResult>(cCanvas, "UIBattleResult");
		CreateUI<UIBattleResultRush>(cCanvas, "UIBattleResultRush");
		// The survival victory UI is created on the battle canvas and replaces the object the
		// result manager held before.
		ReplaceSerialized(cResult, "m_cResultSurvivalVictory", CreateUI<UIBattleResultSurvivalVictory>(cCanvas, "UIBattleResultSurvivalVictory"));
		// ポイントマッチの勝者は 1 位の人数分(最大 4 人)の立ち位置に並ぶ
		UIBattleResultPointVictory cPointVictory = CreateUI<UIBattleResultPointVictory>(cCanvas, "UIBattleResultPointVictory");
		// Chara_00 to Chara_03 are found under the point victory UI by name.
		Transform[] aVictoryCharaTrans = new Transform[4];
		for (int i = 0; i < aVictoryCharaTrans.Length; ++i)
		{
			aVictoryCharaTrans[i] = cPointVictory.transform.Find("Chara_" + i.ToString("00"));
		}
		SetSerialized(cPointVictory, "m_aCharaTransList", aVictoryCharaTrans);
		ReplaceSerialized(cResult, "m_cResultPointVictory", cPointVictory);
		// SceneBattle is created last, after every manager and UI part above exists.
		Create<SceneBattle>(null, "SceneBattle");
	}

	/// <summary>
	/// BattleSurvivalResultScene: サバイバルのリザルト演出の舞台(バトルに加算読み込み)。背景とライトはビクトリーカットインで消す
	/// </summary>
	static void BuildBattleResultScene()
	{
		// Two root objects are made: an empty GameObject and a GameObject carrying a Light.
		// Neither is kept in a field.
		new GameObject("result_background");
		Create<Light>(null, "result_light");
	}

	/// <summary>
	/// バトルマップ(バトルに加算読み込み)
	/// </summary>
	static void BuildBattleMapScene(string strName)
	{
		// The map root is a root object named after the scene, and every map part below is
		// parented under it.
		BattleMapObject cMap = Create<BattleMapObject>(null, strName);

		// タイル(列 X ごとの子に奥方向 Z のタイルが並ぶ。フィールドデータは 12 x 11)
		GameObject cTileRoot = new GameObject("TileRoot");
		cTileRoot.transform.SetParent(cMap.transform, false);
		// There are 12 columns of 11 tiles. Column nX sits at local (nX, -1, 0) and tile nZ at (0,
		// 0, nZ) inside it, so tile (3, 5) ends up at (3, -1, 5) under the map.
		for (int nX = 0; nX < BATTLE_MAP_TILE_NUM_X; ++nX)
		{
			GameObject cColumn = new GameObject("Line_" + nX.ToString("00"));
			cColumn.transform.SetParent(cTileRoot.transform, false);
			cColumn.transform.localPosition = new Vector3(nX, -1.0f, 0.0f);
			for (int nZ = 0; nZ < BATTLE_MAP_TILE_NUM_Z; ++nZ)
			{
				TileObject cTile = Create<TileObject>(cColumn, "Tile_" + nZ.ToString("00"));
				cTile.transform.localPosition = new Vector3(0.0f, 0.0f, nZ);
				// Each tile gets its own BoxCollider.
				cTile.gameObject.AddComponent<BoxCollider>();
			}
		}
		SetSerialized(cMap, "m_cTileRoot", cTileRoot);
		// Post-processing profiles are loaded by the map's own name: a map named X loads
		// Battle/PostProcessing/X_Main and Battle/PostProcessing/X_Map.
		SetSerialized(cMap, "m_cMainCameraPostProcessingProfile", Resources.Load<UnityEngine.PostProcessing.PostProcessingProfile>("Battle/PostProcessing/" + strName + "_Main"));
		SetSerialized(cMap, "m_cMapCameraPostProcessingProfile", Resources.Load<UnityEngine.PostProcessing.PostProcessingProfile>("Battle/PostProcessing/" + strName + "_Map"));
		SetSerialized(cMap, "m_cMetalBlockMaterial", Resources.Load<Material>("Battle/Material/MetalBlock"));
		SetSerialized(cMap, "m_cNormalBlockMaterial", Resources.Load<Material>("Battle/Material/NormalBlock"));

		// イベントのリサイクルクジラ(左右。ガラクタはフィールドの内側へ向けて飛ばす)
		for (int i = 0; i < 2; ++i)
		{
			RecycleWhale cWhale = Create<RecycleWhale>(cMap.gameObject, i == 0 ? "RecycleWhale_L" : "RecycleWhale_R");
			// The left whale stands at x = -2 and the right one at x = 12 + 1 = 13, both at z = 11
			// * 0.5 = 5.5.
			cWhale.transform.localPosition = new Vector3(i == 0 ? -2.0f : BATTLE_MAP_TILE_NUM_X + 1.0f, 0.0f, BATTLE_MAP_TILE_NUM_Z * 0.5f);
			Create<Animation>(cWhale.gameObject, "chrmt_recycle");
			// The x part of the throw direction points toward the field: +1 from the left whale
			// and -1 from the right.
			SetSerialized(cWhale, "m_vCreateJunkDir", new Vector3(i == 0 ? 1.0f : -1.0f, 1.0f, 1.0f));
		}

		// 観客席
		RuntimeAnimatorController cAudienceController = Resources.Load<RuntimeAnimatorController>("Battle/Audience/chrmt_doll_lv00");
		for (int i = 0; i < BATTLE_MAP_AUDIENCE_NUM; ++i)
		{
			Audience cAudience = Create<Audience>(cMap.gameObject, "Audience_" + i.ToString("00"));
			// Seats run along x at 1.5 spacing beyond the last tile row: seat 7 is at (10.5, 1,
			// 13), since 11 + 2 = 13.
			cAudience.transform.localPosition = new Vector3(i * 1.5f, 1.0f, BATTLE_MAP_TILE_NUM_Z + 2.0f);
			cAudience.m_cAnimator = cAudience.gameObject.AddComponent<Animator>();
			cAudience.m_cAnimator.runtimeAnimatorController = cAudienceController;
		}
	}

	/// <summary>バトルマップのタイル数(フィールドデータの大きさ)</summary>
	const int BATTLE_MAP_TILE_NUM_X = 12;
	/// <summary>
	/// These counts set the loop bounds above and also the whales' z and the audience row's z.
	/// </summary>
	const int BATTLE_MAP_TILE_NUM_Z = 11;
	/// <summary>バトルマップの観客数</summary>
	const int BATTLE_MAP_AUDIENCE_NUM = 8;

	/// <summary>
	/// キャラクターのアニメーターのステート名(ECHARA_ANIM_TYPE の順。Battle/Animator/chrmt_doll のステート)
	/// </summary>
	static void SetupAnimationStates(AnimationManager cAnimationManager)
	{
		// Index i of this list becomes AnimData i, so the names must stay in ECHARA_ANIM_TYPE
		// order: index 0 is Idle and index 10 is AttackRun.
		string[] aStateNames = { "Idle", "Run", "Damage", "Stun", "AttackCharge", "Attack", "Death", "Suction", "Crush", "AttackChargeRun", "AttackRun" };
		AnimationManager.AnimData[] aAnimData = new AnimationManager.AnimData[aStateNames.Length];
		for (int i = 0; i < aAnimData.Length; ++i)
		{
			aAnimData[i] = new AnimationManager.AnimData { m_strStateName = aStateNames[i] };
		}
		SetSerialized(cAnimationManager, "m_cAnimData", aAnimData);
	}

	/// <summary>
	/// PlayerManager が複製するキャラクターのひな形(プレイヤー用と NPC 用)
	/// どちらもプレイヤーと NPC の両方の Character と NPC_BT を持ち、使わない方を無効にしておく(Character.ChangeCharaMode で切り替わる)
	/// </summary>
	static void SetupCharacterBase(PlayerManager cPlayerManager)
	{
		// The templates go under an inactive Prefabs child of the player manager, so in Unity they
		// stay inactive until copied.
		GameObject cPrefabs = new GameObject("Prefabs");
		cPrefabs.SetActive(false);
		cPrefabs.transform.SetParent(cPlayerManager.transform, false);
		// Two templates are built, the player one with bNpc false and the NPC one with bNpc true,
		// and both are stored on the manager.
		SetSerialized(cPlayerManager, "m_cCharaBase", CreateCharacterBase(cPrefabs.transform, "CharaBase", false));
		SetSerialized(cPlayerManager, "m_cNPCCharaBase", CreateCharacterBase(cPrefabs.transform, "NPCCharaBase", true));
	}

	/// <summary>キャラクターのひな形 1 つ(先に付けた方の Character が GetComponent で見つかる)</summary>
	static GameObject CreateCharacterBase(Transform cParent, string strName, bool bNpc)
	{
		GameObject cChara = new GameObject(strName);
		cChara.transform.SetParent(cParent, false);
		// アイテムはレイヤーでキャラクターかキューブかを見分ける
		cChara.layer = (int)ELAYER.eCHARA;
		// The enabled role component is added first: PlayerCharacter for the player template,
		// NPC_Character for the NPC one.
		Character cFirst = bNpc ? (Character)cChara.AddComponent<NPC_Character>() : cChara.AddComponent<PlayerCharacter>();
		Character cSecond = bNpc ? (Character)cChara.AddComponent<PlayerCharacter>() : cChara.AddComponent<NPC_Character>();
		// The second Character stays on the object but is disabled.
		cSecond.enabled = false;
		NPC_BT cBT = cChara.AddComponent<NPC_BT>();
		// The behaviour tree runs only on the NPC template; on the player template it is present
		// but disabled.
		cBT.enabled = bNpc;
		// Either template has exactly one NPC_Character, and it and the tree are linked to each
		// other in both directions.
		SetSerialized(cBT, "m_cNPC_Character", cChara.GetComponent<NPC_Character>());
		cChara.GetComponent<NPC_Character>().m_cBT = cBT;
		// Both Character components are passed, so both get the same body wiring.
		SetupCharacterBody(cChara, cFirst, cSecond);
		return cChara;
	}

	/// <summary>
	/// キャラクターと敵のひな形に共通の体: タイムラインイベントで動かすアクター(再生中はモーションを上書きするコントローラーに差し替える)、
	/// 足元から高さ 1 の当たり(床のタイルとは接するだけ)と、ガラクタを吸い寄せる範囲(トリガー)
	/// </summary>
	static void SetupCharacterBody(GameObject cChara, params Character[] aCharacters)
	{
		// The timeline actor is added here, and its override controller field is set on the
		// component that AddComponent returns.
		SetSerialized(cChara.AddComponent<TimelineEventCharaActor>(), "m_cOverrideController", Resources.Load<AnimatorOverrideController>("Battle/Animator/chrmt_doll_timeline"));
		CapsuleCollider cCapsule = cChara.GetComponent<CapsuleCollider>();
		// A center y of 0.5 with height 1 spans y = 0 to 1 from the object's origin, and a radius
		// of 0.4 gives a body 0.8 wide.
		cCapsule.center = new Vector3(0.0f, 0.5f, 0.0f);
		cCapsule.height = 1.0f;
		cCapsule.radius = 0.4f;
		// JunkAround is a child object with a trigger sphere; its radius is left at the
		// component's default.
		GameObject cJunkAround = new GameObject("JunkAround");
		cJunkAround.transform.SetParent(cChara.transform, false);
		SphereCollider cJunkAroundCollider = cJunkAround.AddComponent<SphereCollider>();
		cJunkAroundCollider.isTrigger = true;
		// Every Character passed in, enabled or not, gets the same rigidbody, move action and junk
		// trigger, so switching which one is active keeps them wired.
		foreach (Character cCharacter in aCharacters)
		{
			cCharacter.m_cRigidBody = cChara.GetComponent<Rigidbody>();
			cCharacter.m_cObjectMoveAction = cChara.GetComponent<Object_Move_Action>();
			SetSerialized(cCharacter, "m_cJunk_Around", cJunkAroundCollider);
			// Each Character gets its own new array, not a shared one.
			cCharacter.m_cChargeParam = CreateChargeParams();
		}
	}

	/// <summary>
	/// キャラクターのプレハブが持つチャージの段階(4 つ。アルティメットディスクの効果中に退避する数と同じ)
	/// </summary>
	static Character.ChargePushParam[] CreateChargeParams()
	{
		// Every slot holds a new instance, so no stage is ever null.
		Character.ChargePushParam[] aParams = new Character.ChargePushParam[4];
		for (int i = 0; i < aParams.Length; ++i)
		{
			aParams[i] = new Character.ChargePushParam();
		}
		return aParams;
	}

	/// <summary>
	/// EnemyManager が複製する敵のひな形(敵の Character と NPC_BT。体はプレイヤーのひな形と同じ。ボス戦の登場演出ではタイムラインイベントで動かす)
	/// </summary>
	static GameObject CreateEnemyBase<T>(Transform cParent, string strName) where T : EnemyCharacter
	{
		GameObject cChara = new GameObject(strName);
		cChara.transform.SetParent(cParent, false);
		cChara.layer = (int)ELAYER.eCHARA;
		// T is the concrete enemy type. The tree stays enabled and is linked to that enemy in both
		// directions, and only one Character is passed to SetupCharacterBody.
		T cEnemy = cChara.AddComponent<T>();
		NPC_BT cBT = cChara.AddComponent<NPC_BT>();
		SetSerialized(cBT, "m_cNPC_Character", cEnemy);
		cEnemy.m_cBT = cBT;
		SetupCharacterBody(cChara, cEnemy);
		return cChara;
	}

	/// <summary>
	/// オブジェクトプール(MainScene の ObjectPoolManager が持つプレハブと予約数)
	/// プレハブはプールの下に置いた非アクティブのひな形
	/// </summary>
	static void SetupObjectPools(ObjectPoolManager cPoolManager)
	{
		// The pool templates are children of an inactive Prefabs object under the pool manager, so
		// in Unity they do not run while they are only templates.
		GameObject cPrefabs = new GameObject("Prefabs");
		cPrefabs.SetActive(false);
		cPrefabs.transform.SetParent(cPoolManager.transform, false);
		Transform p = cPrefabs.transform;
		// Pools are collected in this order and stored on the manager once at the end.
		List<ObjectPoolManager.Pool> lst = new List<ObjectPoolManager.Pool>();
		// 数は、ゲームのコードがそのプールから同時に取り出す数
		// 金属ブロック: TileManager が全部取り、フィールドデータの分(最大 4)とサドンデスの縮小
		// (BATTLE_STAGE_NARROW_COUNT 2 回 × 左右 1 列ずつ × 奥行き 11 マス = 44)に使う
		lst.Add(Pool<MetalObject>(p, EOBJECT_TYPE.eMETAL_CUBE, 48));
		// ノーマルキューブ: フィールドがステージの cube_max_num(40)を取り、キャラが作るキューブは残りの空きを探す
		lst.Add(Pool<NormalCube>(p, EOBJECT_TYPE.eNORMAL_CUBE, 64));
		// ガラクタ: JunkManager がプールの数を読んで全部取る
		foreach (EOBJECT_TYPE eJunk in new EOBJECT_TYPE[] {
			EOBJECT_TYPE.eJUNK_NUT, EOBJECT_TYPE.eJUNK_SCREW, EOBJECT_TYPE.eJUNK_TV, EOBJECT_TYPE.eJUNK_VACUUM_TUBE,
			EOBJECT_TYPE.eJUNK_MINI_GEAR, EOBJECT_TYPE.eJUNK_PULG, EOBJECT_TYPE.eJUNK_DRY_BATTERY, EOBJECT_TYPE.eJUNK_GEAR,
			EOBJECT_TYPE.eJUNK_ARM, EOBJECT_TYPE.eJUNK_DUCT, EOBJECT_TYPE.eJUNK_IC_CHIP })
		{
			// Eleven ordinary junk kinds with 30 each make 330 objects in all.
			lst.Add(Pool<JunkObject>(p, eJunk, 30));
		}
		lst.Add(Pool<JunkObject>(p, EOBJECT_TYPE.eJUNK_NUT_RARE, 4));
		lst.Add(Pool<JunkObject>(p, EOBJECT_TYPE.eJUNK_SCREW_RARE, 4));
		lst.Add(Pool<JunkObject>(p, EOBJECT_TYPE.eJUNK_TV_RARE, 4));
		// 倒されたキャラの頭: JunkManager.CreateCharacterHead がバトルの始めにレベルごとに取る(ミッションで 1 体 12 個 × 8 体 = 96)
		lst.Add(Pool<CharaHeadJunkObject>(p, EOBJECT_TYPE.eHEAD_PLAYER_LV_01, 96));
		lst.Add(Pool<CharaHeadJunkObject>(p, EOBJECT_TYPE.eHEAD_PLAYER_LV_03, 96));
		// キャラが作るブロック: 空きを探して使う。ジャンクメテオと必殺ブロックは 1 つを使い回す
		lst.Add(Pool<JunkBallObject>(p, EOBJECT_TYPE.eJUNK_BALL, 8));
		lst.Add(Pool<JunkMeteorObject>(p, EOBJECT_TYPE.eJUNK_METEOR, 1));
		lst.Add(Pool<BombBlock>(p, EOBJECT_TYPE.eSPECIAL_BOMB, 8));
		lst.Add(Pool<CountBlock>(p, EOBJECT_TYPE.eSPECIAL_COUNT, 8));
		lst.Add(Pool<DecelerationBlock>(p, EOBJECT_TYPE.eSPECIAL_DEC, 8));
		lst.Add(Pool<MyBlock>(p, EOBJECT_TYPE.eSPECIAL_ENDURANCE, 8));
		lst.Add(Pool<HissatsuBlock>(p, EOBJECT_TYPE.eRUSH_HISSATSU_BLOCK, 1));
		// パネルとショップ: フィールドデータの分(矢印 4、ボム・デク・忘却 4、テレポート A・B 2 つずつ、ショップ 3 まで)
		lst.Add(Pool<Item_Arrow>(p, EOBJECT_TYPE.eITEM_ARROW, 16));
		lst.Add(Pool<Item_Bomb>(p, EOBJECT_TYPE.eITEM_BOMB, 8));
		lst.Add(Pool<Item_Deceleration>(p, EOBJECT_TYPE.eITEM_DECELERATION, 8));
		lst.Add(Pool<Item_Lost>(p, EOBJECT_TYPE.eITEM_LOST, 8));
		lst.Add(Pool<Item_Teleport>(p, EOBJECT_TYPE.eITEM_TELEPORT_A, 2));
		lst.Add(Pool<Item_Teleport>(p, EOBJECT_TYPE.eITEM_TELEPORT_B, 2));
		lst.Add(Pool<ItemShop>(p, EOBJECT_TYPE.eITEM_SHOP, 4));
		// パワーアップとブロック変化のアイテムはプレハブがアイテム ID を持つ(下の並びは EITEM_ID と同じ)。
		// キューブから出るのはステージの item_max_num(4)まで
		Item.EITEM_ID eItemID = Item.EITEM_ID.eID_OIL_POWER_UP;
		foreach (EOBJECT_TYPE eItem in new EOBJECT_TYPE[] {
			EOBJECT_TYPE.eITEM_OIL, EOBJECT_TYPE.eITEM_HAND_CLEANER, EOBJECT_TYPE.eITEM_EVOLUTION, EOBJECT_TYPE.eITEM_MOVE_SPEED,
			EOBJECT_TYPE.eITEM_ULTIMATE, EOBJECT_TYPE.eITEM_LIFEUP })
		{
			lst.Add(Pool<Item_Powerup>(p, eItem, 4));
			// lst[lst.Count - 1] is the pool just added; its template's ItemObject gets the
			// current ID, and then eItemID moves on.
			SetSerialized(lst[lst.Count - 1].m_Self.GetComponent<ItemObject>(), "m_eItemID", eItemID++);
		}
		foreach (EOBJECT_TYPE eItem in new EOBJECT_TYPE[] {
			EOBJECT_TYPE.eITEM_CHANGEBLOCK_BOMB, EOBJECT_TYPE.eITEM_CHANGEBLOCK_SLOW, EOBJECT_TYPE.eITEM_CHANGEBLOCK_COUNT, EOBJECT_TYPE.eITEM_CHANGEBLOCK_MY })
		{
			lst.Add(Pool<Item_ChangeBlock>(p, eItem, 4));
			SetSerialized(lst[lst.Count - 1].m_Self.GetComponent<ItemObject>(), "m_eItemID", eItemID++);
		}
		// 陣地はフィールドに 1 つずつ。復活の箱と王冠はキャラ 1 体に 1 つ
		lst.Add(Pool<Territory>(p, EOBJECT_TYPE.eTERRITORY_GEAR, 1));
		lst.Add(Pool<Territory>(p, EOBJECT_TYPE.eTERRITORY_SPANNER, 1));
		// The enum range 001 to 004 is walked with ++, adding four pools of 4, and the next loop
		// does the same for 005 to 008; with 009 that makes nine player box pools.
		for (EOBJECT_TYPE eBox = EOBJECT_TYPE.eRESPAWN_BOX_001; eBox <= EOBJECT_TYPE.eRESPAWN_BOX_004; ++eBox)
		{
			lst.Add(Pool<ResponseBoxController>(p, eBox, 4));
		}
		for (EOBJECT_TYPE eBox = EOBJECT_TYPE.eRESPAWN_BOX_005; eBox <= EOBJECT_TYPE.eRESPAWN_BOX_008; ++eBox)
		{
			lst.Add(Pool<ResponseBoxController>(p, eBox, 4));
		}
		lst.Add(Pool<ResponseBoxController>(p, EOBJECT_TYPE.eRESPAWN_BOX_009, 4));
		// Enemy respawn boxes reserve 8, twice the player boxes.
		lst.Add(Pool<ResponseBoxController>(p, EOBJECT_TYPE.eENEMY_RESPAWN_BOX_001, 8));
		// 観客のボム。客席からの投擲曲線(放物線 4t(1 - t): 上がって的の高さに落ちる)
		lst.Add(Pool<BombObject>(p, EOBJECT_TYPE.eAUDIENCE_BOMB, 8));
		// The tangents 4, 0 and -4 at t = 0, 0.5 and 1 are the slopes of 4t(1 - t), whose
		// derivative is 4 - 8t, and its peak value at t = 0.5 is 1.
		SetSerialized(lst[lst.Count - 1].m_Self.GetComponent<BombObject>(), "m_cAudienceThrowCurve", new AnimationCurve(new Keyframe(0.0f, 0.0f, 4.0f, 4.0f), new Keyframe(0.5f, 1.0f, 0.0f, 0.0f), new Keyframe(1.0f, 0.0f, -4.0f, -4.0f)));
		// The crown pool's T is Transform, which Pool<T> treats as having no rigidbody or
		// collider.
		lst.Add(Pool<Transform>(p, EOBJECT_TYPE.eCROWN, 8));
		// The manager gets the whole list at once, after every template is complete.
		cPoolManager.m_aPools = lst.ToArray();
	}

	/// <summary>
	/// プール 1 つ分。プレハブは正体のコンポーネント T と、剛体、当たり、アニメーション、モデル(p_model)を持つ
	/// </summary>
	static ObjectPoolManager.Pool Pool<T>(Transform cParent, EOBJECT_TYPE eType, int nMax) where T : Component
	{
		// The template is named after the object type, for example eMETAL_CUBE.
		GameObject cPrefab = new GameObject(eType.ToString());
		cPrefab.transform.SetParent(cParent, false);
		// ガラクタは必要になったときに自分で剛体と当たりを付ける。王冠(Transform だけ)はキャラの頭に付く飾りで当たりを持たない
		Rigidbody cRigidbody = null;
		// JunkObject and its subclasses, as well as the Transform-only crown, skip this block, so
		// cRigidbody stays null for them.
		if (!typeof(JunkObject).IsAssignableFrom(typeof(T)) && typeof(T) != typeof(Transform))
		{
			cRigidbody = cPrefab.AddComponent<Rigidbody>();
			// Kinematic, so gravity and collisions do not move the object.
			cRigidbody.isKinematic = true;
			// アイテム(パネル・ショップ)は上を通れる。乗ったかどうかはアイテム自身がマスと距離で見る。
			// 観客のボムも誰も押さない(爆発は落ちたマスにいるキャラに当たる)
			cPrefab.AddComponent<BoxCollider>().isTrigger = typeof(ItemObject).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(BombObject);
		}
		cPrefab.AddComponent<Animation>();
		cPrefab.AddComponent<MeshRenderer>();
		GameObject cModel = new GameObject("p_model");
		cModel.transform.SetParent(cPrefab.transform, false);
		cModel.AddComponent<MeshRenderer>();
		// NormalCube and its subclasses get a move action and the normal-cube layer before T is
		// added, so the cube can be linked to the move action right after.
		if (typeof(NormalCube).IsAssignableFrom(typeof(T)))
		{
			cPrefab.AddComponent<Object_Move_Action>();
			cPrefab.layer = (int)ELAYER.eNORMALCUBE;
		}
		// T is added after the rigidbody, collider, Animation, MeshRenderer and, for cubes, the
		// move action.
		T cSelf = cPrefab.AddComponent<T>();
		BaseObject cObject = cSelf as BaseObject;
		if (cObject != null)
		{
			// Any BaseObject gets cRigidbody here, which is null for junk types.
			cObject.m_cRigidBody = cRigidbody;
		}
		NormalCube cCube = cSelf as NormalCube;
		if (cCube != null)
		{
			cCube.m_cMoveAction = cPrefab.GetComponent<Object_Move_Action>();
			SetSerialized(cCube, "m_cAnimation", cPrefab.GetComponent<Animation>());
			SetSerialized(cCube, "m_cModelTransform", cModel.transform);
		}
		JunkObject cJunk = cSelf as JunkObject;
		if (cJunk != null)
		{
			// ガラクタは 3D の見た目と、散らばっている間の 2D の板(メッシュはランダムに選ぶ)
			GameObject cJunk2d = new GameObject("p_junk2d");
			cJunk2d.transform.SetParent(cPrefab.transform, false);
			// The 3D renderer is the p_model renderer; the 2D plate is a separate child with its
			// own renderer and mesh filter.
			SetSerialized(cJunk, "m_aJunk3dRenderers", new MeshRenderer[] { cModel.GetComponent<MeshRenderer>() });
			SetSerialized(cJunk, "m_cJunk2dMeshRenderer", cJunk2d.AddComponent<MeshRenderer>());
			SetSerialized(cJunk, "m_cJunk2dMeshFilter", cJunk2d.AddComponent<MeshFilter>());
			// The 2D mesh path uses the type name: eJUNK_NUT loads Battle/Mesh/eJUNK_NUT_2d, and
			// the array holds just that one mesh.
			SetSerialized(cJunk, "m_aJunk2dMeshs", new Mesh[] { Resources.Load<Mesh>("Battle/Mesh/" + eType + "_2d") });
			// リザルトで落とすときに使う剛体と当たり(バトル中は使わない)
			cJunk.m_cRigidBody = cPrefab.AddComponent<Rigidbody>();
			cJunk.m_cRigidBody.isKinematic = true;
			SphereCollider cJunkCollider = cPrefab.AddComponent<SphereCollider>();
			// The sphere collider starts disabled.
			cJunkCollider.enabled = false;
			cJunk.m_cCollider = cJunkCollider;
			// Five curve fields all get the same straight 0-to-1 line.
			foreach (string strCurve in new string[] { "m_cSpeedCurve", "m_cAcquireRareJunkAnimationCurve", "m_cAppearRareJunkAnimationCurve", "m_cAudienceThrowCurve", "m_cDestroyFlashAnimationCurve" })
			{
				SetSerialized(cJunk, strCurve, AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f));
			}
		}
		// 倒されたキャラの頭(スイーププロトの頭は本体と目の 2 マテリアル)
		CharaHeadJunkObject cHead = cSelf as CharaHeadJunkObject;
		if (cHead != null)
		{
			MeshRenderer cSweepproto = Create<MeshRenderer>(cModel, "p_sweepproto");
			// Two empty material slots are made and left null here.
			cSweepproto.sharedMaterials = new Material[2];
			SetSerialized(cHead, "m_cSweetprot", cSweepproto);
		}
		// m_Max is the reserve count passed in by SetupObjectPools.
		return new ObjectPoolManager.Pool { m_eType = eType, m_Self = cPrefab, m_Max = nMax };
	}

	/// <summary>
	/// TimelineEditorScene: タイムラインエディター(開発用。起動中のゲームに加算読み込みして使う)
	/// </summary>
	static void BuildTimelineEditorScene()
	{
		GameObject cCanvas = CreateCanvas(null, "TimelineEditorCanvas");
		// The editor parts are plain RectTransform objects with the component added, not copies of
		// loaded objects.
		LANROLIA.TimelineTrackAxis cTrackAxis = CreateRect<LANROLIA.TimelineTrackAxis>(cCanvas, "TimelineTrackAxis");
		LANROLIA.TimelineTimeAxis cTimeAxis = CreateRect<LANROLIA.TimelineTimeAxis>(cCanvas, "TimelineTimeAxis");
		LANROLIA.TimelinePlayableMenu cPlayableMenu = CreateRect<LANROLIA.TimelinePlayableMenu>(cCanvas, "TimelinePlayableMenu");
		// The playable menu and the editor manager both reference the same track and time axes.
		SetSerialized(cPlayableMenu, "m_cTraceAxis", cTrackAxis);
		SetSerialized(cPlayableMenu, "m_cTimeAxis", cTimeAxis);
		LANROLIA.TimelineEditorManager cEditor = CreateRect<LANROLIA.TimelineEditorManager>(cCanvas, "TimelineEditorManager");
		SetSerialized(cEditor, "m_cPlayableMenu", cPlayableMenu);
		SetSerialized(cEditor, "m_cTrackAxis", cTrackAxis);
		SetSerialized(cEditor, "m_cTimeAxis", cTimeAxis);
		CreateRect<LANROLIA.TimelineSubMenu>(cCanvas, "TimelineSubMenu");
		CreateRect<LANROLIA.TimelineCommonListView>(cCanvas, "TimelineCommonListView");

		// トラックのアクターを動かす制御(カメラ・BGM・SE は自前の Camera と AudioSource を使う)
		GameObject cControl = new GameObject("TimelineControl");
		Create<LANROLIA.TimelineControlChara>(cControl, "Chara");
		Create<LANROLIA.TimelineControlEffect>(cControl, "Effect");
		Create<LANROLIA.TimelineControlTime>(cControl, "Time");
		Create<LANROLIA.TimelineControlEvent>(cControl, "Event");
		// The object control takes the pool manager instance reached through
		// ManagerBase<ObjectPoolManager>.Instance at the moment this scene is built.
		SetSerialized(Create<LANROLIA.TimelineControlObject>(cControl, "Object"), "m_cObjectPoolManager", ManagerBase<ObjectPoolManager>.Instance);
		GameObject cCamera = Create<Camera>(cControl, "Camera").gameObject;
		cCamera.AddComponent<Animation>();
		cCamera.AddComponent<LANROLIA.TimelineControlCamera>();
		Create<AudioSource>(cControl, "BGM").gameObject.AddComponent<LANROLIA.TimelineControlBGM>();
		GameObject cSE = new GameObject("SE");
		cSE.transform.SetParent(cControl.transform, false);
		// Four AudioSources are added to the SE object before its control, so they all exist when
		// the control is attached.
		for (int i = 0; i < 4; ++i)
		{
			cSE.AddComponent<AudioSource>();
		}
		cSE.AddComponent<LANROLIA.TimelineControlSE>();

		// UI トラックで開く UI は共通 UI のものを使う
		List<LANROLIA.TimelineUIPartsData> lstParts = new List<LANROLIA.TimelineUIPartsData>();
		// The filter and the picture-story UI are looked up among objects already loaded, such as
		// the common UI built by BuildMainScene; if none is found, the entry holds null.
		UIScreenFilter cFilter = UnityEngine.Object.FindObjectOfType<UIScreenFilter>();
		// All four fade commands map to the same screen filter.
		foreach (LANROLIA.ECOMMAND_UIBEHAVIOUR eFade in new[] { LANROLIA.ECOMMAND_UIBEHAVIOUR.eFADE_IN_BLACK, LANROLIA.ECOMMAND_UIBEHAVIOUR.eFADE_OUT_BLACK, LANROLIA.ECOMMAND_UIBEHAVIOUR.eFADE_IN_WHITE, LANROLIA.ECOMMAND_UIBEHAVIOUR.eFADE_OUT_WHITE })
		{
			lstParts.Add(new LANROLIA.TimelineUIPartsData { m_eCommandParts = eFade, m_cParts = cFilter });
		}
		lstParts.Add(new LANROLIA.TimelineUIPartsData { m_eCommandParts = LANROLIA.ECOMMAND_UIBEHAVIOUR.ePICTURE_STORY_CLEAR, m_cParts = UnityEngine.Object.FindObjectOfType<UIPictureStoryShow>() });
		// The list ends up with five entries: four fades and the picture-story clear.
		SetSerialized(Create<LANROLIA.TimelineControlUI>(cControl, "UI"), "m_lstPartsList", lstParts);
	}

	/// <summary>
	/// シーンファイルが持つはずのシリアライズ値を設定する
	/// </summary>
	static void SetSerialized(object cTarget, string strField, object cValue)
	{
		// 基底クラスの private フィールドも探す
		System.Reflection.FieldInfo cField = null;
		// The loop walks from the runtime type up through its base types, because GetField with
		// NonPublic does not return private fields declared on a base class; a field private to
		// Character is found once the walk reaches Character. If no type declares the field, cType
		// becomes null and the call throws.
		for (Type cType = cTarget.GetType(); cField == null; cType = cType.BaseType)
		{
			cField = cType.GetField(strField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
		}
		// SetValue throws when the value's type does not fit the field.
		cField.SetValue(cTarget, cValue);
	}

	/// <summary>
	/// UI 用のキャンバス
	/// </summary>
	static GameObject CreateCanvas(GameObject cParent, string strName)
	{
		// The GraphicRaycaster lets UI on this canvas receive pointer events.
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
		// The part is loaded from UI/ plus its name, for example UI/UIDialog, and instantiated
		// under the parent with local values kept, since worldPositionStays is false.
		T cUI = UnityEngine.Object.Instantiate(Resources.Load<T>("UI/" + strName), cParent.transform, false);
		// Unity names copies with a (Clone) suffix; resetting the name lets the object be found by
		// its plain name.
		cUI.name = strName;
		// The RectTransform lookup's result is not kept.
		cUI.GetComponent<RectTransform>();
		return cUI;
	}

	/// <summary>
	/// UI のコンポーネントを持つ GameObject を作る(プレハブの中身の代わりも UI になる)
	/// </summary>
	static T CreateRect<T>(GameObject cParent, string strName) where T : Component
	{
		// The RectTransform is given at construction, so the object has one from the start.
		GameObject cObj = new GameObject(strName, typeof(RectTransform));
		cObj.transform.SetParent(cParent.transform, false);
		return cObj.AddComponent<T>();
	}

	/// <summary>
	/// コンポーネントを持つ GameObject を作る
	/// </summary>
	static T Create<T>(GameObject cParent, string strName) where T : Component
	{
		GameObject cObj = new GameObject(strName);
		// A null parent leaves the object at the scene root, as for the scene controllers.
		if (cParent != null)
		{
			cObj.transform.SetParent(cParent.transform, false);
		}
		// The added component is returned, and callers reach the object through its gameObject.
		return cObj.AddComponent<T>();
	}
}
