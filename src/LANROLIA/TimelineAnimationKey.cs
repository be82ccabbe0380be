/*
 * Drives one key marker on a timeline track. Setup binds it to its track and key data, stores the
 * focus and hover callbacks, and sizes a length bar, using the clip length when the track is a
 * character-motion track. Pointer down, enter and exit events are forwarded to those callbacks, so
 * Setup has to run before the key receives input. The bar width always goes through
 * TimelineTimeAxis. The getters hand the key data, owning track and curves to the code that saves
 * the timeline.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace LANROLIA
{
    /// <summary>
    /// トラック上の四角いキー
    /// </summary>
    public class TimelineAnimationKey : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// 選択されたときのイベント
        /// </summary>
        public delegate void OnFucus(TimelineAnimationKey cKey);

        /// <summary>
        /// マウスを乗せたときのイベント
        /// </summary>
        /// <param name="cKeyData">対象のキー</param>
        /// <param name="vPos">表示位置</param>
        /// <param name="bExit">通りぬけたかあげたか</param>
        public delegate void OnMouseOver(KeyFrameData cKeyData, Vector3 vPos, bool bExit);

        /// <summary>
        /// Replaced by the instance passed to Setup; the default only matters for a key that was
        /// never set up.
        /// </summary>
        [SerializeField]
        private KeyFrameData m_cKeyData = new KeyFrameData();

        private TrackBaseData m_cIncludeTrack = null;

        private OnFucus m_onFocus = null;

        private OnMouseOver m_onMouseOver = null;

        private Image m_cIconImage = null;

        private Image m_cLengthImage = null;

        public bool m_bPlayed = false;
        
        private float m_fLengthTime = 0f;

        private float m_fUnscaleLengthTime = 0f;
        
        //------------------------------------------------------------------------------------------------------

        public void Setup
        (
            TrackBaseData cTrack, 
            KeyFrameData cKeyData, 
            OnFucus onFocus, 
            OnMouseOver onMouseOver
        )
        {
            m_cIncludeTrack = cTrack;
            m_cKeyData = cKeyData;
            m_onFocus = onFocus;
            m_onMouseOver = onMouseOver;
            // Both children must exist under this object with these exact names, otherwise Find
            // returns null and GetComponent throws.
            m_cIconImage = transform.Find("Icon").GetComponent<Image>();
            m_cLengthImage = transform.Find("Length").GetComponent<Image>();

            switch (cTrack.m_eCommandType)
            {
                case ECOMMAND_TYPE.eCHARA_MOTION:
                    // Only character-motion keys take a length from their clip; e.g. a 1.5 second
                    // clip gives a bar spanning 1.5 seconds on the time axis, while every other
                    // command type gets a zero-width bar.
                    AnimationClip cClip = TimelineCommandCharaMotion.GetClip(cKeyData.m_strAnimationClipName);
                    this.SetLength(cClip.length);
                    break;

                default:
                    this.SetLength(0f);
                    break;
            }

        }

        //------------------------------------------------------------------------------------------------------
        /// <summary>
        /// 選択状態の切り換え
        /// </summary>
        public void SetFocus(bool bFocus)
        {
            // Red marks the focused key, black every other one; the caller decides which key gets
            // true.
            m_cIconImage.color = bFocus ? Color.red : Color.black;
        }

        //------------------------------------------------------------------------------------------------------

        public void OnPointerDown(PointerEventData eventData)
        {
            // Invoked without a null check, so the focus callback from Setup must be set.
            m_onFocus(this);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The pointer's screen position goes out with bExit false on entering and true on
            // leaving, so one callback handles both showing and hiding.
            m_onMouseOver(m_cKeyData, eventData.position, false);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            m_onMouseOver(m_cKeyData, eventData.position, true);
        }

        // 使わない
        public void OnDrag(PointerEventData eventData) { }
        public void OnEndDrag(PointerEventData eventData) { }

        private void Update()
        {
            // 停止中は動かない
            if (!TimelinePlayableMenu.IsPlaying())
            {
                return;
            }
        }
        
        

        /// <summary>
        /// 横幅更新
        /// </summary>
        public void RefreshLength()
        {
            // Feeds the stored length back through SetLength so the width is recomputed from the
            // current time axis.
            this.SetLength(m_fLengthTime);
        }

        /// <summary>
        /// 横幅を設定
        /// </summary>
        public void SetLength(float fTime)
        {
            // The converted time is what gets stored, and RefreshLength reuses it.
            m_fLengthTime = TimelineTimeAxis.CalcSpecifyTime(fTime);

            float fWidth = TimelineTimeAxis.CalcPlayableTimeWidth(m_fLengthTime);
            // Height is fixed at 10; only the width follows the time.
            float fHeight = 10f;
            m_cLengthImage.rectTransform.sizeDelta = new Vector2(fWidth, fHeight);
        }

        //------------------------------------------------------------------------------------------------------
        // 再生位置
        //------------------------------------------------------------------------------------------------------
        /// <summary>
        /// 再生位置を戻す
        /// </summary>
        public void PlayTimeline()
        {
            m_fUnscaleLengthTime = 0f;
        }

        /// <summary>
        /// 再生位置を止める
        /// </summary>
        public void StopTimeline()
        {
        }

        /// <summary>
        /// キーフレームのデータを返す
        /// </summary>
        /// <returns>キーフレームのデータ</returns>
        public KeyFrameData GetKeyData()
        {
            return m_cKeyData;
        }

        /// <summary>
        /// 自分が所属しているトラックのデータを返す
        /// </summary>
        public TrackBaseData GetIncludeTrack()
        {
            return m_cIncludeTrack;
        }
        //------------------------------------------------------------------------------------------------------
        // AnimationCurve取り出し
        //------------------------------------------------------------------------------------------------------
        /// <summary>
        /// カーブを返す
        /// </summary>
        /// <param name="nIndex">カーブインデックス</param>
        public AnimationCurve GetAnimationCurve(int nIndex)
        {
            // The index is used directly, so it must lie within the key data's curve collection.
            return m_cKeyData.m_acAnimationCurve[nIndex];
        }
    }

}
