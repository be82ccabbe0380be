/// <summary>
/// Runs the game's start-up loading as a per-frame state machine, then hands off to the first
/// playable scene. Update calls StateExec each frame, and StateExec dispatches on the current state
/// of m_cSeq. Each state starts its work once, behind the sequence's init flag, then polls a
/// manager until that manager reports it is ready, and only then calls ChangeSequence for the next
/// state. The fixed order is: loading icon, database, sound database, effects, game parameters,
/// sound, characters, other assets, then the choice of scene. The final branch reads the loaded
/// parameters to pick a battle scene with the tutorial or the home scene.
/// </summary>
public class SceneGameStart : SceneObject
{

	/// <summary>
	/// eMIN and eNONE both equal 0, so eLOADWINDOW_OPEN is 1. StateExec has no case for value 0 and
	/// does nothing until Start sets the first real state.
	/// </summary>
	private enum ESTATE
	{
		eMIN,
		eNONE = 0,
		eLOADWINDOW_OPEN,
		eLOAD_DB,
		eLOAD_SOUND_DB,
		eLOAD_EFFECT,
		eINIT_GAMEPARAM,
		eLOAD_SOUND,
		eLOAD_CHARA,
		eLOAD_OTHER,
		eEND_WAIT,
		eEND,
		eMAX
	}

	private class LoadingTextInfo
	{

		public LoadingTextInfo(int nID, float fRate, GameText.EGAMEID eGameTextID)
		{
			this.m_nID = nID;
			this.m_fRate = fRate;
			this.m_eGameTextID = eGameTextID;
		}

		public int m_nID;
		public float m_fRate;
		public GameText.EGAMEID m_eGameTextID;
	}

	private const int GET_DRESS_LIST_MEMBER_NUM = 10;
	private UtilSequence<SceneGameStart.ESTATE> m_cSeq = new UtilSequence<SceneGameStart.ESTATE>();
	private float END_WAIT_FRAME = 3f;


	/// <summary>
	/// Entering eLOADWINDOW_OPEN here is the only thing that starts the chain. Until then,
	/// StateExec falls through to its default case.
	/// </summary>
	private void Start()
	{
		this.m_cSeq.ChangeSequence(SceneGameStart.ESTATE.eLOADWINDOW_OPEN);
	}

	private void OnEnable()
	{ }

	public override void OnLoadedScene()
	{ }

	public override void OnReleaseScene()
	{ }

	private void Update()
	{
		this.StateExec();
	}

	private void StateExec()
	{
		switch (this.m_cSeq.GetSequence())
		{
			case SceneGameStart.ESTATE.eLOADWINDOW_OPEN:
				this.StateLoadWindowOpenExec();
				break;
			case SceneGameStart.ESTATE.eLOAD_DB:
				this.StateLoadDBExec();
				break;

			case SceneGameStart.ESTATE.eLOAD_SOUND_DB:
				this.StateLoadSoundDB();
				break;

			case SceneGameStart.ESTATE.eLOAD_EFFECT:
				this.StateLoadEffect();
				break;
			case SceneGameStart.ESTATE.eINIT_GAMEPARAM:
				this.StateGameParamExec();
				break;
			case SceneGameStart.ESTATE.eLOAD_SOUND:
				this.StateLoadSound();
				break;
			case SceneGameStart.ESTATE.eLOAD_CHARA:
				this.StateLoadCharaExec();
				break;
			case SceneGameStart.ESTATE.eLOAD_OTHER:
				this.StateLoadOtherExec();
				break;
			case SceneGameStart.ESTATE.eEND_WAIT:
				this.StateEndWait();
				break;
			case SceneGameStart.ESTATE.eEND:
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Step 0 shows the loading icon and step 1 moves on, so the icon call happens on a frame
	/// before database loading begins.
	/// </summary>
	private void StateLoadWindowOpenExec()
	{
		if (!this.m_cSeq.GetSequenceInit())
		{
			this.m_cSeq.SetSequenceInit(true);
		}
		switch (this.m_cSeq.GetStep())
		{
			case 0:
				UIUtility.UILoadingIconStart(false);
				this.m_cSeq.NextStep();
				break;
			case 1:
				this.m_cSeq.ChangeSequence(ESTATE.eLOAD_DB);
				break;
		}
	}

	/// <summary>
	/// The database load is started once and polled every frame. A garbage collection runs before
	/// the next state so load-time garbage is reclaimed between stages.
	/// </summary>
	private void StateLoadDBExec()
	{
		if (!this.m_cSeq.GetSequenceInit())
		{
			DatabaseManager.StartLoadDB(true);
			this.m_cSeq.SetSequenceInit(true);
		}
		if (DatabaseManager.IsLoadAll())
		{
			RuntimeMisc.GcCollect();
			this.m_cSeq.ChangeSequence(ESTATE.eLOAD_SOUND_DB);
		}
	}

	private void StateLoadSoundDB()
	{
		if (!this.m_cSeq.GetSequenceInit())
		{
			SoundManager.StartReadDB();
			this.m_cSeq.SetSequenceInit(true);
		}
		if (SoundManager.IsReadDB())
		{
			RuntimeMisc.GcCollect();
			this.m_cSeq.ChangeSequence(SceneGameStart.ESTATE.eLOAD_EFFECT);
		}
	}

	/// <summary>
	/// No load is started here. This state only waits for EffectManager to report that it has
	/// finished.
	/// </summary>
	private void StateLoadEffect()
	{
		if (!this.m_cSeq.GetSequenceInit())
		{
			this.m_cSeq.SetSequenceInit(true);
		}
		if (EffectManager.IsLoadEnd())
		{
			RuntimeMisc.GcCollect();
			this.m_cSeq.ChangeSequence(ESTATE.eINIT_GAMEPARAM);
		}
	}

	/// <summary>
	/// The state finishes within its init block on its first frame. The parameter reset runs only
	/// when CheckInitUsrd returns true.
	/// </summary>
	private void StateGameParamExec()
	{
		if (!this.m_cSeq.GetSequenceInit())
		{
			if (GameParamUtil.CheckInitUsrd())
			{
				GameParamUtil.Init();
				GameParamUtil.DefaultInitParam();
			}
			this.m_cSeq.SetSequenceInit(true);
			this.m_cSeq.ChangeSequence(SceneGameStart.ESTATE.eLOAD_SOUND);
		}
	}

	/// <summary>
	/// Only sound-effect reading is started here, yet the state waits for both BGM and SE to report
	/// read. The two checks return early until both are ready.
	/// </summary>
	private void StateLoadSound()
	{
		if (!this.m_cSeq.GetSequenceInit())
		{
			SoundManager.StartReadSE(true);
			this.m_cSeq.SetSequenceInit(true);
		}
		if (!SoundManager.IsReadBGM())
		{
			return;
		}
		if (!SoundManager.IsReadSE())
		{
			return;
		}
		RuntimeMisc.GcCollect();
		this.m_cSeq.ChangeSequence(SceneGameStart.ESTATE.eLOAD_CHARA);
	}
	private void StateLoadCharaExec()
	{
		if (!this.m_cSeq.GetSequenceInit())
		{
			this.m_cSeq.SetSequenceInit(true);
		}
		if (PlayerManager.IsLoaded() && CharacterSkinManager.IsLoaded())
		{
			this.m_cSeq.ChangeSequence(ESTATE.eLOAD_OTHER);
		}
	}

	/// <summary>
	/// Starts the timeline event load once, then waits for both the object pool and the timeline
	/// events.
	/// </summary>
	private void StateLoadOtherExec()
	{
		if (!this.m_cSeq.GetSequenceInit())
		{
			TimelineEventManager.RequestEventLoad();
			this.m_cSeq.SetSequenceInit(true);
		}
		if (ObjectPoolManager.IsLoaded() && TimelineEventManager.IsLoaded())
		{
			this.m_cSeq.ChangeSequence(ESTATE.eEND_WAIT);
		}
	}

	/// <summary>
	/// The state leaves for eEND on its first frame, so the scene choice below runs once. The BGM
	/// fade starts in the init block before that.
	/// </summary>
	private void StateEndWait()
	{
		if (!this.m_cSeq.GetSequenceInit())
		{
			SoundManager.StopBGM(-1, 0.5f);
			this.m_cSeq.SetSequenceInit(true);
		}
		GameParam.SetDefaultParam();
		// A new game writes default save data and saves it before the tutorial battle begins. A
		// game with the tutorial-clear flag still at 0 gets the tutorial without that reset.
		// Otherwise the home scene loads.
		if (GameParam.IsNewGame())
		{
			GameParam.SetDefaultSaveData();
			ScrapDollFileSystem.Save();
			TutorialManager.StartTutorial(TutorialManager.ESEQ_STATE.eUPDATE_MOVE, true, false);
			ScrapDollSceneManager.ChangeScene(SceneDefine.ESCENE.eBATTLE, true);
		}
		else if (GameParam.GetSystemFlag(GameDefine.ESYSTEM_FLAG_ID.eTUTORIAL_CLEAR) == 0)
		{
			TutorialManager.StartTutorial(TutorialManager.ESEQ_STATE.eUPDATE_MOVE, true, false);
			ScrapDollSceneManager.ChangeScene(SceneDefine.ESCENE.eBATTLE, true);
		}
		else
		{
			ScrapDollSceneManager.ChangeScene(SceneDefine.ESCENE.eHOME, true);
		}
		this.m_cSeq.ChangeSequence(ESTATE.eEND);
	}
}
