/*
 * Plays scripted timeline events, driven by a state machine that Update advances. RequestEventLoad
 * loads one pack asset of event definitions into a list. Once IsLoaded is true, PlayEvent picks an
 * event by name and moves the state to setup. Setup binds registered actors to the event's tracks,
 * and play fires each keyframe once its time has passed. Actors register themselves in a static
 * table keyed by command type, and time-scale keyframes run as coroutines. StopEvent releases the
 * actors, cancels those coroutines and restores the saved time scale and, optionally, the previous
 * BGM.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimelineEventManager : ManagerBase<TimelineEventManager>
{
    /// <summary>
    /// Resource path that RequestEventLoad passes to AssetLoadManager.Load. The loaded object must
    /// carry a TimelineEventPackData component.
    /// </summary>
    private const string RES_FILE = "event_data/event_all";

    //再生するポイントのルート
    private Transform m_cEventPointRoot = null;

    //再生中のイベント情報
    private LANROLIA.TimelineGameSaveData m_cPlayableEventData = null;

    //ロード
    private AssetLoadHandle m_cAssetLoadHandle;

    //再生中時間
    private float m_fPlayingTime = 0f;

    //トラックデータ
    private TimelineTrackData[] m_aTrackData;

    // シーケンス
    private enum ESEQ : int
    {
        /// <summary>
        /// Idle state, entered one frame after eEND. Update has no handler for it.
        /// </summary>
        eNONE = 0, // 何もしていない
        eLOAD,     // ロード中
        /// <summary>
        /// Entered after a load finishes, whether it succeeded or failed. Update has no case for
        /// it, so the manager stays idle until PlayEvent switches to eSETUP.
        /// </summary>
        eWAIT,     // ロード待機
        eSETUP,     // 準備中
        ePLAY,      // 再生中
        eEND,       // 終了
    };
    /// <summary>
    /// Holds the current state and a per-state init flag. UpdatePlay relies on that flag being
    /// false on its first frame so it can reset the clock and schedule time-scale keyframes exactly
    /// once.
    /// </summary>
    private UtilSequence<ESEQ> m_eSeq = new UtilSequence<ESEQ>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TimelineEventManager() : base()
    {

    }



    /// <summary>
    /// 管理種別取得
    /// </summary>
    public override EMANAGER_TYPE ManagerType()
    {
        // Identifies this manager to the ManagerBase framework.
        return EMANAGER_TYPE.eTIMELINE_EVENT;
    }

    /// <summary>
    /// 読み込んだイベント
    /// </summary>
    private List<LANROLIA.TimelineGameSaveData> m_lstEventList = new List<LANROLIA.TimelineGameSaveData>();

    //再生前のタイムスケール
    private float m_fPreTimeScale = 1f;

    //一時停止前のタイムスケール
    private float m_fPauseTimeScale = 1f;

    //再生基点
    private Vector3 m_vPlayPoint = GlobalParam.vZero;
    /// <summary>
    /// Euler angles that UpdateSetup applies to the event root. GetPlayAngle and GetPlayQuaternion
    /// also read them.
    /// </summary>
    private Vector3 m_vPlayAngle = GlobalParam.vZero;

    //挙動初期化有無
    private bool m_bPlayPreStateReset = false;

    //アクターテーブル
    private static Dictionary<int, List<TimelineEventActorBase>> s_dicEventActorTable = new Dictionary<int, List<TimelineEventActorBase>>();

    //再生中のキーフレームデータ
    private LANROLIA.KeyFrameData m_cPlayKeyFrameData = null;

    //再生前BGM
    private SoundLabel.EBGMID m_ePrePlayBgmID = SoundLabel.EBGMID.eID_NULL;

    /// <summary>
    /// Handles of the time-scale coroutines started at the start of play. StopEvent_Inner stops and
    /// clears them, so pending time-scale keyframes cannot fire after the event has ended.
    /// </summary>
    private List<UnityEngine.Coroutine> m_lstTimeScaleCoroutineList = new List<UnityEngine.Coroutine>();

    /// <summary>
    /// 他の配置型
    /// </summary>
    private TimelineEventOtherActor m_cOtherActor = null;


    /// <summary>
    /// Builds the event root that bound actors attach to, plus the pool of sound-effect actors.
    /// This must run before any setup, because UpdateSetup positions this root and SetupActor
    /// parents actors under it.
    /// </summary>
    private void Start()
    {
        m_eSeq.ChangeSequence(ESEQ.eNONE);

        m_cEventPointRoot = new GameObject("EventPlayRoot").transform;
        // Pre-sizes the transform hierarchy for the many children that actors add during an event.
        m_cEventPointRoot.hierarchyCapacity = 100;
        // Keeps the root, and everything attached to it, alive across scene loads.
        GameObject.DontDestroyOnLoad(m_cEventPointRoot);
        // This actor is always started at setup. It receives event-function keyframes and
        // time-scale changes.
        m_cOtherActor = m_cEventPointRoot.gameObject.AddComponent<TimelineEventOtherActor>();


        // All ten sound-effect components sit on this single GameObject. Each SetParent call in
        // the loop therefore moves the same transform under the root.
        GameObject cObject = new GameObject("Event_SoundEffect");
        //SE用は多重再生する可能性があるので、数を作っておく
        for (int i = 0; i < 10; i++)
        {
            TimelineEventSoundEffectActor cSoundEex = cObject.AddComponent<TimelineEventSoundEffectActor>();
            cSoundEex.transform.SetParent(m_cEventPointRoot);
        }
    }

    /// <summary>
    /// Routes each frame to the handler for the current state. eNONE and eWAIT do nothing.
    /// </summary>
    private void Update()
    {
        switch (m_eSeq.GetSequence())
        {
            case ESEQ.eLOAD:
                {
                    this.UpdateLoad();
                }
                break;
            case ESEQ.eSETUP:
                {
                    this.UpdateSetup();
                }
                break;
            case ESEQ.ePLAY:
                {
                    this.UpdatePlay();
                }
                break;
            case ESEQ.eEND:
                {
                    this.UpdateEnd();
                }
                break;
        }
    }

    /// <summary>
    /// ロード中
    /// </summary>
    private void UpdateLoad()
    {
        // The init flag is only marked here; the load needs no first-frame work.
        if (!m_eSeq.GetSequenceInit())
        {
            m_eSeq.SetSequenceInit(true);
        }

        // Polls the handle from RequestEventLoad every frame. A state of zero keeps the manager in
        // eLOAD.
        EASSET_LOAD_STATE eLoadState = m_cAssetLoadHandle.GetLoadState();
        if (eLoadState == EASSET_LOAD_STATE.eSUCCESS)
        {
            GameObject cPackEventData = m_cAssetLoadHandle.GetObject<GameObject>();
            // A successful load with no GameObject adds no events, but it still unloads and moves
            // on.
            if (cPackEventData == null)
            {
            }
            else
            {

                TimelineEventPackData cEventData = cPackEventData.GetComponent<TimelineEventPackData>();
                // Appends to the list that RequestEventLoad cleared, so entries from an earlier
                // load do not pile up.
                for (int i = 0; i < cEventData.m_lstEventList.Count; i++)
                {
                    m_lstEventList.Add(cEventData.m_lstEventList[i]);
                }
            }
            //ロードしたデータはアンロードしておく
            AssetLoadManager.Unload(ref m_cAssetLoadHandle, EASSET_LOAD_OWNER.eTIMELINE_MANAGER);
            // The handle is released before the state changes. The event data stays usable because
            // the list holds references to the entries.
            m_eSeq.ChangeSequence(ESEQ.eWAIT);
        }
        else if (eLoadState != 0)
        {
            //ロードしたデータはアンロードしておく
            AssetLoadManager.Unload(ref m_cAssetLoadHandle, EASSET_LOAD_OWNER.eTIMELINE_MANAGER);
            // Any other non-zero load state is handled like the end of a load. The list stays
            // empty, and IsLoaded reports true because the state has left eLOAD.
            m_eSeq.ChangeSequence(ESEQ.eWAIT);
        }
    }

    /// <summary>
    /// 設定セットアップ中
    /// </summary>
    private void UpdateSetup()
    {
        if (!m_eSeq.GetSequenceInit())
        {
            m_eSeq.SetSequenceInit(true);
        }

        // The root is placed before actors attach to it, so attached actors are positioned
        // relative to the requested play point and angle.
        m_cEventPointRoot.position = GetPlayPoint();
        m_cEventPointRoot.eulerAngles = GetPlayAngle();

        // For each track, searches the actors registered under its command type. The first actor
        // that SetupActor accepts ends the search, so each track gets at most one actor. Tracks
        // with no registered actors are skipped.
        int trackNum = m_cPlayableEventData.m_lstTrackList.Count;
        for (int nTrackIndex = 0; nTrackIndex < trackNum; nTrackIndex++)
        {
            int commandType = m_cPlayableEventData.m_lstTrackList[nTrackIndex].m_nCommandType;
            LANROLIA.ECOMMAND_TYPE eCommandType = (LANROLIA.ECOMMAND_TYPE)commandType;

            //登録しているアクターなし
            if (!s_dicEventActorTable.ContainsKey(commandType))
            {
                continue;
            }

            //アクターを取得
            List<TimelineEventActorBase> lstActorList = s_dicEventActorTable[commandType];

            int actorNum = lstActorList.Count;
            for (int nCharaIndex = 0; nCharaIndex < actorNum; nCharaIndex++)
            {
                if (this.SetupActor(eCommandType, lstActorList[nCharaIndex], m_cPlayableEventData.m_lstTrackList[nTrackIndex]))
                {
                    break;
                }
            }
        }
        // The other-type actor is started whatever tracks the event has.
        m_cOtherActor.PlayTimeline();

        //トラックデータ作成
        int trackDataNum = m_cPlayableEventData.m_lstTrackList.Count;
        // Builds played flags indexed as track, then behaviour, then keyframe, matching the loops
        // in UpdateBehaviourTrack. For example, a track with behaviours of 3 and 1 keyframes gets
        // two arrays of lengths 3 and 1, all false.
        m_aTrackData = new TimelineTrackData[trackDataNum];
        for (int nTrackIndex = 0; nTrackIndex < m_aTrackData.Length; nTrackIndex++)
        {
            m_aTrackData[nTrackIndex] = new TimelineTrackData();

            int behaviourNum = m_cPlayableEventData.m_lstTrackList[nTrackIndex].m_lstBehaviourList.Count;
            for (int nBehaviourIndex = 0; nBehaviourIndex < behaviourNum; nBehaviourIndex++)
            {
                int keyFrameNum = m_cPlayableEventData.m_lstTrackList[nTrackIndex].m_lstBehaviourList[nBehaviourIndex].m_lstKeyFrameList.Count;
                m_aTrackData[nTrackIndex].m_lstKeyFramePlayed.Add(new bool[keyFrameNum]);
            }
        }

        //再生前のBGM設定を取得
        m_ePrePlayBgmID = SoundManager.GetPlayBGMID();

        //時間スケールを退避
        m_fPreTimeScale = Time.timeScale;
        // The event runs at normal speed whatever the game's scale was. The old value is restored
        // in StopEvent_Inner.
        Time.timeScale = 1f;

        //経過時間
        m_fPlayingTime = 0f;

        //再生開始
        m_eSeq.ChangeSequence(ESEQ.ePLAY);
    }

    /// <summary>
    /// Returns true when this actor was bound to the track, which ends the caller's search.
    /// Unlisted command types return false and bind nothing.
    /// </summary>
    private bool SetupActor(LANROLIA.ECOMMAND_TYPE eType, TimelineEventActorBase cActor, LANROLIA.TimelineTrackSaveData cTrack)
    {
        switch (eType)
        {
            case LANROLIA.ECOMMAND_TYPE.eCHARA:
                {

                    // Character actors must already be playable and carry this track's ID. This
                    // case never assigns a track; it only starts and attaches a matching actor.
                    if (!cActor.IsPlayableActor() || cActor.GetTrackID() != cTrack.m_nTrackId)
                    {
                        break;
                    }

                    //配置
                    cActor.PlayTimeline();
                    cActor.AddEventPointRoot(m_cEventPointRoot);

                    return true;
                }
            case LANROLIA.ECOMMAND_TYPE.eEFFECT:
                {
                    // An effect actor qualifies only if its effect ID matches the track and it is
                    // not already bound. PlayableActor then gives it this track's ID.
                    if (cTrack.m_nEffectId != ((TimelineEventEffectActor)cActor).m_nEffectId)
                    {
                        break;
                    }
                    if (cActor.IsPlayableActor())
                    {
                        break;
                    }

                    cActor.PlayableActor(cTrack.m_nTrackId);
                    cActor.PlayTimeline();
                    cActor.AddEventPointRoot(m_cEventPointRoot);


                    return true;
                }
            case LANROLIA.ECOMMAND_TYPE.eCAMERA:
                {
                    // Binds the first camera actor with no checks, so only the first entry in the
                    // camera list is ever used.
                    cActor.PlayableActor(cTrack.m_nTrackId);
                    cActor.PlayTimeline();
                    cActor.AddEventPointRoot(m_cEventPointRoot);

                    return true;
                }
            case LANROLIA.ECOMMAND_TYPE.eSE:
                {
                    // Takes the first idle sound-effect actor from the pool of ten made in Start.
                    // It gets the track's SE ID and is not attached to the event root.
                    if (cActor.IsPlayableActor())
                    {
                        break;
                    }

                    ((TimelineEventSoundEffectActor)cActor).m_nSoundEffectId = cTrack.m_nSoundSeId;
                    cActor.PlayableActor(cTrack.m_nTrackId);
                    cActor.PlayTimeline();
                    return true;
                }
            case LANROLIA.ECOMMAND_TYPE.eOBJECT:
                {
                    // The cast runs before the checks, so every actor registered under eOBJECT
                    // must be a TimelineEventObjectActor or this throws. A match needs an idle
                    // actor of the track's object type.
                    TimelineEventObjectActor cActorDate = (TimelineEventObjectActor)cActor;
                    if (cActor.IsPlayableActor() || cActorDate.m_eObjectType != (EBGREFID)cTrack.m_nObjectType)
                    {
                        break;
                    }
                    cActor.PlayableActor(cTrack.m_nTrackId);
                    cActor.PlayTimeline();
                    cActor.AddEventPointRoot(m_cEventPointRoot);
                    return true;
                }
        }
        return false;
    }



    /// <summary>
    /// 再生中
    /// </summary>
    private void UpdatePlay()
    {
        if (!m_eSeq.GetSequenceInit())
        {
            // Runs once per play: restarts the clock and schedules time-scale keyframes before the
            // first keyframes are checked.
            m_fPlayingTime = 0f;
            SetupPlayCommandTimeScale();
            m_eSeq.SetSequenceInit(true);
        }


        // Time.deltaTime is scaled, so time-scale keyframes change how fast later keyframes are
        // reached. At time scale 0 the clock stops.
        m_fPlayingTime += Time.deltaTime;

        List<LANROLIA.TimelineTrackSaveData> trackList = m_cPlayableEventData.m_lstTrackList;
        int trackNum = trackList.Count;
        for (int nIndex = 0; nIndex < trackNum; nIndex++)
        {
            LANROLIA.TimelineTrackSaveData cActorTrack = trackList[nIndex];
            this.UpdateBehaviourTrack(cActorTrack, nIndex);
        }

        // This is checked after the tracks are processed, so keyframes at exactly the end time
        // still fire. StopEvent then moves the state to eEND.
        if (m_fPlayingTime >= m_cPlayableEventData.m_fPlayableTime)
        {
            StopEvent();
        }
    }

    /// <summary>
    /// Fires every keyframe that is not yet played and whose time is at or before the elapsed time,
    /// in list order. After a long frame, several can fire at once. For example, with keys at 0.5
    /// and 1.0 and elapsed time jumping from 0.4 to 1.1, both fire in the same frame.
    /// </summary>
    private void UpdateBehaviourTrack(LANROLIA.TimelineTrackSaveData cActorTrack, int nTrackIndex)
    {
        List<LANROLIA.TimelineTrackBehaviourSaveData> behaviourList = cActorTrack.m_lstBehaviourList;
        int behaviourNum = behaviourList.Count;
        for (int nIndex = 0; nIndex < behaviourNum; nIndex++)
        {
            LANROLIA.TimelineTrackBehaviourSaveData cBehaviourSaveData = behaviourList[nIndex];

            int keyFrameNum = cBehaviourSaveData.m_lstKeyFrameList.Count;
            for (int nKeyFrameIndex = 0; nKeyFrameIndex < keyFrameNum; nKeyFrameIndex++)
            {
                bool bPlayed = m_aTrackData[nTrackIndex].m_lstKeyFramePlayed[nIndex][nKeyFrameIndex];
                // The played flag makes each keyframe fire once per play, even though its time
                // stays below the clock for the rest of the event.
                if (bPlayed) continue;

                float fKeyTime = cBehaviourSaveData.m_lstKeyFrameList[nKeyFrameIndex].m_fTime;

                //経過時間を越えていたら...
                if (fKeyTime <= m_fPlayingTime)
                {
                    // The following keyframe, if any, is the interpolation target. The last
                    // keyframe of a behaviour gets null.
                    LANROLIA.KeyFrameData cNextKeyFrameData = null;
                    int nNextKeyFrameIndex = nKeyFrameIndex + 1;
                    if (cBehaviourSaveData.m_lstKeyFrameList.Count > nNextKeyFrameIndex)
                    {
                        cNextKeyFrameData = cBehaviourSaveData.m_lstKeyFrameList[nNextKeyFrameIndex];
                    }

                    this.PlayCommand(cBehaviourSaveData.m_lstKeyFrameList[nKeyFrameIndex], cNextKeyFrameData, cActorTrack);
                    // The flag is set even if PlayCommand returned early because no actor was
                    // found, so that keyframe is never retried.
                    m_aTrackData[nTrackIndex].m_lstKeyFramePlayed[nIndex][nKeyFrameIndex] = true;
                }
            }
        }
    }

    /// <summary>
    /// コマンド再生
    /// </summary>
    /// <param name="cKeyData"></param>
    private void PlayCommand(LANROLIA.KeyFrameData cKeyData, LANROLIA.KeyFrameData cNextKeyData, LANROLIA.TimelineTrackSaveData cActorTrackData)
    {
        // The track's command type picks the actor, and the keyframe's command type picks the
        // action.
        LANROLIA.ECOMMAND_TYPE eActorType = (LANROLIA.ECOMMAND_TYPE)cActorTrackData.m_nCommandType;
        LANROLIA.ECOMMAND_TYPE eCommandType = (LANROLIA.ECOMMAND_TYPE)cKeyData.m_nCommandType;
        TimelineEventActorBase cActor = null;

        //エフェクトの場合はトラック単位で必要
        if (eActorType == LANROLIA.ECOMMAND_TYPE.eEFFECT && s_dicEventActorTable.ContainsKey(cActorTrackData.m_nCommandType))
        {
            List<TimelineEventActorBase> cActorList = s_dicEventActorTable[cActorTrackData.m_nCommandType];
            // Effect actors are found through GetEffectActor using the track ID that SetupActor
            // assigned.
            cActor = TimelineEventEffectActor.GetEffectActor(ref cActorList, cActorTrackData.m_nTrackId);
        }
        else if ((eActorType == LANROLIA.ECOMMAND_TYPE.eSE || eActorType == LANROLIA.ECOMMAND_TYPE.eCHARA || eActorType == LANROLIA.ECOMMAND_TYPE.eOBJECT) && s_dicEventActorTable.ContainsKey(cActorTrackData.m_nCommandType))
        {
            // Only an actor that is currently bound to this exact track is accepted.
            cActor = s_dicEventActorTable[cActorTrackData.m_nCommandType].Find((value) => (value.IsPlayableActor() && value.GetTrackID() == cActorTrackData.m_nTrackId));
        }
        else if (s_dicEventActorTable.ContainsKey(cActorTrackData.m_nCommandType))
        {
            // Any other type with registered actors uses the first entry.
            cActor = s_dicEventActorTable[cActorTrackData.m_nCommandType][0];
        }

        //カメラ, SE, OBJは無とはありえない
        if (eActorType == LANROLIA.ECOMMAND_TYPE.eCAMERA || eActorType == LANROLIA.ECOMMAND_TYPE.eSE || eActorType == LANROLIA.ECOMMAND_TYPE.eOBJECT || eActorType == LANROLIA.ECOMMAND_TYPE.eEFFECT)
        {
            if (cActor == null) return;
        }
        else if (eActorType == LANROLIA.ECOMMAND_TYPE.eCHARA)
        {
            if (cActor == null) return;
        }


        // These stay null when there is no next keyframe, so the actor gets only the target value
        // and no motion.
        Vector3? vNextPoint = null;
        float? fKeyFrameMoveTime = null;
        AnimationCurve[] acCurve = null;

        //次のデータが存在する場合は、各情報をセット
        if (cNextKeyData != null)
        {
            vNextPoint = cNextKeyData.m_vValue;
            // Motion duration is the gap to the next key. For example, keys at 1.0 and 2.5 give a
            // 1.5 second move using the current key's curves.
            fKeyFrameMoveTime = cNextKeyData.m_fTime - cKeyData.m_fTime;
            acCurve = cKeyData.m_acAnimationCurve;
        }


        // Exposed through GetPlayKeyFrameData, so actors can read the keyframe being executed.
        m_cPlayKeyFrameData = cKeyData;
        switch (eCommandType)
        {
            case LANROLIA.ECOMMAND_TYPE.eACTIVE:
                this.PlayCommandActive(true, eActorType, cActorTrackData, cActor);
                break;
            case LANROLIA.ECOMMAND_TYPE.eDEACTIVE:
                this.PlayCommandActive(false, eActorType, cActorTrackData, cActor);
                break;
            case LANROLIA.ECOMMAND_TYPE.ePOS:
                cActor.SetMovePosition(ref cKeyData.m_vValue, vNextPoint, fKeyFrameMoveTime, acCurve);
                break;
            case LANROLIA.ECOMMAND_TYPE.eSCALE:
                cActor.SetMoveScale(ref cKeyData.m_vValue, vNextPoint, fKeyFrameMoveTime, acCurve);
                break;
            case LANROLIA.ECOMMAND_TYPE.eANGLE:
                cActor.SetMoveAngle(ref cKeyData.m_vValue, vNextPoint, fKeyFrameMoveTime, acCurve);
                break;
            case LANROLIA.ECOMMAND_TYPE.eCHARA_MOTION:
                cActor.PlayAnimation(cKeyData.m_strAnimationClipName);
                break;
            case LANROLIA.ECOMMAND_TYPE.eEVENT_FUNC://専用コマンド
                // The event ID and parameter arrays go straight to the other-type actor, with no
                // actor lookup needed.
                m_cOtherActor.OnEventFunc(cKeyData.m_nEventID, ref cKeyData.m_afEventParams, ref cKeyData.m_anEventParams);
                break;
        }
    }

    /// <summary>
    /// UI and BGM tracks act through global systems; every other type toggles the resolved actor.
    /// </summary>
    private void PlayCommandActive(bool bActive, LANROLIA.ECOMMAND_TYPE eActorType, LANROLIA.TimelineTrackSaveData cActorTrackData, TimelineEventActorBase cActor)
    {
        switch (eActorType)
        {
            case LANROLIA.ECOMMAND_TYPE.eUI:
                this.PlayCommandUI(bActive, cActorTrackData);
                break;
            case LANROLIA.ECOMMAND_TYPE.eBGM:
                {
                    if (bActive)
                    {
                        SoundLabel.EBGMID eBGMID = (SoundLabel.EBGMID)cActorTrackData.m_nSoundBgmId;
                        // The BGM ID comes from the track, not from the keyframe.
                        SoundManager.PlayBGM(eBGMID, 0f, 0f, true, false);
                    }
                    else
                    {
                        // Deactivating a BGM track stops whatever BGM is current, not just the one
                        // this track started.
                        SoundManager.StopCurrentBGM(0.5f);
                    }
                }
                break;
            default:
                cActor.SetActive(bActive);
                break;
        }
    }

    private void PlayCommandUI(bool bOpen, LANROLIA.TimelineTrackSaveData cInstanceTrackData)
    {
        // The UI action is stored on the track, so every activate keyframe on that track repeats
        // the same action.
        LANROLIA.ECOMMAND_UIBEHAVIOUR eCommandType = (LANROLIA.ECOMMAND_UIBEHAVIOUR)cInstanceTrackData.m_nUIBehaviourType;
        if (bOpen)
        {
            switch (eCommandType)
            {
                case LANROLIA.ECOMMAND_UIBEHAVIOUR.eFADE_IN_BLACK:
                    UtilFade.FadeIn(ref GlobalParam.cColorBlack, false);
                    break;
                case LANROLIA.ECOMMAND_UIBEHAVIOUR.eFADE_OUT_BLACK:
                    UtilFade.FadeOut(ref GlobalParam.cColorBlack, false);
                    break;
                case LANROLIA.ECOMMAND_UIBEHAVIOUR.eFADE_IN_WHITE:
                    UtilFade.FadeIn(ref GlobalParam.cColorWhite, false);
                    break;
                case LANROLIA.ECOMMAND_UIBEHAVIOUR.eFADE_OUT_WHITE:
                    UtilFade.FadeOut(ref GlobalParam.cColorWhite, false);
                    break;
                case LANROLIA.ECOMMAND_UIBEHAVIOUR.eTRANSITION_FADEIN:
                    UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE);
                    break;
                case LANROLIA.ECOMMAND_UIBEHAVIOUR.eTRANSITION_FADEOUT:
                    // StopEvent_Inner also closes this transition if it is still open when the
                    // event ends.
                    UIUtility.Close(UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE);
                    break;
                case LANROLIA.ECOMMAND_UIBEHAVIOUR.ePICTURE_STORY_CLEAR:
                    UIUtility.PlayClearMissionStory();
                    break;
            }
        }
        else
        {
            // Deactivate keyframes on fade tracks perform no action.
            switch (eCommandType)
            {
                case LANROLIA.ECOMMAND_UIBEHAVIOUR.eFADE_IN_BLACK:
                    break;
                case LANROLIA.ECOMMAND_UIBEHAVIOUR.eFADE_OUT_BLACK:
                    break;
                case LANROLIA.ECOMMAND_UIBEHAVIOUR.eFADE_IN_WHITE:
                    break;
                case LANROLIA.ECOMMAND_UIBEHAVIOUR.eFADE_OUT_WHITE:
                    break;
            }
        }
    }

    /// <summary>
    /// コマンドタイムスケールの再生(高優先度)
    /// </summary>
    private void SetupPlayCommandTimeScale()
    {
        // Schedules time-scale changes as timed coroutines rather than frame-polled keyframes.
        // Only the first eTIME track that contains an eTIME_SCALE behaviour is used; the return
        // ends the scan after it.
        List<LANROLIA.TimelineTrackSaveData> trackList = m_cPlayableEventData.m_lstTrackList;
        int trackNum = trackList.Count;
        for (int nTrackIndex = 0; nTrackIndex < trackNum; nTrackIndex++)
        {
            if (trackList[nTrackIndex].m_nCommandType != (int)LANROLIA.ECOMMAND_TYPE.eTIME)
            {
                continue;
            }

            int behaviourNum = trackList[nTrackIndex].m_lstBehaviourList.Count;
            for (int nBehaviourIndex = 0; nBehaviourIndex < behaviourNum; nBehaviourIndex++)
            {
                if (trackList[nTrackIndex].m_lstBehaviourList[nBehaviourIndex].m_nCommandType != (int)LANROLIA.ECOMMAND_TYPE.eTIME_SCALE)
                {
                    continue;
                }

                var BehaviourSaveData = trackList[nTrackIndex].m_lstBehaviourList[nBehaviourIndex];

                int keyFrameNum = BehaviourSaveData.m_lstKeyFrameList.Count;
                for (int nKeyFrameIndex = 0; nKeyFrameIndex < keyFrameNum; nKeyFrameIndex++)
                {
                    var keyFrame = BehaviourSaveData.m_lstKeyFrameList[nKeyFrameIndex];

                    LANROLIA.KeyFrameData cNextKeyFrame = null;
                    int nNextKeyFrameIndex = nKeyFrameIndex + 1;

                    if (BehaviourSaveData.m_lstKeyFrameList.Count > nNextKeyFrameIndex)
                    {
                        cNextKeyFrame = BehaviourSaveData.m_lstKeyFrameList[nNextKeyFrameIndex];
                    }

                    float? moveTime = null;
                    if (cNextKeyFrame != null)
                    {
                        // For example, keys at 0 (scale 1) and 2 (scale 0.5) give a 2 second ramp
                        // from 1 to 0.5. The last key gets no duration and just sets its value.
                        moveTime = cNextKeyFrame.m_fTime - keyFrame.m_fTime;
                    }

                    float fKeyTime = keyFrame.m_fTime;

                    // Each keyframe gets its own coroutine, delayed by its absolute key time from
                    // the start of play.
                    UnityEngine.Coroutine cTimeScaleRoutine = StartCoroutine(WaitPlayCommandTimeScale(fKeyTime, cNextKeyFrame, keyFrame, moveTime));

                    m_lstTimeScaleCoroutineList.Add(cTimeScaleRoutine);
                }

                return;
            }

        }
    }

    private IEnumerator WaitPlayCommandTimeScale(float fInvokeTime, LANROLIA.KeyFrameData cNextKeyData, LANROLIA.KeyFrameData cKeyData, float? fMoveTime)
    {
        // WaitForSeconds uses scaled time, so an earlier time-scale change stretches or shrinks
        // the wait before later ones fire.
        yield return new WaitForSeconds(fInvokeTime);

        float? fNextTimeScale = null;
        AnimationCurve cTimeScaleCurve = null;
        if (cNextKeyData != null)
        {
            fNextTimeScale = cNextKeyData.m_fTimeScale;
            // Only the first curve of the current key shapes the time-scale ramp.
            cTimeScaleCurve = cKeyData.m_acAnimationCurve[0];
        }

        // The other-type actor applies the scale, receiving the start value and the optional
        // target, duration and curve.
        m_cOtherActor.SetTimeScale(cKeyData.m_fTimeScale, fNextTimeScale, fMoveTime, cTimeScaleCurve);
        yield break;
    }

    /// <summary>
    /// 終了
    /// </summary>
    private void UpdateEnd()
    {
        // eEND lasts one frame before the manager returns to idle.
        if (!m_eSeq.GetSequenceInit()) { m_eSeq.SetSequenceInit(true); }

        m_eSeq.ChangeSequence(ESEQ.eNONE);
    }

    /// <summary>
    /// 再生
    /// </summary>
    public static void PlayEvent(ref Vector3 vPlayPoint, string strEventFileName, bool bReset = true)
    {
        Vector3 vAngle = GlobalParam.vZero;
        // Uses a zero angle, so the event root keeps no rotation.
        PlayEvent(ref vPlayPoint, ref vAngle, strEventFileName, bReset);
    }

    /// <summary>
    /// Returns silently if there is no instance, the name is empty, or no event matches. It can be
    /// called in any state and always restarts at setup, even during loading.
    /// </summary>
    public static void PlayEvent(ref Vector3 vPlayPoint, ref Vector3 vPlayAngle, string strEventFileName, bool bReset = true)
    {
        if (!IsInstance)
        {
            return;
        }

        if (string.IsNullOrEmpty(strEventFileName))
        {
            return;
        }

        // The hash comparison is a cheap pre-check. A match also requires the event object's name
        // to equal the requested string.
        int nFilenameStrHash = strEventFileName.GetHashCode();

        int eventNum = Instance.m_lstEventList.Count;
        for (int i = 0; i < eventNum; i++)
        {
            int nDataStrHash = Instance.m_lstEventList[i].m_strFilename.GetHashCode();
            if (nFilenameStrHash == nDataStrHash && Instance.m_lstEventList[i].name == strEventFileName)
            {
                Instance.m_cPlayableEventData = Instance.m_lstEventList[i];
                break;
            }
        }

        if (Instance.m_cPlayableEventData == null)
        {
            return;
        }

        // These values are read by UpdateSetup and StopEvent_Inner, so they must be set before the
        // state changes.
        Instance.m_bPlayPreStateReset = bReset;
        Instance.m_vPlayAngle = vPlayAngle;
        Instance.m_vPlayPoint = vPlayPoint;

        //起動
        Instance.m_eSeq.ChangeSequence(ESEQ.eSETUP);
    }

    /// <summary>
    /// Does nothing without an instance. It is also called by UpdatePlay when the play time runs
    /// out.
    /// </summary>
    public static void StopEvent()
    {
        if (!IsInstance)
        {
            return;
        }
        Instance.StopEvent_Inner();
    }

    /// <summary>
    /// Releases only actors that are currently bound: each is detached from the root and stopped
    /// with the reset flag from PlayEvent.
    /// </summary>
    private void StopEvent_Inner()
    {
        foreach (KeyValuePair<int, List<TimelineEventActorBase>> pair in s_dicEventActorTable)
        {
            int actoreNum = pair.Value.Count;
            for (int nIndex = 0; nIndex < actoreNum; nIndex++)
            {
                if (pair.Value[nIndex].IsPlayableActor())
                {
                    pair.Value[nIndex].RemoveEventPointRoot();
                    pair.Value[nIndex].StopTimeline(m_bPlayPreStateReset);
                }
            }
        }
        m_cOtherActor.StopTimeline(m_bPlayPreStateReset);

        //バトルリザルトをここで判定してしまう
        if (UIUtility.IsActive(UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE))
        {
            UIUtility.Close(UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE);
        }

        // Cancels time-scale coroutines that have not fired yet, so they cannot change the time
        // scale after the event ends.
        int nCoroutineNum = m_lstTimeScaleCoroutineList.Count;
        for (int nIndex = 0; nIndex < nCoroutineNum; nIndex++)
        {
            StopCoroutine(m_lstTimeScaleCoroutineList[nIndex]);
            m_lstTimeScaleCoroutineList[nIndex] = null;
        }
        m_lstTimeScaleCoroutineList.Clear();

        //もし再生前挙動だった場合は再生前BGMを再生させる
        if (m_bPlayPreStateReset)
        {
            if (m_ePrePlayBgmID == SoundLabel.EBGMID.eID_NULL)
            {
                SoundManager.StopCurrentBGM(0.5f);
            }
            else
            {
                SoundManager.PlayBGM(m_ePrePlayBgmID, 0f, 0f, true, false);
                // The saved ID is cleared after replay, so a later stop does not replay it again.
                m_ePrePlayBgmID = SoundLabel.EBGMID.eID_NULL;
            }

            //シーン開始直後はまだ初期化前になるので、念のため振動は強制的に停止
            VibrationManager.EasyStopVibration(GamepadInput.GamePad.Index.Min);
        }
        // Cleared so the next event uses only the flag passed to its own PlayEvent call.
        m_bPlayPreStateReset = false;

        m_cPlayableEventData = null;

        // For example, a game speed of 0.5 before the event comes back as 0.5, while a saved 0
        // becomes 1.
        Time.timeScale = m_fPreTimeScale;

        //TimeScale0で何かしていたのならば強制的に戻す
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
        }
        m_eSeq.ChangeSequence(ESEQ.eEND);
    }

    /// <summary>
    /// 一時停止
    /// </summary>
    public static void PauseEvent()
    {
        // Saves the current scale, which may already be changed by time-scale keyframes, so
        // ReplayEvent can bring it back. With the scale at zero, deltaTime is zero and the play
        // clock stops.
        if (!IsInstance)
        {
            return;
        }
        Instance.m_fPauseTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        foreach (var pair in s_dicEventActorTable)
        {
            int actoreNum = pair.Value.Count;
            for (int nIndex = 0; nIndex < actoreNum; nIndex++)
            {
                if (pair.Value[nIndex].IsPlayableActor())
                {
                    pair.Value[nIndex].PauseTimeline();
                }
            }
        }
    }

    /// <summary>
    /// 一時停止解除
    /// </summary>
    public static void ReplayEvent()
    {
        if (!Instance)
        {
            return;
        }
        // Restores the scale saved by PauseEvent. This matches the pause only if PauseEvent was
        // called first.
        Time.timeScale = Instance.m_fPauseTimeScale;

        foreach (var pair in s_dicEventActorTable)
        {
            int actoreNum = pair.Value.Count;
            for (int nIndex = 0; nIndex < actoreNum; nIndex++)
            {
                if (pair.Value[nIndex].IsPlayableActor())
                {
                    pair.Value[nIndex].ReplayTimeline();
                }
            }
        }
    }


    /// <summary>
    /// 再生時間取得
    /// </summary>
    public static float GetPlayableTime()
    {
        // Returns the event's total length, or zero when no event is selected.
        if (!IsInstance)
        {
            return 0f;
        }
        if (Instance.m_cPlayableEventData == null)
        {
            return 0f;
        }
        return Instance.m_cPlayableEventData.m_fPlayableTime;
    }

    /// <summary>
    /// 再生済み秒数
    /// </summary>
    public static float GetPlayingTime()
    {
        // After an event stops, this keeps its last value until the next play resets it.
        if (!IsInstance)
        {
            return 0f;
        }
        return Instance.m_fPlayingTime;
    }

    /// <summary>
    /// 設定読む事が完了しているか
    /// </summary>
    public static bool IsLoaded()
    {
        // True in every state except eLOAD, including before any load request and after a failed
        // load.
        if (!IsInstance)
        {
            return false;
        }
        return (Instance.m_eSeq.GetSequence() != ESEQ.eLOAD);
    }

    public static bool IsSetting()
    {
        if (!IsInstance)
        {
            return false;
        }
        return (Instance.m_eSeq.GetSequence() == ESEQ.eSETUP);
    }

    /// <summary>
    /// 再生中か
    /// </summary>
    public static bool IsPlaying()
    {
        if (!IsInstance)
        {
            return false;
        }
        return (Instance.m_eSeq.GetSequence() == ESEQ.ePLAY);
    }


    /// <summary>
    /// Returns the live track list of the selected event, not a copy, or null when none is
    /// selected.
    /// </summary>
    public static List<LANROLIA.TimelineTrackSaveData> GetTrackList()
    {
        if (!IsInstance)
        {
            return null;
        }

        if (Instance.m_cPlayableEventData == null) return null;

        List<LANROLIA.TimelineTrackSaveData> lstTrackList = Instance.m_cPlayableEventData.m_lstTrackList;
        return lstTrackList;
    }


    public static Vector3 GetPlayPoint()
    {
        if (!IsInstance)
        {
            return GlobalParam.vZero;
        }
        return Instance.m_vPlayPoint;
    }

    public static Vector3 GetPlayAngle()
    {
        if (!IsInstance)
        {
            return GlobalParam.vZero;
        }
        return Instance.m_vPlayAngle;
    }

    public static Quaternion GetPlayQuaternion()
    {
        if (!IsInstance)
        {
            return GlobalParam.qIdentity;
        }
        // Converts the stored Euler angles into a rotation.
        return Quaternion.Euler(Instance.m_vPlayAngle);
    }

    public static LANROLIA.KeyFrameData GetPlayKeyFrameData()
    {
        if (!IsInstance)
        {
            return null;
        }
        return Instance.m_cPlayKeyFrameData;
    }

    /// <summary>
    /// Adds the actor to the list for its command type, creating the list on first use. The table
    /// is static, so registrations do not depend on an instance. The same actor added twice appears
    /// twice.
    /// </summary>
    public static void RegisterEventActor<T>(LANROLIA.ECOMMAND_TYPE eType, T cBase) where T : TimelineEventActorBase
    {
        int iCommandType = (int)eType;
        if (!s_dicEventActorTable.ContainsKey(iCommandType))
        {
            s_dicEventActorTable.Add(iCommandType, new List<TimelineEventActorBase>());
        }
        s_dicEventActorTable[iCommandType].Add(cBase);

        //1個しか登録できないやるがここにある場合はエラーとする
        if (eType != LANROLIA.ECOMMAND_TYPE.eCHARA && eType != LANROLIA.ECOMMAND_TYPE.eOBJECT && eType != LANROLIA.ECOMMAND_TYPE.eEFFECT && eType != LANROLIA.ECOMMAND_TYPE.eSE)
        {
            if (s_dicEventActorTable[iCommandType].Count > 1)
            {
            }
        }
    }
    public static void UnregisterEventActor<T>(LANROLIA.ECOMMAND_TYPE eType, T cBase) where T : TimelineEventActorBase
    {
        int iCommandType = (int)eType;
        // An unknown type or an actor that is not in the list is ignored. Remove takes out only
        // the first occurrence.
        if (s_dicEventActorTable.ContainsKey(iCommandType))
        {
            s_dicEventActorTable[iCommandType].Remove(cBase);
        }
    }

    public static TimelineEventCameraActor GetCameraActor()
    {
        // The dictionary indexer throws if no camera actor is registered. The as-cast returns null
        // if the first entry is not a camera actor.
        return s_dicEventActorTable[(int)LANROLIA.ECOMMAND_TYPE.eCAMERA][0] as TimelineEventCameraActor;
    }

    public static TimelineEventCharaActor GetCharaActor(int nTrackID)
    {
        // Searches by track ID regardless of playable state. The indexer throws if no character
        // actor was ever registered.
        List<TimelineEventActorBase> actorList = s_dicEventActorTable[(int)LANROLIA.ECOMMAND_TYPE.eCHARA];
        int nActorNum = actorList.Count;
        for (int nIndex = 0; nIndex < nActorNum; nIndex++)
        {
            if (actorList[nIndex].GetTrackID() == nTrackID)
            {
                return actorList[nIndex] as TimelineEventCharaActor;
            }
        }

        return null;
    }

    /// <summary>
    /// イベントのリクエスト
    /// </summary>
    public static void RequestEventLoad()
    {
        // Clears earlier events and starts an asynchronous load that UpdateLoad polls. Without an
        // instance, nothing happens.
        if (IsInstance)
        {
            Instance.m_lstEventList.Clear();
            Instance.m_cAssetLoadHandle = AssetLoadManager.Load<GameObject>(RES_FILE, EASSET_LOAD_OWNER.eTIMELINE_MANAGER);
            Instance.m_eSeq.ChangeSequence(ESEQ.eLOAD);
        }

    }

    public override void OnEndBattleSceneNotify()
    {
        // Destroys and removes every actor except those under the time, spline-movement and other
        // keys.
        foreach (var pair in s_dicEventActorTable)
        {
            if (pair.Key == (int)LANROLIA.ECOMMAND_TYPE.eTIME) { continue; }
            if (pair.Key == (int)LANROLIA.ECOMMAND_TYPE.eMOVE_ON_SPLINE) { continue; }
            if (pair.Key == (int)LANROLIA.ECOMMAND_TYPE.eOTHER) { continue; }

            List<TimelineEventActorBase> cActorList = pair.Value;
            // Iterates backwards so each RemoveAt does not shift entries still to be visited.
            for (int i = cActorList.Count - 1; i >= 0; i--)
            {
                cActorList[i].OnDestroyActor();
                pair.Value.RemoveAt(i);
            }
        }
    }
}
