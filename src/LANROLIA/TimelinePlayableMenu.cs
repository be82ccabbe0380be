/*
 * Runs timeline playback and its transport buttons. Playback state is static, so other classes
 * read the playing flag, time, length, zoom and last executed key through the static getters.
 * While playing, Update advances the time by Time.deltaTime, fires each unplayed key whose time
 * has passed through PlayCommand, and stops once the playable length is reached; time-scale keys
 * are instead scheduled as coroutines when play starts. Pause zeroes Time.timeScale and saves the
 * old value, Play after a pause resumes through ReplayTimeline, and Stop resets the time, the
 * scale and the coroutines. AddKey places a key at the time axis's selected time on the focused or
 * matching track.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace LANROLIA
{
    public class TimelinePlayableMenu : MonoBehaviour
    {
        /// <summary>
        /// ズーム率
        /// </summary>
        static float s_fZoomRate = 1f;
        /// <summary>
        /// Time.timeScale saved by PauseTimeline and restored by ReplayTimeline; it goes back to 1
        /// after a restore and on stop.
        /// </summary>
        static float s_fPreTimeScale = 1f;

        /// <summary>
        /// Supplies the actor and behaviour track tree that playback walks and that AddKey adds
        /// tracks and keys to.
        /// </summary>
        [SerializeField]
        private TimelineTrackAxis m_cTraceAxis;

        [SerializeField]
        private TimelineTimeAxis m_cTimeAxis;

        /// <summary>
        /// 再生ボタン
        /// </summary>
        [SerializeField]
        private Button m_cPlayButton;

        /// <summary>
        /// ストップボタン
        /// </summary>
        [SerializeField]
        private Button m_cStopButton;

        /// <summary>
        /// 一時停止
        /// </summary>
        [SerializeField]
        private Button m_cPauseButton;

        /// <summary>
        /// コマ送り
        /// </summary>
        [SerializeField]
        private Button m_cStepButton;

        /// <summary>
        /// キー追加用のボタン
        /// </summary>
        [SerializeField]
        private Button m_cAddKeyButton;

        /// <summary>
        /// Edits the playable length; the text is parsed when editing ends, and SetPlayableTime
        /// ignores it while playing.
        /// </summary>
        [SerializeField]
        private InputField m_cTimeInput;

        [SerializeField]
        private Text m_cCurrentTimeText;

        /// <summary>
        /// 再生中か
        /// </summary>
        static bool s_bPlaying = false;

        /// <summary>
        /// 再生中の時間
        /// </summary>
        static float s_fPlayingTime = 0f;

        /// <summary>
        /// 再生可能時間
        /// </summary>
        static float s_fPlayableTime = 0f;

        /// <summary>
        /// Key data from the latest PlayCommand. It is assigned before the control call, so
        /// GetPlayKeyFrameData already returns it during that call.
        /// </summary>
        private static KeyFrameData s_cPlayKeyFrameData;

        void Start()
        {
            m_cPlayButton.onClick.AddListener(() =>
            {
                PlayTimeline();
            });

            m_cStopButton.onClick.AddListener(() =>
            {
                StopTimeline();
            });

            m_cPauseButton.onClick.AddListener(() =>
            {
                PauseTimeline();
            });

            m_cAddKeyButton.onClick.AddListener(() =>
            {
                AddKey();
            });

            m_cStepButton.onClick.AddListener(() =>
            {
                StepTimeline();
            });

            // On end of edit the typed value becomes the new playable length.
            m_cTimeInput.onEndEdit.AddListener((string data) =>
            {
                float fNumber = float.Parse(data);
                SetPlayableTime(fNumber);
            });

            // Starts with a 3-second length, then StopTimeline puts the buttons, the time and
            // Time.timeScale into the stopped state.
            SetPlayableTime(3f);
            StopTimeline();
        }

        void OnApplicationFocus(bool bFocus)
        {
            if (s_bPlaying && !bFocus)
            {
            }
        }

        void Update()
        {
            if (s_bPlaying)
            {
                // While playing, the input type is switched to eNONE on every frame.
                ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eNONE);

                // Time.deltaTime is scaled by Time.timeScale, so time-scale keys also speed up or
                // slow down the playhead, and at scale 0 it stays still.
                s_fPlayingTime += Time.deltaTime;
                m_cTimeAxis.SetPlayingTime(s_fPlayingTime);

                List<TrackActorData> lstActorTrack = m_cTraceAxis.GetActorTrackList();

                //ここを切り替えてキーを実体化する
                foreach (TrackActorData cActorTrack in lstActorTrack)
                {
                    foreach (TrackBehaviourData cBehaviourTack in cActorTrack.m_lstBehaviourTrackList)
                    {
                        // Loops by index because PlayCommand needs the position to find the next
                        // key in the same table.
                        for (int i = 0; i < cBehaviourTack.m_lstKeyObjTable.Count; i++)
                        {
                            TimelineAnimationKey cKey = cBehaviourTack.m_lstKeyObjTable[i];
                            // m_bPlayed makes each key fire only once per run; PlayTimeline resets
                            // the flags.
                            if (cKey.m_bPlayed)
                            {
                                continue;
                            }

                            KeyFrameData cKeyFrame = cKey.GetKeyData();

                            // Keys fire on the first frame whose time reaches them, so several can
                            // fire together; e.g. if time moves from 0.09 to 0.13, keys at 0.10
                            // and 0.12 both fire.
                            if (cKeyFrame.m_fTime <= s_fPlayingTime)
                            {
                                PlayCommand(i, cKey, cBehaviourTack);
                                // Each fired key adds a log line with its command type, the play
                                // time and the key time to its track's debug text, which is
                                // printed when playback ends.
                                ECOMMAND_TYPE eDebugType = (ECOMMAND_TYPE)cKey.GetKeyData().m_nCommandType;
                                cBehaviourTack.m_aDebugText.Append("[Timeline] TYPE:" + eDebugType.ToString());
                                cBehaviourTack.m_aDebugText.Append(" PLAY_TIME:" + s_fPlayingTime.ToString());
                                cBehaviourTack.m_aDebugText.Append(" KEY_TIME:" + cKey.GetKeyData().m_fTime.ToString());
                                cBehaviourTack.m_aDebugText.AppendLine();
                            }
                        }
                    }
                }

                // StopTimeline zeroes the time, so the time axis is then set to the full length to
                // leave the playhead at the end; the log loop uses the track list fetched before
                // the stop.
                if (s_fPlayingTime >= s_fPlayableTime)
                {
                    StopTimeline();
                    m_cTimeAxis.SetPlayingTime(s_fPlayableTime);

                    //ログ用
                    foreach (TrackActorData cActorTrack in lstActorTrack)
                    {
                        foreach (TrackBehaviourData cBehaviourTack in cActorTrack.m_lstBehaviourTrackList)
                        {
                            Debug.Log(cBehaviourTack.m_aDebugText.ToString());
                        }
                    }
                }
            }
            else if (Input.GetKey(KeyCode.LeftShift))
            {
                // Zoom keys work only while not playing: Shift with = adds 0.2 and Shift with ;
                // subtracts 0.2, and SetZoom clamps the result.
                if( Input.GetKeyDown(KeyCode.Equals) )
                {
                    SetZoom(s_fZoomRate + 0.2f);
                }
                else if( Input.GetKeyDown(KeyCode.Semicolon) )
                {
                    SetZoom(s_fZoomRate - 0.2f);
                }            
            }

            // Right arrow steps in any state; StepTimeline ignores it while the time is still 0.
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                StepTimeline();
            }

            // The label shows the time axis's selected time, not the playing time, e.g. 1.5 as
            // 1.50s.
            m_cCurrentTimeText.text = TimelineTimeAxis.GetSelectedTime().ToString("0.00s");
        }

        /// <summary>
        /// コマンド実行
        /// </summary>
        /// <param name="cKey"></param>
        /// <param name="cBehaivour"></param>
        private void PlayCommand( int nIndex, TimelineAnimationKey cKey, TrackBehaviourData cBehaivour )
        {
            // Builds a move from this key to the next entry in the same table: the target value
            // comes from the next key, the duration is the time gap, and the curves come from this
            // key. E.g. keys at 1.0 s and 2.5 s give fMoveTime 1.5. The last key gets a null
            // target and 0 duration.
            KeyFrameData cKeyData = cKey.GetKeyData();
            KeyFrameData cNextData = null;
            float fMoveTime = 0f;

            int nNextIndex = nIndex + 1;
            if ( cBehaivour.m_lstKeyObjTable.Count > nNextIndex )
            {
                cNextData = cBehaivour.m_lstKeyObjTable[nNextIndex].GetKeyData();
                fMoveTime = cNextData.m_fTime - cKeyData.m_fTime;
            }

            //移動先とタイムスケール取得
            Vector3? vTargetPos  = default(Vector3?);
            AnimationCurve[] aAnimationCurve = null;

            if (cNextData != null)
            {
                vTargetPos = cNextData.m_vValue;
                aAnimationCurve = cKeyData.m_acAnimationCurve;
            }
            else
            {
                vTargetPos = default(Vector3?);
            }

            s_cPlayKeyFrameData = cKeyData;

            TrackActorData cActor = cBehaivour.m_cActorTrack;
            TimelineControlBase cControl = TimelineControlUtil.GetControl(cActor);

            // Command types without a case here, such as time-scale keys, are only marked as
            // played; time scale is applied by the coroutines from SetupPlayCommandTimeScale.
            switch ( (ECOMMAND_TYPE)cKeyData.m_nCommandType )
            {
                case ECOMMAND_TYPE.ePOS:
                    cControl.SetMovePosition( cBehaivour, cKeyData.m_vValue, vTargetPos, fMoveTime, aAnimationCurve);
                    break;
                case ECOMMAND_TYPE.eSCALE:
                    cControl.SetMoveScale(cBehaivour, cKeyData.m_vValue, vTargetPos, fMoveTime, aAnimationCurve);
                    break;
                case ECOMMAND_TYPE.eANGLE:
                    cControl.SetMoveAngle(cBehaivour, cKeyData.m_vValue, vTargetPos, fMoveTime, aAnimationCurve);
                    break;
                case ECOMMAND_TYPE.eACTIVE:
                    // Active and deactive keys ignore the key value and the move data.
                    cControl.SetActive(cBehaivour, true);
                    break;
                case ECOMMAND_TYPE.eDEACTIVE:
                    cControl.SetActive(cBehaivour, false);
                    break;
                case ECOMMAND_TYPE.eCHARA_MOTION:
                    cControl.PlayAnimation(cBehaivour, cKeyData.m_strAnimationClipName);
                    break;
                case ECOMMAND_TYPE.eEVENT_FUNC:
                    // Event keys cast the control to TimelineControlEvent and pass it the whole
                    // key data.
                    TimelineControlEvent cEvent = cControl as TimelineControlEvent;
                    cEvent.OnEventFunc(cBehaivour, cKeyData);
                    break;
            }

            // The key is marked after dispatch, so it is not fired again in this run.
            cKey.m_bPlayed = true;
        }

        /// <summary>
        /// 再生時間を設定
        /// </summary>
        public void SetPlayableTime(float fTime)
        {
            // The length is frozen while playing, so SetZoom during playback does not redraw the
            // axes either.
            if (IsPlaying())
            {
                return;
            }

            s_fPlayableTime = fTime;

            // Both axes and the input field are refreshed; SetZoom reuses this to redraw at the
            // new zoom.
            m_cTimeAxis.SetPlayableTime(fTime);
            m_cTraceAxis.SetPlayableTime(fTime);
            m_cTimeInput.text = fTime.ToString();
        }

        /// <summary>
        /// タイムラインの再生
        /// </summary>
        private void PlayTimeline()
        {
            //リプレイ
            if(Time.timeScale <= 0f)
            {
                // A scale at or below 0, as PauseTimeline leaves it, makes Play resume from the
                // current time instead of restarting.
                ReplayTimeline();
                return;
            }

            // A fresh play does not reset the time here; StopTimeline has already zeroed it.
            s_bPlaying = true;

            m_cPlayButton.image.enabled = false;
            m_cPauseButton.image.enabled = true;

            List<TrackActorData> lstActorTrack = m_cTraceAxis.GetActorTrackList();
            foreach (TrackActorData cActorTrack in lstActorTrack)
            {
                foreach (TrackBehaviourData cBehaviourTack in cActorTrack.m_lstBehaviourTrackList)
                {
                    // Clears every played flag and the debug text, so all keys fire again from the
                    // start.
                    foreach (TimelineAnimationKey cKey in cBehaviourTack.m_lstKeyObjTable)
                    {
                        cKey.m_bPlayed = false;
                    }
                    cBehaviourTack.m_aDebugText.Remove(0, cBehaviourTack.m_aDebugText.Length);
                }
            }

            // The track axis and the controls are told first, then the time-scale coroutines are
            // scheduled.
            m_cTraceAxis.PlayTimeline();
            TimelineControlUtil.PlayTimeline();

            SetupPlayCommandTimeScale();
        }

        /// <summary>
        /// タイムスケールの再生
        /// </summary>
        private void SetupPlayCommandTimeScale()
        {
            // Stops any coroutines from an earlier schedule, so no time-scale key fires twice.
            StopAllCoroutines();

            //時間コマンドはコルーチンで時間を更新する
            List<TrackActorData> lstActorTrack = m_cTraceAxis.GetActorTrackList();
            foreach (TrackActorData cActorTrack in lstActorTrack)
            {
                // Only eTIME actor tracks, and only their eTIME_SCALE behaviour tracks, are
                // scheduled.
                if (cActorTrack.m_eCommandType != ECOMMAND_TYPE.eTIME)
                {
                    continue;
                }

                foreach (TrackBehaviourData cBehaviourTack in cActorTrack.m_lstBehaviourTrackList)
                {
                    if (cBehaviourTack.m_eCommandType != ECOMMAND_TYPE.eTIME_SCALE)
                    {
                        continue;
                    }

                    for (int i = 0; i < cBehaviourTack.m_lstKeyObjTable.Count; i++)
                    {
                        TimelineAnimationKey cKey = cBehaviourTack.m_lstKeyObjTable[i];
                        KeyFrameData cKeyData = cKey.GetKeyData();

                        KeyFrameData cNextData = null;
                        float fMoveTime = 0f;

                        int nNextIndex = i + 1;
                        if (cBehaviourTack.m_lstKeyObjTable.Count > nNextIndex)
                        {
                            cNextData = cBehaviourTack.m_lstKeyObjTable[nNextIndex].GetKeyData();
                            fMoveTime = cNextData.m_fTime - cKeyData.m_fTime;
                        }

                        TrackActorData cActor = cBehaviourTack.m_cActorTrack;
                        TimelineControlBase cControl = TimelineControlUtil.GetControl(cActor);

                        // The delay is the key time plus one frame's delta, and all coroutines
                        // start counting together at play. WaitForSeconds runs in scaled time, so
                        // an earlier time-scale key shifts when later ones fire. E.g. a key at 2.0
                        // s with a 0.016 s frame waits 2.016 scaled seconds.
                        float fInvokeTime = cKeyData.m_fTime + Time.deltaTime;
                        StartCoroutine(WaitPlayTimeScale(fInvokeTime, cControl, cNextData, cKeyData, fMoveTime));
                    }
                }
            }
        }

        private IEnumerator WaitPlayTimeScale(float fInvokeTime, TimelineControlBase cControl, KeyFrameData cNextData, KeyFrameData cKeyData, float fMoveTime)
        {
            yield return (new WaitForSeconds(fInvokeTime));

            // The control for an eTIME track is used as a TimelineControlTime.
            TimelineControlTime cTimeControl = cControl as TimelineControlTime;

            float? fNextTimeScale = default(float?);
            AnimationCurve cTimeScaleCurve = null;

            // With a next key, the scale moves from this key's value to the next key's value over
            // fMoveTime using this key's first curve; the last key passes null and no curve.
            if (cNextData != null)
            {
                fNextTimeScale = cNextData.m_fTimeScale;
                cTimeScaleCurve = cKeyData.m_acAnimationCurve[0];
            }

            cTimeControl.SetTimeScale(cKeyData.m_fTimeScale, fNextTimeScale, fMoveTime, cTimeScaleCurve);
        }

        /// <summary>
        /// タイムラインのストップ
        /// </summary>
        private void StopTimeline()
        {
            // Coroutines stop first so no pending time-scale key fires after the reset;
            // Time.timeScale and the saved scale both return to 1.
            StopAllCoroutines();
            s_fPlayingTime = 0f;
            s_bPlaying = false;

            m_cPlayButton.image.enabled = true;
            m_cPauseButton.image.enabled = false;
            m_cTraceAxis.StopTimeline();
            TimelineControlUtil.StopTimeline();

            Time.timeScale = 1f;
            s_fPreTimeScale = 1f;
        }

        /// <summary>
        /// タイムラインのリプレイ
        /// </summary>
        private void ReplayTimeline()
        {
            // Restores the scale saved at pause. The time and the played flags are kept, so
            // playback continues where it paused.
            Time.timeScale = s_fPreTimeScale;
            s_fPreTimeScale = 1f;

            s_bPlaying = true;

            m_cPlayButton.image.enabled = false;
            m_cPauseButton.image.enabled = true;
            TimelineControlUtil.ReplayTimeline();
        }

        /// <summary>
        /// タイムラインの一時停止
        /// </summary>
        private void PauseTimeline()
        {
            s_bPlaying = false;

            m_cPlayButton.image.enabled = true;
            m_cPauseButton.image.enabled = false;

            TimelineControlUtil.PauseTimeline();

            // The current scale is saved before it is zeroed, so a time-scale key's value survives
            // the pause.
            s_fPreTimeScale = Time.timeScale;
            Time.timeScale = 0f;
        }

        /// <summary>
        /// タイムラインをコマ送りで遊ぶ
        /// </summary>
        private void StepTimeline()
        {
            // Works only once the time has advanced: it resumes playback, then StepStop pauses it
            // again after the second end-of-frame wait.
            if (s_fPlayingTime > 0f)
            {
                ReplayTimeline();
                StartCoroutine(StepStop());
            }
        }

        private IEnumerator StepStop()
        {
            yield return (new WaitForEndOfFrame());
            yield return (new WaitForEndOfFrame());

            // If a stop zeroed the time in between, no pause is applied.
            if (s_fPlayingTime > 0f)
            {
                PauseTimeline();
            }
        }

        /// <summary>
        /// キー追加
        /// </summary>
        private void AddKey()
        {
            // Keys cannot be added while playing, and nothing happens unless both a command and a
            // sub command are selected.
            if (IsPlaying())
            {
                return;
            }

            float fSelectedTime = TimelineTimeAxis.GetSelectedTime();
            TimelineCommandBase cCommand = TimelineCommandMenu.GetSelectedCommand();
            if (cCommand == null)
            {
                return;
            }

            SubCommandData cSubCommand = TimelineCommandMenu.GetSelectedSubCommand();
            if(cSubCommand == null)
            {
                return;
            }

            // Behaviour commands add to a behaviour track, either under the focused actor track or
            // on the focused behaviour track itself; other commands work on actor tracks.
            if (cCommand.IsBehaviour())
            {
                TrackActorData ActorTrack = m_cTraceAxis.GetFocusTrack() as TrackActorData;
                if (ActorTrack != null)
                {
                    // If the focused actor has no matching behaviour track, AddTrack creates one
                    // (true flag) at the selected time; otherwise the key goes into the track
                    // whose name equals the sub command's display name.
                    bool bNewTrack = m_cTraceAxis.IsNewBehaviourTrack( ActorTrack, cSubCommand );
                    if (bNewTrack)
                    {
                        m_cTraceAxis.AddTrack(cSubCommand, cSubCommand.m_strDisplayName, true, fSelectedTime);
                    }
                    else
                    {
                        for( int i = 0; i < ActorTrack.m_lstBehaviourTrackList.Count; ++i )
                        {
                            TrackBehaviourData cBehaviourTrack = ActorTrack.m_lstBehaviourTrackList[i];
                            string strBehaviourName = ActorTrack.m_lstBehaviourTrackList[i].m_strTrackName;
                        
                            if (strBehaviourName == cSubCommand.m_strDisplayName)
                            {
                                m_cTraceAxis.AddKey(cBehaviourTrack, fSelectedTime);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    TrackBehaviourData cBehaviourTrack = m_cTraceAxis.GetFocusTrack() as TrackBehaviourData;
                    if (cBehaviourTrack != null)
                    {
                        // A focused behaviour track takes the key only if its name matches the
                        // selected sub command.
                        if (cBehaviourTrack.m_strTrackName == cSubCommand.m_strDisplayName)
                        {
                            m_cTraceAxis.AddKey(cBehaviourTrack, fSelectedTime);
                        }
                        else
                        {
                            Debug.LogWarning("実態トラックを選択してください！");
                        }
                    }
                    else
                    {
                        Debug.LogWarning("実態トラックが選択されていません！");
                    }
                }
            }
            else
            {
                // A new actor track is added with the false flag; an existing one is either
                // duplicated or refused with a warning.
                bool bNewTrack = m_cTraceAxis.IsNewActorTrack(cSubCommand);
                if (bNewTrack)
                {
                    m_cTraceAxis.AddTrack(cSubCommand, cSubCommand.m_strDisplayName, false, fSelectedTime);
                }
                else
                {
                    // Commands that allow overlap get a copy of the sub command and a name
                    // carrying a two-digit count of existing tracks of that type; e.g. display
                    // name X with 2 such tracks becomes X_02.
                    if (cSubCommand.m_bOverrap)
                    {
                        SubCommandData cAddSubCommand = new SubCommandData(cSubCommand);
                        string[] aCommandSelectList = m_cTraceAxis.GetActorTrackNames(cSubCommand.m_eCommandType);
                        string strNewName = cAddSubCommand.m_strDisplayName + "_" + aCommandSelectList.Length.ToString("00");
                        m_cTraceAxis.AddTrack(cAddSubCommand, strNewName, false, fSelectedTime);
                    }
                    else
                    {
                        Debug.LogWarningFormat("既に登録済みです。{0}", cSubCommand.m_strDisplayName);
                    }
                }
            }
        }

        /// <summary>
        /// ズーム設定
        /// </summary>
        /// <param name="fRate"></param>
        public void SetZoom(float fRate = 1f)
        {
            // Zoom is kept between 1 and 5, e.g. 5.2 becomes 5. The length is then re-applied so
            // the axes redraw.
            s_fZoomRate = Mathf.Clamp(fRate, 1f, 5f);
            SetPlayableTime(s_fPlayableTime);
        }

        /// <summary>
        /// ズーム率取得
        /// </summary>
        /// <returns></returns>
        static public float GetZoomRate()
        {
            return s_fZoomRate;
        }

        /// <summary>
        /// 再生可能時間取得
        /// </summary>
        /// <returns></returns>
        static public float GetPlayableTime()
        {
            return s_fPlayableTime;
        }

        static public bool IsPlaying()
        {
            return s_bPlaying;
        }

        static public float GetPlayingTimeNormal()
        {
            // Playing time as a fraction of the length; e.g. 1.5 s of 3 s gives 0.5.
            return s_fPlayingTime / s_fPlayableTime;
        }

        static public float GetPlayingTime()
        {
            return s_fPlayingTime;
        }

        static public KeyFrameData GetPlayKeyFrameData()
        {
            return s_cPlayKeyFrameData;
        }

    }
}
