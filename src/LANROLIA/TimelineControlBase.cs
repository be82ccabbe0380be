/*
 * Base MonoBehaviour for timeline actor controllers. Subclasses register themselves under a
 * command type in a static table, and other code finds them through GetInstance. The class also
 * holds interpolation helpers that move a Vector3 or float from a start value to a target over
 * time while the timeline plays. It adds track lookups and a set of virtual actions whose base
 * bodies do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LANROLIA {
    public class TimelineControlBase : MonoBehaviour {

        // 各アクターのクラスを取得する用
        // あまり好ましくないりくえすと
        private static Dictionary<ECOMMAND_TYPE, TimelineControlBase> s_dicControlTable = new Dictionary<ECOMMAND_TYPE, TimelineControlBase>();

        public TimelineControlBase() {
        }

        /// <summary>
        /// Keeps the first live controller registered for a type; a second one is rejected with an
        /// error log and the first stays.
        /// </summary>
        protected void RegisterControl<T>(ECOMMAND_TYPE eType, T cThis) where T : TimelineControlBase {
            // The == null test uses Unity's object comparison, so a slot held by a destroyed
            // controller counts as free and can be reused.
            if (!s_dicControlTable.ContainsKey(eType) || s_dicControlTable[eType] == null) {
                s_dicControlTable[eType] = cThis;
            } else {
                Debug.LogErrorFormat("[RegisterControl]既に登録されています。{0}", eType);
            }
        }
        public static TimelineControlBase GetInstance(ECOMMAND_TYPE eType) {
            // An unregistered type yields null instead of throwing.
            if (!s_dicControlTable.ContainsKey(eType)) {
                return null;
            }
            return s_dicControlTable[eType];
        }
        public static T GetInstance<T>(ECOMMAND_TYPE eType) where T : TimelineControlBase {
            if (!s_dicControlTable.ContainsKey(eType)) {
                return null;
            }
            // The as cast yields null when the registered controller is not of type T.
            return s_dicControlTable[eType] as T;
        }

        // 角度の補間
        protected Vector3? GetLerpAngle(ref Vector3Lerp cData) {

            // Returns null while the timeline is not playing, and cData is left untouched.
            if (!TimelinePlayableMenu.IsPlaying()) {
                return null;
            }

            // Interpolates only while a positive start time is set; otherwise it returns null.
            if (cData.m_fStartTime > 0) {

                float fDeltaTime = Time.time - cData.m_fStartTime;
                // Once the elapsed time passes the duration, it returns the exact target and
                // replaces cData with a new Vector3Lerp through ref, which ends this
                // interpolation.
                if (fDeltaTime > cData.m_fChangeTime) {
                    // もう補間が終わったなら戻す
                    Vector3 vRet = cData.m_vNext;
                    cData = new Vector3Lerp();
                    return vRet;
                }

                // The rate goes from 0 to 1 over the duration: a start of 10.0, a current time of
                // 10.5 and a change time of 2 give 0.25.
                float fRate = fDeltaTime / cData.m_fChangeTime;
                float fRateX = fRate;
                float fRateY = fRate;
                float fRateZ = fRate;
                // Optional curves reshape the rate per axis; the array needs at least three
                // curves, used for x, y and z in that order.
                if (cData.m_cCurve != null) {
                    fRateX = cData.m_cCurve[0].Evaluate(fRate);
                    fRateY = cData.m_cCurve[1].Evaluate(fRate);
                    fRateZ = cData.m_cCurve[2].Evaluate(fRate);
                }

                // LerpAngle takes the shorter way around, so going from 350 to 10 degrees at rate
                // 0.5 gives 360, not 180.
                float fAngleX = Mathf.LerpAngle(cData.m_vStart.x, cData.m_vNext.x, fRateX);
                float fAngleY = Mathf.LerpAngle(cData.m_vStart.y, cData.m_vNext.y, fRateY);
                float fAngleZ = Mathf.LerpAngle(cData.m_vStart.z, cData.m_vNext.z, fRateZ);

                return new Vector3(fAngleX, fAngleY, fAngleZ);
            }

            return null;
        }
        // 座標？の補間
        protected static Vector3? GetLerp(ref Vector3Lerp cData) {

            if (!TimelinePlayableMenu.IsPlaying()) {
                return null;
            }

            if (cData.m_fStartTime > 0) {

                // Uses the same timing and reset rules as GetLerpAngle, but blends positions
                // linearly instead of by angle.
                float fDeltaTime = Time.time - cData.m_fStartTime;
                if (fDeltaTime > cData.m_fChangeTime) {
                    // もう補間が終わったなら戻す
                    Vector3 vRet = cData.m_vNext;
                    cData = new Vector3Lerp();
                    return vRet;
                }

                float fRate = fDeltaTime / cData.m_fChangeTime;
                float fRateX = fRate;
                float fRateY = fRate;
                float fRateZ = fRate;

                // Curves are indexed 0 to 2 for x, y and z, as in the angle version.
                if (cData.m_cCurve != null) {
                    fRateX = cData.m_cCurve[0].Evaluate(fRate);
                    fRateY = cData.m_cCurve[1].Evaluate(fRate);
                    fRateZ = cData.m_cCurve[2].Evaluate(fRate);
                }

                // Mathf.Lerp clamps the rate to 0..1, so a curve that overshoots 1 stops at the
                // target; going from 0 to 4 at rate 0.25 gives 1.
                float fPosX = Mathf.Lerp(cData.m_vStart.x, cData.m_vNext.x, fRateX);
                float fPosY = Mathf.Lerp(cData.m_vStart.y, cData.m_vNext.y, fRateY);
                float fPosZ = Mathf.Lerp(cData.m_vStart.z, cData.m_vNext.z, fRateZ);

                return new Vector3(fPosX, fPosY, fPosZ);
            }
            return null;
        }
        // 座標？の補間
        protected static float? GetLerpFloat(ref FloatLerp cData) {

            if (!TimelinePlayableMenu.IsPlaying()) {
                return null;
            }

            // Same flow for a single float, with one optional curve instead of three.
            if (cData.m_fStartTime > 0) {

                float fDeltaTime = Time.time - cData.m_fStartTime;
                // Past the duration it returns m_fNext and replaces cData with a new FloatLerp.
                if (fDeltaTime > cData.m_fChangeTime) {
                    // もう補間が終わったなら戻す
                    float fRet = cData.m_fNext;
                    cData = new FloatLerp();
                    return fRet;
                }

                float fRate = fDeltaTime / cData.m_fChangeTime;

                if (cData.m_cCurve != null) {
                    fRate = cData.m_cCurve.Evaluate(fRate);
                }

                // Going from 1 to 3 at rate 0.5 gives 2; the rate is clamped to 0..1.
                float fValue = Mathf.Lerp(cData.m_fStart, cData.m_fNext, fRate);
                return fValue;
            }

            return null;
        }

        /// <summary>
        /// A behaviour track takes its name from the actor track it links to; any other track uses
        /// its own name.
        /// </summary>
        protected static string GetActorTrackName(TrackBaseData cTrack) {
            string strTrackName = string.Empty;

            if (cTrack.m_bBehaviour) {
                // The m_bBehaviour flag decides the cast, so the object must really be a
                // TrackBehaviourData.
                TrackBehaviourData cBehaviour = cTrack as TrackBehaviourData;
                strTrackName = cBehaviour.m_cActorTrack.m_strTrackName;
            } else {
                strTrackName = cTrack.m_strTrackName;
            }

            return strTrackName;
        }
        /// <summary>
        /// Returns a behaviour track's linked actor track, or else the track itself as a
        /// TrackActorData, which is null when the track is not one.
        /// </summary>
        protected static TrackActorData GetActorTrack(TrackBaseData cTrack) {
            if (cTrack.m_bBehaviour) {
                TrackBehaviourData cBehaviour = cTrack as TrackBehaviourData;
                return cBehaviour.m_cActorTrack;
            } else {
                TrackActorData cActorTrack = cTrack as TrackActorData;
                return cActorTrack;
            }
        }

        // 再生
        public virtual void PlayAnimation(TrackBehaviourData cTrack, string strClipName) {

        }
        // 移動設定
        public virtual void SetMovePosition(TrackBehaviourData cTrack, Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null) {

        }
        // スケール設定
        public virtual void SetMoveScale(TrackBehaviourData cTrack, Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null) {

        }
        // 回転設定
        public virtual void SetMoveAngle(TrackBehaviourData cTrack, Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null) {

        }
        // アクティブ設定
        public virtual void SetActive(TrackBehaviourData cTrack, bool bActive) {

        }

        /// <summary>
        /// The base version returns null, so callers get no transform unless a subclass overrides
        /// it.
        /// </summary>
        public virtual Transform GetTrans(TrackBaseData cTrack) {
            return null;
        }

        // 削除
        public virtual void DeleteActor(TrackActorData cActor) {

        }

        // 全削除
        public virtual void AllDeleteActor() {

        }

        // 再生
        public virtual void PlayTimeline() {

        }

        // 停止
        public virtual void StopTimeline() {

        }

        // ポーズ停止
        public virtual void PauseTimeline() {

        }

        // 再生
        public virtual void ReplayTimeline() {

        }

        /// <summary>
        /// The base version returns null for any actor.
        /// </summary>
        public virtual GameObject GetTrackActorFromGameObject(TrackActorData cActor) {
            return null;
        }
    }
}
