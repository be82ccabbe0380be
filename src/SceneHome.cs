/*
 * Runs the home menu as a per-frame state machine, where each menu screen is a sequence state.
 * ChangeScene and BackScene move between screens through eCHANGE_SCREEN. That state fades out,
 * closes the UI of the screen being left, opens the UI of the target screen, fades back in and
 * then enters the target state. A list of earlier screens serves as the back stack. The static
 * m_eNextState holds the pending target, and it lasts across scene reloads. The Transition methods
 * set it before the home scene loads, and eINIT reads it to open directly on that screen.
 * ChangeBattleScene and ChangeTutorialScene leave the home scene by fading out and loading the
 * battle scene.
 */
using System.Collections.Generic;

public class SceneHome : SceneObject
{
	/// <summary>
	/// Values serve both as sequence states and as screen identifiers stored in m_eNextState,
	/// m_ePrevState and the back list.
	/// </summary>
	public enum ESEQ_STATE
	{
		eNONE,
		eINIT,
		eFADE_IN,
		eHOME_TOP,
		eBATTLE_MODE,
		eBATTLE_PREPARE,
		eMISSION,
		eSHOP,
		eSTAGE_SELECT,
		eTUTORIAL_MENU,
		eLANGAUGE_MENU,
		eHELP_MENU,
		eCHANGE_SCREEN,
		eCHANGE_BATTLE_SCENE,
		eCHANGE_TUTORIAL_SCENE,
		eSTART_MISSION_STORY,
		eFINISH,
	}

	private UtilSequence<SceneHome.ESEQ_STATE> m_eSeqState = new UtilSequence<SceneHome.ESEQ_STATE>();
	/// <summary>
	/// eNONE means no screen change is pending. The value is static, so it outlives the scene
	/// object.
	/// </summary>
	private static SceneHome.ESEQ_STATE m_eNextState = SceneHome.ESEQ_STATE.eNONE;
	/// <summary>
	/// The screen whose UI eCHANGE_SCREEN closes. It is reset to eNONE when the change completes.
	/// </summary>
	private SceneHome.ESEQ_STATE m_ePrevState;
	/// <summary>
	/// Back stack: ChangeScene pushes the screen being left, and BackScene pops the last entry as
	/// its target.
	/// </summary>
	private List<SceneHome.ESEQ_STATE> m_lstBackSceneStateList = new List<SceneHome.ESEQ_STATE>();
	/// <summary>
	/// When false, eCHANGE_SCREEN switches UI without fading out or in.
	/// </summary>
	private bool m_bScreenFade;
	/// <summary>
	/// Stored by ChangeTutorialScene and passed to TutorialManager once the loading icon is open.
	/// </summary>
	private TutorialManager.ESEQ_STATE m_eTutorialSequence;
	private bool m_bTutorialStartToLast;

	/// <summary>
	/// Stays true for the whole eCHANGE_SCREEN transition, because m_eNextState is cleared only in
	/// its last step. It is also true while a Transition call is waiting for the next eINIT.
	/// </summary>
	public static bool IsChengeState()
	{
		return SceneHome.m_eNextState != SceneHome.ESEQ_STATE.eNONE;
	}

	/// <summary>
	/// Starts the loads that eINIT waits on: the battle-prepare scene is loaded additively and the
	/// home icon category is requested. Input stays off until a screen becomes active.
	/// </summary>
	public override void OnLoadedScene()
	{
		this.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eINIT);
		ScrapDollSceneManager.AdditiveLoad(SceneDefine.ESCENE.eBATTLE_PREPARE, false);
		UIManager.RequestLoadCategory(EICON_CATEGORY.eHOME);
		ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eNONE);
		ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
		SoundManager.PlayBGM(SoundLabel.EBGMID.eID_SND_BGM_HOME, 0f, 0f, true, false);
		RuntimeMisc.GcCollect();
		// Boss mode is not kept on the home screen and falls back to survival.
		if (GameParam.GetBattleMode() == EBATTLE_MODE.eBOSS)
		{
			GameParam.SetBattleMode(EBATTLE_MODE.eSURVIVAL);
		}
		// A saved option volume at or below 0 is replaced with its defined initial value. For
		// example, an SE option of 0 becomes the VOLUME_SE initial value.
		if (SoundManager.GetOptionVolumeSE() <= 0f)
		{
			SoundManager.SetVolumeSE(ValueDefineManager.GetInitValue_Int(ValueDefine.EVALUE_DEFINE_ID.VOLUME_SE));
		}
		if (SoundManager.GetOptionVolumeBGM() <= 0f)
		{
			SoundManager.SetVolumeBGM(ValueDefineManager.GetInitValue_Int(ValueDefine.EVALUE_DEFINE_ID.VOLUME_BGM));
		}
	}

	public override void OnReleaseScene()
	{
		SoundManager.StopCurrentBGM(0.5f);
	}

	private void Update()
	{
		switch (this.m_eSeqState.GetSequence())
		{
			case SceneHome.ESEQ_STATE.eINIT:
				// Waits until the icons are loaded and no scene is still loading. Only then does
				// it set up the camera and pick the first screen.
				if (UIManager.IsIconLoaded() && !ScrapDollSceneManager.IsLoading())
				{
					CameraManager.StartHomeCamera();
					GameSystemManager.OnHomeSceneLoadedNotify();
					// The back stack is rebuilt from nothing here, so any back path comes only
					// from the case below.
					this.m_lstBackSceneStateList.Clear();
					UIUtility.UILoadingIconFinish();
					switch (SceneHome.m_eNextState)
					{
						// In mission mode the sequence is set to eHOME_TOP and ChangeScene pushes
						// it, leaving the stack as [eHOME_TOP]. The second ChangeScene call then
						// returns at once because the state is already eCHANGE_SCREEN. In other
						// modes the stack ends as [eHOME_TOP, eBATTLE_MODE], so backing out passes
						// through the battle mode menu.
						case SceneHome.ESEQ_STATE.eBATTLE_PREPARE:
							SceneHome.m_eNextState = SceneHome.ESEQ_STATE.eNONE;
							if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
							{
								this.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eHOME_TOP);
								SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eBATTLE_PREPARE, true);
							}
							else
							{
								this.m_lstBackSceneStateList.Add(SceneHome.ESEQ_STATE.eHOME_TOP);
								this.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eBATTLE_MODE);
							}
							SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eBATTLE_PREPARE, true);
							break;
						// The stack ends as [eHOME_TOP, eBATTLE_MODE, eBATTLE_PREPARE] once
						// ChangeScene pushes the current state. Each stored character is re-joined
						// with its player number, gamepad and character before stage select opens.
						case SceneHome.ESEQ_STATE.eSTAGE_SELECT:
							SceneHome.m_eNextState = SceneHome.ESEQ_STATE.eNONE;
							this.m_lstBackSceneStateList.Add(SceneHome.ESEQ_STATE.eHOME_TOP);
							this.m_lstBackSceneStateList.Add(SceneHome.ESEQ_STATE.eBATTLE_MODE);
							this.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eBATTLE_PREPARE);
							// The stored character data is applied again here.
							PlayerManager.PlayerCharacterData[] characters = PlayerManager.GetCharacters();
							for (int i = 0; i < characters.Length; i++)
							{
								PlayerManager.JoinPlayer(characters[i].m_ePlayerNo, characters[i].m_eGamePadIndex);
								PlayerManager.SetPlayerCharacter(characters[i].m_ePlayerNo, characters[i].m_ePlayerID);
							}
							SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eSTAGE_SELECT, true);
							break;
						// After ChangeScene pushes eHOME_TOP, backing out of the tutorial menu
						// returns to the home top.
						case SceneHome.ESEQ_STATE.eTUTORIAL_MENU:
							SceneHome.m_eNextState = SceneHome.ESEQ_STATE.eNONE;
							this.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eHOME_TOP);
							SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eTUTORIAL_MENU, true);
							break;
						// With no pending target, the home top UI opens behind a fade-in. The back
						// stack stays empty.
						default:
							UIUtility.Open(UI.EUI_PARTS_ID.eHOME_TOP);
							this.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eFADE_IN);
							GameParam.SetGameMode(GameDefine.EGAME_MODE.eHOME);
							break;
					}
				}
				break;
			case SceneHome.ESEQ_STATE.eFADE_IN:
				// The fade-in starts on the first frame, and later frames poll until it finishes.
				if (!this.m_eSeqState.GetSequenceInit())
				{
					UtilFade.FadeIn(ref GlobalParam.cColorBlack, false);
					this.m_eSeqState.SetSequenceInit(true);
					return;
				}
				if (UtilFade.GetFinish())
				{
					this.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eHOME_TOP);
				}
				break;
			// Idle. Leaving this state happens only through the static change methods.
			case SceneHome.ESEQ_STATE.eHOME_TOP:
				break;
			case SceneHome.ESEQ_STATE.eBATTLE_PREPARE:
				if (!this.m_eSeqState.GetSequenceInit())
				{
					this.m_eSeqState.SetSequenceInit(true);
					return;
				}
				break;
			// A transition in four steps. The first frame fades to black only when a fade was
			// requested and the fade status is eLOST. Step 0 waits for the fade and closes the
			// previous screen's UI. Step 1 waits for that UI to close and opens the target's UI.
			// Step 2 waits for it to open and starts the fade-in. Step 3 enters the target state.
			case SceneHome.ESEQ_STATE.eCHANGE_SCREEN:
				if (!this.m_eSeqState.GetSequenceInit())
				{
					if (this.m_bScreenFade && UtilFade.GetStatus() == UtilFade.ESTATUS.eLOST)
					{
						UtilFade.FadeOut(ref GlobalParam.cColorBlack, false);
					}
					this.m_eSeqState.SetSequenceInit(true);
					return;
				}
				if (this.m_eSeqState.GetStep() == 0)
				{
					if (UtilFade.GetFinish())
					{
						switch (this.m_ePrevState)
						{
							case SceneHome.ESEQ_STATE.eHOME_TOP:
								UIUtility.Close(UI.EUI_PARTS_ID.eHOME_TOP);
								break;
							case SceneHome.ESEQ_STATE.eBATTLE_PREPARE:
								UIUtility.Close(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE);
								// The team sub-panel is closed only when it is open, but step 1
								// still requires it to report closed before going on.
								if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE_TEAM))
								{
									UIUtility.Close(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE_TEAM);
								}
								break;
							case SceneHome.ESEQ_STATE.eMISSION:
								UIUtility.Close(UI.EUI_PARTS_ID.eHOME_MISSION_TOP);
								break;
							case SceneHome.ESEQ_STATE.eSHOP:
								UIUtility.Close(UI.EUI_PARTS_ID.eHOME_SHOP);
								break;
							case SceneHome.ESEQ_STATE.eSTAGE_SELECT:
								UIUtility.Close(UI.EUI_PARTS_ID.eHOME_STAGE_SELECT);
								break;
							case SceneHome.ESEQ_STATE.eBATTLE_MODE:
								UIUtility.Close(UI.EUI_PARTS_ID.eHOME_BATTLE_MODE_MENU);
								break;
							case SceneHome.ESEQ_STATE.eTUTORIAL_MENU:
								UIUtility.Close(UI.EUI_PARTS_ID.eHOME_TUTORIAL_MENU);
								break;
							case SceneHome.ESEQ_STATE.eLANGAUGE_MENU:
								UIUtility.Close(UI.EUI_PARTS_ID.eHOME_LANGAUGE_MENU);
								break;
							case SceneHome.ESEQ_STATE.eHELP_MENU:
								UIUtility.Close(UI.EUI_PARTS_ID.eHOME_HELP_MENU);
								break;
						}
						this.m_eSeqState.NextStep();
					}
				}
				else if (this.m_eSeqState.GetStep() == 1)
				{
					switch (this.m_ePrevState)
					{
						case SceneHome.ESEQ_STATE.eHOME_TOP:
							if (!UIUtility.IsClosed(UI.EUI_PARTS_ID.eHOME_TOP))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eBATTLE_PREPARE:
							if (!UIUtility.IsClosed(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE))
							{
								return;
							}
							if (!UIUtility.IsClosed(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE_TEAM))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eMISSION:
							if (!UIUtility.IsClosed(UI.EUI_PARTS_ID.eHOME_MISSION_TOP))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eSHOP:
							if (!UIUtility.IsClosed(UI.EUI_PARTS_ID.eHOME_SHOP))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eSTAGE_SELECT:
							if (!UIUtility.IsClosed(UI.EUI_PARTS_ID.eHOME_STAGE_SELECT))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eBATTLE_MODE:
							if (!UIUtility.IsClosed(UI.EUI_PARTS_ID.eHOME_BATTLE_MODE_MENU))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eTUTORIAL_MENU:
							if (!UIUtility.IsClosed(UI.EUI_PARTS_ID.eHOME_TUTORIAL_MENU))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eLANGAUGE_MENU:
							if (!UIUtility.IsClosed(UI.EUI_PARTS_ID.eHOME_LANGAUGE_MENU))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eHELP_MENU:
							if (!UIUtility.IsClosed(UI.EUI_PARTS_ID.eHOME_HELP_MENU))
							{
								return;
							}
							break;
					}
					// Only some targets change the active scene. Shop, tutorial, language and help
					// menus keep whichever scene was active.
					switch (SceneHome.m_eNextState)
					{
						case SceneHome.ESEQ_STATE.eHOME_TOP:
							UIUtility.Open(UI.EUI_PARTS_ID.eHOME_TOP);
							ScrapDollSceneManager.SetActiveScene(SceneDefine.ESCENE.eHOME);
							GameParam.SetGameMode(GameDefine.EGAME_MODE.eHOME);
							break;
						case SceneHome.ESEQ_STATE.eBATTLE_PREPARE:
							UIUtility.Open(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE);
							ScrapDollSceneManager.SetActiveScene(SceneDefine.ESCENE.eBATTLE_PREPARE);
							break;
						case SceneHome.ESEQ_STATE.eMISSION:
							UIUtility.Open(UI.EUI_PARTS_ID.eHOME_MISSION_TOP);
							ScrapDollSceneManager.SetActiveScene(SceneDefine.ESCENE.eHOME);
							break;
						case SceneHome.ESEQ_STATE.eSHOP:
							UIUtility.Open(UI.EUI_PARTS_ID.eHOME_SHOP);
							break;
						case SceneHome.ESEQ_STATE.eSTAGE_SELECT:
							UIUtility.Open(UI.EUI_PARTS_ID.eHOME_STAGE_SELECT);
							ScrapDollSceneManager.SetActiveScene(SceneDefine.ESCENE.eHOME);
							break;
						case SceneHome.ESEQ_STATE.eBATTLE_MODE:
							UIUtility.Open(UI.EUI_PARTS_ID.eHOME_BATTLE_MODE_MENU);
							ScrapDollSceneManager.SetActiveScene(SceneDefine.ESCENE.eBATTLE_PREPARE);
							break;
						case SceneHome.ESEQ_STATE.eTUTORIAL_MENU:
							UIUtility.Open(UI.EUI_PARTS_ID.eHOME_TUTORIAL_MENU);
							break;
						case SceneHome.ESEQ_STATE.eLANGAUGE_MENU:
							UIUtility.Open(UI.EUI_PARTS_ID.eHOME_LANGAUGE_MENU);
							break;
						case SceneHome.ESEQ_STATE.eHELP_MENU:
							UIUtility.Open(UI.EUI_PARTS_ID.eHOME_HELP_MENU);
							break;
					}
					this.m_eSeqState.NextStep();
				}
				else if (this.m_eSeqState.GetStep() == 2)
				{
					switch (SceneHome.m_eNextState)
					{
						case SceneHome.ESEQ_STATE.eHOME_TOP:
							if (!UIUtility.IsOpend(UI.EUI_PARTS_ID.eHOME_TOP))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eBATTLE_PREPARE:
							if (!UIUtility.IsOpend(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eMISSION:
							if (!UIUtility.IsOpend(UI.EUI_PARTS_ID.eHOME_MISSION_TOP))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eSHOP:
							if (!UIUtility.IsOpend(UI.EUI_PARTS_ID.eHOME_SHOP))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eSTAGE_SELECT:
							if (!UIUtility.IsOpend(UI.EUI_PARTS_ID.eHOME_STAGE_SELECT))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eBATTLE_MODE:
							if (!UIUtility.IsOpend(UI.EUI_PARTS_ID.eHOME_BATTLE_MODE_MENU))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eTUTORIAL_MENU:
							if (!UIUtility.IsOpend(UI.EUI_PARTS_ID.eHOME_TUTORIAL_MENU))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eLANGAUGE_MENU:
							if (!UIUtility.IsOpend(UI.EUI_PARTS_ID.eHOME_LANGAUGE_MENU))
							{
								return;
							}
							break;
						case SceneHome.ESEQ_STATE.eHELP_MENU:
							if (!UIUtility.IsOpend(UI.EUI_PARTS_ID.eHOME_HELP_MENU))
							{
								return;
							}
							break;
					}
					this.m_eSeqState.NextStep();
					if (this.m_bScreenFade)
					{
						UtilFade.FadeIn(ref GlobalParam.cColorBlack, false);
					}
				}
				else if (this.m_eSeqState.GetStep() == 3 && UtilFade.GetFinish())
				{
					this.m_eSeqState.ChangeSequence(SceneHome.m_eNextState);
					SceneHome.m_eNextState = SceneHome.ESEQ_STATE.eNONE;
					this.m_ePrevState = SceneHome.ESEQ_STATE.eNONE;
					ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
				}
				break;
			// The BGM and screen fade out first. After the fade, step 0 closes the story and
			// prepare UIs and starts the loading icon, with its flag true only in local battle
			// mode. The scene switch waits until the loading icon UI is open.
			case SceneHome.ESEQ_STATE.eCHANGE_BATTLE_SCENE:
				if (!this.m_eSeqState.GetSequenceInit())
				{
					SoundManager.StopCurrentBGM(0.5f);
					UtilFade.FadeOut(ref GlobalParam.cColorBlack, false);
					this.m_eSeqState.SetSequenceInit(true);
					return;
				}
				if (this.m_eSeqState.GetStep() == 0)
				{
					if (UtilFade.GetFinish())
					{
						UIUtility.Close(UI.EUI_PARTS_ID.ePICTURE_STORY_SHOW);
						UIUtility.Close(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE);
						UIUtility.UILoadingIconStart((GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE) ? true : false);
						ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eACTION);
						this.m_eSeqState.NextStep();
					}
				}
				else if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eID_LOADING_ICON))
				{
					// Sets the join count to 4 before the battle scene loads.
					GameParam.SetPlayerJoinCount(4);
					ScrapDollSceneManager.ChangeScene(SceneDefine.ESCENE.eBATTLE, true);
					UIManager.ReleaseCategory(EICON_CATEGORY.eHOME);
					// eFINISH has no case in this switch, so Update does nothing more in this
					// scene object.
					this.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eFINISH);
				}
				break;
			// Same fade-out and loading-icon sequence as the battle change. Before the battle
			// scene loads, it starts the tutorial with the values stored by ChangeTutorialScene.
			case SceneHome.ESEQ_STATE.eCHANGE_TUTORIAL_SCENE:
				if (!this.m_eSeqState.GetSequenceInit())
				{
					SoundManager.StopCurrentBGM(0.5f);
					UtilFade.FadeOut(ref GlobalParam.cColorBlack, false);
					this.m_eSeqState.SetSequenceInit(true);
					return;
				}
				if (this.m_eSeqState.GetStep() == 0)
				{
					if (UtilFade.GetFinish())
					{
						UIUtility.UILoadingIconStart(false);
						ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eACTION);
						this.m_eSeqState.NextStep();
					}
				}
				else if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eID_LOADING_ICON))
				{
					TutorialManager.StartTutorial(this.m_eTutorialSequence, this.m_bTutorialStartToLast, true);
					ScrapDollSceneManager.ChangeScene(SceneDefine.ESCENE.eBATTLE, true);
					UIManager.ReleaseCategory(EICON_CATEGORY.eHOME);
					this.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eFINISH);
				}
				break;
			// The story BGM replaces the home BGM while the mission story plays. When the story
			// ends, the battle-scene change stops this BGM in turn.
			case SceneHome.ESEQ_STATE.eSTART_MISSION_STORY:
				if (!this.m_eSeqState.GetSequenceInit())
				{
					SoundManager.StopCurrentBGM(0.5f);
					SoundManager.PlayBGM(SoundLabel.EBGMID.eID_SND_BGM_KAMISHIBAI_001, 0f, 0f, true, false);
					UIUtility.PlayStartMissionStory();
					this.m_eSeqState.SetSequenceInit(true);
					return;
				}
				if (UIUtility.IsMissionStoryEnd())
				{
					this.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eCHANGE_BATTLE_SCENE);
				}
				break;
		}
	}

	/// <summary>
	/// Must be called only while the home scene is current. Otherwise the as cast yields null and
	/// the next access throws. Calls made during eCHANGE_SCREEN are ignored. The screen being left
	/// is pushed onto the back stack, and input is disabled until step 3 finishes.
	/// </summary>
	public static void ChangeScene(SceneHome.ESEQ_STATE eState, bool bFade = true)
	{
		SceneHome sceneHome = ScrapDollSceneManager.GetCurrentSceneObject() as SceneHome;
		if (sceneHome.m_eSeqState.GetSequence() == SceneHome.ESEQ_STATE.eCHANGE_SCREEN)
		{
			return;
		}
		SceneHome.m_eNextState = eState;
		sceneHome.m_ePrevState = sceneHome.m_eSeqState.GetSequence();
		sceneHome.m_lstBackSceneStateList.Add(sceneHome.m_ePrevState);
		sceneHome.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eCHANGE_SCREEN);
		sceneHome.m_bScreenFade = bFade;
		ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eNONE);
	}

	/// <summary>
	/// Pops the last back-stack entry as the target and does not push the current screen. For
	/// example, [eHOME_TOP, eBATTLE_MODE] targets eBATTLE_MODE and leaves [eHOME_TOP]. An empty
	/// stack or an active transition makes the call do nothing.
	/// </summary>
	public static void BackScene(bool bFade = true)
	{
		SceneHome sceneHome = ScrapDollSceneManager.GetCurrentSceneObject() as SceneHome;
		if (sceneHome.m_eSeqState.GetSequence() == SceneHome.ESEQ_STATE.eCHANGE_SCREEN)
		{
			return;
		}
		int num = sceneHome.m_lstBackSceneStateList.Count - 1;
		if (num >= 0)
		{
			SceneHome.m_eNextState = sceneHome.m_lstBackSceneStateList[num];
			sceneHome.m_ePrevState = sceneHome.m_eSeqState.GetSequence();
			sceneHome.m_lstBackSceneStateList.RemoveAt(num);
			sceneHome.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eCHANGE_SCREEN);
			ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eNONE);
			sceneHome.m_bScreenFade = bFade;
		}
	}

	/// <summary>
	/// A new mission game plays the mission story before the battle-scene change. Unlike
	/// ChangeScene, this does not check for an active eCHANGE_SCREEN.
	/// </summary>
	public static void ChangeBattleScene()
	{
		SceneHome sceneHome = ScrapDollSceneManager.GetCurrentSceneObject() as SceneHome;
		if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
		{
			if (GameParamUtil.IsNewMissionGame())
			{
				sceneHome.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eSTART_MISSION_STORY);
			}
			else
			{
				sceneHome.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eCHANGE_BATTLE_SCENE);
			}
		}
		else
		{
			sceneHome.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eCHANGE_BATTLE_SCENE);
		}
		ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eNONE);
	}

	/// <summary>
	/// Stores the tutorial start values that eCHANGE_TUTORIAL_SCENE reads once the loading icon is
	/// open.
	/// </summary>
	public static void ChangeTutorialScene(TutorialManager.ESEQ_STATE eState, bool bTutorialStartToLast)
	{
		SceneHome sceneHome = ScrapDollSceneManager.GetCurrentSceneObject() as SceneHome;
		sceneHome.m_eSeqState.ChangeSequence(SceneHome.ESEQ_STATE.eCHANGE_TUTORIAL_SCENE);
		sceneHome.m_eTutorialSequence = eState;
		sceneHome.m_bTutorialStartToLast = bTutorialStartToLast;
		ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eNONE);
	}

	/// <summary>
	/// Only sets the pending target without changing state. eINIT uses it on the next home load,
	/// and eCHANGE_SCREEN also reads it.
	/// </summary>
	public static void TransitionBattlePrepareScreen()
	{
		SceneHome.m_eNextState = SceneHome.ESEQ_STATE.eBATTLE_PREPARE;
	}

	public static void TransitionStageSelectScreen()
	{
		SceneHome.m_eNextState = SceneHome.ESEQ_STATE.eSTAGE_SELECT;
	}

	public static void TransitionTutorialScreen()
	{
		SceneHome.m_eNextState = SceneHome.ESEQ_STATE.eTUTORIAL_MENU;
	}
}
