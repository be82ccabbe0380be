/*
 * Base component for a UI part: it registers itself with UIScreenManager and gathers the canvases,
 * animations, buttons, selectables and localized items under its object. It then runs a per-frame
 * state machine through setup, open, update and close. StartSetupUI moves to eSETUP until
 * UpdateSetupUI reports done (eOPEN_WAIT). StartOpenUI plays the "_open" clips and waits in eOPEN
 * until every animation stops, then enters eUPDATE. StartCloseUI does the same with "_close" clips
 * and ends in eNONE. Subclasses plug in through the virtual hooks. Pointer events from the manager
 * are dropped while the screen is changing or the click lock is on, and the lock covers each open
 * and close phase.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPartsBase : MonoBehaviour
{
    /// <summary>
    /// Animation handles returned by the PlayAnimation overloads: -1 means nothing was played, and
    /// the handle-taking methods then do nothing, report stopped, or report length 0. A handle of 0
    /// addresses the animation on this object itself.
    /// </summary>
    protected const int UI_ANIMATION_UNDEFINE = -1;
    protected const int UI_ANIMATION_ROOT = 0;
    /// <summary>
    /// A child animation at list index i gets handle i + 1, and the handle methods read the child
    /// at index nHandle - 1. For example, the first child has handle 1 and the third has handle 3.
    /// </summary>
    private const int UI_ANIMATION_CHILD = 1;

    /// <summary>
    /// StartOpenUI and StartCloseUI test clip and state names with EndsWith against these suffixes.
    /// In each Animation, only the first match is played.
    /// </summary>
    private static readonly string ANIM_SUFFIX_OPEN = "_open";
    private static readonly string ANIM_SUFFIX_CLOSE = "_close";

    /// <summary>
    /// Current phase of the part; Update advances it each frame, and the Start* methods and
    /// StartConnect/EndConnect set it directly.
    /// </summary>
    public enum ESEQ_STATE
    {
        eNONE = 0,
        eSETUP,                             // セットアップ中
        eOPEN_WAIT,                         // 遷移待ち（アニメーション他が再生中でないこと保障）
        eOPEN,                              // 表示開始中
        eUPDATE,                            // 更新中
        eCONNECTION,                        // 接続中
        eCLOSE,                             // 非表示開始中
    };

    // UIのID
    UI.EUI_PARTS_ID m_ePartsID;

    // タイムスケール依存なら = true
    bool m_bTimeScaleDepend = false;

    /// <summary>
    /// These arrays are filled once by RegisterUI from the active children at that moment.
    /// SetRaycasterEnable reads m_acPartsButtonList without a null test, so RegisterUI must run
    /// before SetActive or StartSetupUI.
    /// </summary>
    UIPartsButton[]         m_acPartsButtonList            = null;
    Selectable[]            m_acPartsSelectableList        = null;
    UITextLocalize[]        m_aLocalizeTextList            = null;
    UIImageLanguageEnable[] m_aLanguageImageEnableList     = null;
    /// <summary>
    /// When true, every *Notify method and OnClick return without calling the subclass hook.
    /// </summary>
    bool                    m_bIsClickLock                 = false;

    /// <summary>
    /// Wraps the Animation on this object itself; IsExist tells whether one was found, and its
    /// handle is UI_ANIMATION_ROOT.
    /// </summary>
    private UIPartsAnimation m_cAnimationData = new UIPartsAnimation();             // リードするアニメーションデータ
    /// <summary>
    /// Animations on descendants only, since those on this object are skipped during setup; list
    /// order defines the child handles.
    /// </summary>
    private List<UIPartsAnimation> m_lstChildAnimationList = new List<UIPartsAnimation>();
    /// <summary>
    /// Canvas, GraphicRaycaster and CanvasGroup found on this object; the list below holds the same
    /// data for each Canvas found in the hierarchy.
    /// </summary>
    private UICanvasData m_cCanvasData = new UICanvasData();
    private List<UICanvasData> m_lstChildCanvasList = new List<UICanvasData>();

    /// <summary>
    /// Cached in RegisterUI; the parent is null when the parent transform is not a RectTransform,
    /// because the "as" cast yields null.
    /// </summary>
    protected RectTransform m_cParentTransform = null;
    protected RectTransform m_cTransform = null;
    protected GameObject m_cGameObject = null;
    protected string m_strName = null;
    /// <summary>
    /// World position saved by HidePerts and restored by ShowPerts.
    /// </summary>
    Vector3 m_vOriginPosition = GlobalParam.vZero;
    bool    m_bActive = false;                                      // アクティブ状態なら

    // 同じコンポーネントがあるか
    private UIPartsBase[] m_acSameComponents = null;
    /// <summary>
    /// True only when GetComponents returned null. Otherwise HidePerts and ShowPerts walk
    /// m_acSameComponents, which includes this instance itself.
    /// </summary>
    private bool          m_bSameComponentEmpty = false;
    /// <summary>
    /// Set and cleared by HidePerts/ShowPerts, including by a sibling component on the same object,
    /// so repeated hide or show calls return early.
    /// </summary>
    bool m_bHide = false;

    ESEQ_STATE m_eSeqBaseState      = ESEQ_STATE.eNONE;
    /// <summary>
    /// Holds the state that was active when StartConnect ran, so EndConnect can return to it.
    /// </summary>
    ESEQ_STATE m_ePreSeqBaseState   = ESEQ_STATE.eNONE;

    // 選択状態のとき鳴らすSEのID
    private SoundLabel.ESEID m_eSelectedSoundID = SoundLabel.ESEID.eID_NULL;

    /// <summary>
    /// Must be called by the subclass before the part is used, since it fills every cached list and
    /// reference. The realtime flag later passed to animation playback is the negation of
    /// bTimeScaleDepend, so the default true plays clips in scaled time.
    /// </summary>
    protected void RegisterUI(UI.EUI_PARTS_ID eParts, bool bTimeScaleDepend = true)
    {
        // ainm一応準備
        m_ePartsID = eParts;
        // Animations and canvases are rebuilt from the hierarchy as it is at this call; objects
        // added later are not seen.
        SetupAnimation();
        SetupCanvas();

        // 多言語化要テキスト
        m_aLocalizeTextList			= GetComponentsInChildren<UITextLocalize        >();
        // With default arguments, GetComponentsInChildren searches this object and its descendants
        // but skips inactive objects.
        m_aLanguageImageEnableList  = GetComponentsInChildren<UIImageLanguageEnable >();

        // パーツボタン
        m_acPartsSelectableList     = GetComponentsInChildren<Selectable>();
        m_acPartsButtonList         = GetComponentsInChildren<UIPartsButton>();

        // 同じコンポーネントがあるか
        m_acSameComponents = GetComponents<UIPartsBase>();
        // The array from GetComponents contains this instance too, so it is never empty here.
        m_bSameComponentEmpty = (m_acSameComponents == null);

        // Trans等を使うのでここでセットしとく
        m_cTransform = this.transform as RectTransform;
        m_cParentTransform = m_cTransform.parent as RectTransform;
        m_cGameObject = this.gameObject;
        m_strName = m_cGameObject.name;

        // Read each time an open or close clip starts and by PlayAnimation overloads without an
        // explicit realtime flag.
        m_bTimeScaleDepend = bTimeScaleDepend;

        // クリックロックOff
        m_bIsClickLock = false;

        // マネージャ登録
        UIScreenManager.RegisterUIParts(eParts, this);
    }

    /// <summary>
    /// Builds m_cCanvasData from this object's own components, and one UICanvasData per Canvas in
    /// the hierarchy. Because GetComponentsInChildren includes the object itself, a Canvas on this
    /// object appears both in m_cCanvasData and in the child list.
    /// </summary>
    private void SetupCanvas()
    {
        m_cCanvasData = new UICanvasData();

        // 自分についているCanvasの検索
        Canvas cCanvas = GetComponent<Canvas>();
        m_cCanvasData.m_cCanvas = cCanvas;
        m_cCanvasData.m_cRaycaster = GetComponent<GraphicRaycaster>();
        m_cCanvasData.m_cCanvasGroup = GetComponent<CanvasGroup>();
        // The flags record presence at setup time; SetRaycasterEnable and SetCanvasAlpha test them
        // instead of the component.
        m_cCanvasData.m_bIsRaycaster = (m_cCanvasData.m_cRaycaster != null);
        m_cCanvasData.m_bIsCanvasGroup = (m_cCanvasData.m_cCanvasGroup != null);

        // 子以下のCanvasを検索
        Canvas[] canvasList = this.gameObject.GetComponentsInChildren<Canvas>();
        for (int i = 0; i < canvasList.Length; i++)
        {
            UICanvasData cData = new UICanvasData();
            cData.m_cCanvas = canvasList[i];
            // Entries with a null Canvas are still added, with no raycaster or group and both
            // flags false.
            if (canvasList[i] != null)
            {
                cData.m_cCanvasGroup = canvasList[i].GetComponent<CanvasGroup>();
                cData.m_cRaycaster = canvasList[i].GetComponent<GraphicRaycaster>();
                cData.m_bIsRaycaster = (cData.m_cRaycaster != null);
                cData.m_bIsCanvasGroup = (cData.m_cCanvasGroup != null);
            }

            // The list is appended to here and is not cleared first.
            m_lstChildCanvasList.Add(cData);
        }
    }

    /// <summary>
    /// Recreates the root animation data and repopulates the child list from scratch, so handles
    /// from before a second call no longer refer to the same animations.
    /// </summary>
    private void SetupAnimation()
    {
        m_lstChildAnimationList.Clear();
        m_cAnimationData = new UIPartsAnimation();

        // 自分についているアニメーションの検索
        Animation cAnim     = GetComponent<Animation>();
        // Without an Animation here, m_cAnimationData stays empty and IsExist gates every root
        // operation.
        if (cAnim != null)
        {
            m_cAnimationData.Setup(cAnim);
        }

        // 子以下のアニメーションを検索
        Animation[] asAnimList = this.gameObject.GetComponentsInChildren<Animation>();
        for (int a = 0; a < asAnimList.Length; a++)
        {
            // 自分と一緒のは飛ばす
            if (asAnimList[a].gameObject == this.gameObject)
            {
                continue;
            }

            // 子アニメーションの登録
            UIPartsAnimation cData = new UIPartsAnimation();
            cData.Setup(asAnimList[a]);
            m_lstChildAnimationList.Add(cData);
        }
    }

    /// <summary>
    /// The subclass DestroyUI hook runs first, while the lists are still filled; then the lists are
    /// cleared and the part is removed from the manager.
    /// </summary>
    void OnDestroy()
    {
        DestroyUI();

        // ローカルリストDestroy
        m_lstChildCanvasList.Clear();
        m_lstChildAnimationList.Clear();

        // マネージャから登録削除
        UIScreenManager.UnregisterUIParts(m_ePartsID);
    }

    // ScreenDestroyコールバック
    protected virtual void DestroyUI()
    {

    }

    /// <summary>
    /// Unity only calls Update while the component is enabled, and SetActive toggles this.enabled,
    /// so an inactive part neither advances its state nor ticks its animations.
    /// </summary>
    void Update()
    {
        // シーケンス関係
        switch (m_eSeqBaseState)
        {
            // セットアップ
            case ESEQ_STATE.eSETUP:
                // Polled every frame while in eSETUP. With the default override returning true,
                // the part reaches eOPEN_WAIT on the first frame after StartSetupUI.
                if (UpdateSetupUI() == true)    // 開始待ち
                {
                    m_eSeqBaseState = ESEQ_STATE.eOPEN_WAIT;
                }
                break;

            // 開始待ち
            case ESEQ_STATE.eOPEN_WAIT:
                // Nothing happens here; the part stays put until StartOpenUI is called.
                break;

            // 開く
            case ESEQ_STATE.eOPEN:
                {
                    // アニメーション終了チェック
                    bool bIsEnd = true;

                    // Each child that has stopped gets Stop called; any child still playing keeps
                    // bIsEnd false for this frame.
                    for (int i = 0; i < m_lstChildAnimationList.Count; i++)
                    {
                        if (m_lstChildAnimationList[i].IsStop() == false)
                        {
                            bIsEnd = false;
                        }
                        else
                        {
                            // 停止させて終了とする。
                            m_lstChildAnimationList[i].Stop();
                        }
                    }

                    // With a root animation, both the root and all children must be stopped. For
                    // example, if the root has stopped but one child is still playing, the part
                    // stays in eOPEN. Without a root, only the children decide.
                    if (m_cAnimationData.IsExist() == true)
                    {
                        if (m_cAnimationData.IsStop() == true && bIsEnd == true)
                        {
                            // オープン完了
                            m_cAnimationData.Stop();
                            m_eSeqBaseState = ESEQ_STATE.eUPDATE;
                        }
                    }
                    else
                    {
                        if (bIsEnd == true)
                        {
                            // オープン完了
                            m_eSeqBaseState = ESEQ_STATE.eUPDATE;
                        }
                    }

                    // UpdateOpenUI runs on every eOPEN frame; the argument is true only on the
                    // frame the state has just moved to eUPDATE.
                    UpdateOpenUI((m_eSeqBaseState != ESEQ_STATE.eOPEN) ? true : false);

                    // 抜けたらクリックロック解除
                    if (m_eSeqBaseState != ESEQ_STATE.eOPEN)
                    {
                        // Releases the lock set by StartOpenUI, so clicks are accepted from
                        // eUPDATE on.
                        SetClickLock(false);
                    }
                }
                break;

            // 更新中
            case ESEQ_STATE.eUPDATE:

                // 更新処理呼び出し
                UpdateUI();

                // パーツフォーカスがこのパーツなら
                if (UIScreenManager.GetFocusParts() == GetPartsID())
                {
                    // マネージャから直接　EventSystem::current　を取ってくる
                    GameObject cGameObject = UIUtility.GetSelectedGameObject();
                    // Gamepad navigation runs only while the manager reports this part as focused
                    // and the event system has a selected object.
                    if (cGameObject != null)
                    {
                        Selectable cSelectable = null;
                        // The selected object is matched by instance ID against the Selectables
                        // cached in RegisterUI; a selection outside this part leaves cSelectable
                        // null and skips input.
                        for (int i = 0; i < m_acPartsSelectableList.Length; i++)
                        {
                            if (cGameObject.GetInstanceID() == m_acPartsSelectableList[i].gameObject.GetInstanceID())
                            {
                                cSelectable = m_acPartsSelectableList[i];
                                break;
                            }
                        }
                        if (cSelectable != null)
                        {
                            // 4人分からいれる
                            for (GamepadInput.GamePad.Index i = GamepadInput.GamePad.Index.Min; (int)i < 5; i++)
                            {
                                // Each pass points the input manager at one pad, from Index.Min up
                                // to the value 4. The first pad whose input leads to a click or a
                                // move ends the loop through a break, so one action at most is
                                // taken per frame.
                                ScrapDollInputManager.SetGamePadOperatorIndex(i);

                                // Decide is checked before any direction, and directions are
                                // checked left, right, up, down; only the first true branch is
                                // tried for each pad. If the Selectable has no Button, nothing
                                // happens and the next pad is checked.
                                if (ScrapDollInputManager.IsDecide(false))
                                {
                                    Button cButton = cSelectable.GetComponent<Button>();
                                    if(cButton != null)
                                    {
                                        // The break leaves only the pad loop; the switch case then
                                        // ends normally.
                                        cButton.onClick.Invoke();

                                        // 配列にアクセスしてるので無限ループからは抜ける
                                        break;
                                    }
                                }
                                // 左
                                else if (ScrapDollInputManager.IsHorizontalLeft())
                                {
                                    // A move happens only when the navigation target exists and is
                                    // interactable; otherwise the next pad is checked.
                                    if (cSelectable.navigation.selectOnLeft != null)
                                    {
                                        if (cSelectable.navigation.selectOnLeft.interactable == true)
                                        {
                                            cSelectable.navigation.selectOnLeft.Select();

                                            // SE未定義ならならさない
                                            if (m_eSelectedSoundID != SoundLabel.ESEID.eID_NULL)
                                            {
                                                // The select sound follows a successful move only;
                                                // eID_NULL turns it off.
                                                SoundManager.PlaySE(m_eSelectedSoundID, 0.0f);
                                            }
                                            break;
                                        }
                                    }
                                }
                                // 右
                                else if (ScrapDollInputManager.IsHorizontalRight())
                                {
                                    // Same rule as the left move, with selectOnRight.
                                    if (cSelectable.navigation.selectOnRight != null)
                                    {
                                        if (cSelectable.navigation.selectOnRight.interactable == true)
                                        {
                                            cSelectable.navigation.selectOnRight.Select();

                                            // SE未定義ならならさない
                                            if (m_eSelectedSoundID != SoundLabel.ESEID.eID_NULL)
                                            {
                                                SoundManager.PlaySE(m_eSelectedSoundID, 0.0f);
                                            }
                                            break;
                                        }
                                    }
                                }
                                // 上
                                else if (ScrapDollInputManager.IsVerticalUp())
                                {
                                    // Same rule as the left move, with selectOnUp.
                                    if (cSelectable.navigation.selectOnUp != null)
                                    {
                                        if (cSelectable.navigation.selectOnUp.interactable == true)
                                        {
                                            cSelectable.navigation.selectOnUp.Select();

                                            // SE未定義ならならさない
                                            if (m_eSelectedSoundID != SoundLabel.ESEID.eID_NULL)
                                            {
                                                SoundManager.PlaySE(m_eSelectedSoundID, 0.0f);
                                            }
                                            break;
                                        }
                                    }
                                }
                                // 下
                                else if (ScrapDollInputManager.IsVerticalDown())
                                {
                                    // Same rule as the left move, with selectOnDown.
                                    if (cSelectable.navigation.selectOnDown != null)
                                    {
                                        if (cSelectable.navigation.selectOnDown.interactable == true)
                                        {
                                            cSelectable.navigation.selectOnDown.Select();

                                            // SE未定義ならならさない
                                            if (m_eSelectedSoundID != SoundLabel.ESEID.eID_NULL)
                                            {
                                                SoundManager.PlaySE(m_eSelectedSoundID, 0.0f);
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                break;

            // 接続
            case ESEQ_STATE.eCONNECTION:
                // While connecting, only the hook runs; there are no animation checks and no
                // gamepad navigation until EndConnect restores the earlier state.
                UpdateConnectingUI();
                break;

            // 閉じる
            case ESEQ_STATE.eCLOSE:
                {
                    // アニメーション終了チェック
                    bool bIsEnd = true;
                    // Same completion test as eOPEN, but the finished state is eNONE, which
                    // IsClosed reports.
                    for (int i = 0; i < m_lstChildAnimationList.Count; i++)
                    {
                        if (m_lstChildAnimationList[i].IsStop() == false)
                        {
                            bIsEnd = false;
                        }
                        else
                        {
                            // 停止させて終了とする。
                            m_lstChildAnimationList[i].Stop();
                        }
                    }

                    if (m_cAnimationData.IsExist() == true)
                    {
                        if (m_cAnimationData.IsStop() == true && bIsEnd == true)
                        {
                            // クローズ完了
                            m_cAnimationData.Stop();
                            m_eSeqBaseState = ESEQ_STATE.eNONE;
                        }
                    }
                    else
                    {
                        if (bIsEnd == true)
                        {
                            // クローズ完了
                            m_eSeqBaseState = ESEQ_STATE.eNONE;
                        }
                    }

                    // UpdateCloseUI gets true only on the frame the part has just reached eNONE.
                    UpdateCloseUI((m_eSeqBaseState != ESEQ_STATE.eCLOSE) ? true : false);

                    // 抜けたらクリックロック解除
                    if (m_eSeqBaseState != ESEQ_STATE.eCLOSE)
                    {
                        // Releases the lock set by StartCloseUI.
                        SetClickLock(false);
                    }
                }
                break;
        }

        // 再生時間調整
        if (m_cAnimationData != null)
        {
            // 自分のアニメーションの再生
            if (m_cAnimationData.IsExist() == true)
            {
                // This runs every frame in any state. The root is ticked only when it exists, and
                // every child is ticked unconditionally.
                m_cAnimationData.UpdateRealtimeAnimation();
            }

            // 子以下のアニメーションの再生
            for (int i = 0; i < m_lstChildAnimationList.Count; i++)
            {
                m_lstChildAnimationList[i].UpdateRealtimeAnimation();
            }
        }
    }

    /// <summary>
    /// 更新UI関数
    /// </summary>
    protected virtual void UpdateUI()
    {
    }

    /// <summary>
    /// 接続中UI更新 
    /// </summary>
    protected virtual void UpdateConnectingUI()
    {
    }

    /// <summary>
    /// 開始UI更新
    /// </summary>
    protected virtual void UpdateOpenUI(bool bChange)
    {
    }

    /// <summary>
    /// 終了UI更新
    /// </summary>
    protected virtual void UpdateCloseUI(bool bChange)
    {
    }

    /// <summary>
    /// Setup中UI更新
    /// </summary>
    protected virtual bool UpdateSetupUI()
    {
        // Return false to stay in eSETUP; the override is polled again each frame.
        return true;
    }

    
    /// <summary>
    /// 初期化処理開始
    /// </summary>
    public void StartSetupUI()
    {
        // SetActive(true) comes first so canvases, buttons and this component are enabled and
        // Update can poll UpdateSetupUI. The state is set before Setup, so the Setup override
        // already sees eSETUP.
        SetActive(true);
        m_eSeqBaseState = ESEQ_STATE.eSETUP;
        Setup();
    }

    /// <summary>
    /// 表示開始
    /// </summary>
    public void StartOpenUI()
    {
        // 自身のアニメーションデータが初期化できているなら
        if (m_cAnimationData.IsExist())
        {
            // 最後再生
            Animation cAnimation = m_cAnimationData.GetAnimation();
            // Plays the first AnimationState whose name ends in "_open", by its clip name, from
            // time 0. For example, with states "panel_idle" and "panel_open", panel_open plays.
            foreach (AnimationState state in cAnimation)
            {
                if (state.name.EndsWith(ANIM_SUFFIX_OPEN))
                {
                    m_cAnimationData.Play(state.clip.name, 0.0f, !m_bTimeScaleDepend);
                    break;
                }
            }
        }

        // Each child plays its first clip ending in "_open"; a child with none is left as it is.
        for (int i = 0; i < m_lstChildAnimationList.Count; i++)
        {
            UIPartsAnimation.AnimationClipData[] aClipData = m_lstChildAnimationList[i].GetAnimationClipDataList();
            for (int nClip = 0; nClip < aClipData.Length; nClip++)
            {
                if (aClipData[nClip].m_strClipName.EndsWith(ANIM_SUFFIX_OPEN))
                {
                    m_lstChildAnimationList[i].Play(aClipData[nClip].m_strClipName, 0.0f, !m_bTimeScaleDepend);
                    break;
                }
            }
        }

        // SEをChoseにしとく
        m_eSelectedSoundID = SoundLabel.ESEID.eID_SE_CHOSE;

        // The lock stays on until Update sees every open animation stopped.
        SetClickLock(true);
        m_eSeqBaseState = ESEQ_STATE.eOPEN;

        RefleshLocalizeText();
        // Open is called last, after the state, lock and localized text are in place.
        Open();
    }

    /// <summary>
    /// 終了開始
    /// </summary>
    public void StartCloseUI()
    {
        // 自身のアニメーションデータが初期化できているなら
        if (m_cAnimationData.IsExist())
        {
            // 最後再生
            Animation cAnimation = m_cAnimationData.GetAnimation();
            // Same search as StartOpenUI, matching names ending in "_close".
            foreach (AnimationState state in cAnimation)
            {
                if (state.name.EndsWith(ANIM_SUFFIX_CLOSE))
                {
                    m_cAnimationData.Play(state.clip.name, 0.0f, !m_bTimeScaleDepend);
                    break;
                }
            }
        }

        for (int i = 0; i < m_lstChildAnimationList.Count; i++)
        {
            UIPartsAnimation.AnimationClipData[] aClipData = m_lstChildAnimationList[i].GetAnimationClipDataList();
            for(int nClip = 0; nClip < aClipData.Length; nClip++)
            {
                if(aClipData[nClip].m_strClipName.EndsWith(ANIM_SUFFIX_CLOSE) == true)
                {
                    m_lstChildAnimationList[i].Play(aClipData[nClip].m_strClipName, 0.0f, !m_bTimeScaleDepend);
                    break;
                }
            }
        }

        // The lock stays on until the close animations finish and the state reaches eNONE.
        SetClickLock(true);
        m_eSeqBaseState = ESEQ_STATE.eCLOSE;

        Close();
    }

    /// <summary>
    /// 接続中開始
    /// </summary>
    protected void StartConnect()
    {
        // A second StartConnect before EndConnect saves eCONNECTION itself, so a single EndConnect
        // then leaves the part in eCONNECTION.
        m_ePreSeqBaseState = m_eSeqBaseState;
        m_eSeqBaseState = ESEQ_STATE.eCONNECTION;
    }

    /// <summary>
    /// 接続終了
    /// </summary>
    protected void EndConnect()
    {
        // Without a prior StartConnect, the saved value is eNONE, and the part ends up reported as
        // closed.
        m_eSeqBaseState = m_ePreSeqBaseState;
        m_ePreSeqBaseState = ESEQ_STATE.eNONE;
    }

    /// <summary>
    /// 表示可能か（Setupが終わっているか）
    /// </summary>
    public bool IsSetuped()
    {
        // True only in eOPEN_WAIT, so it turns false again once StartOpenUI runs.
        return (m_eSeqBaseState == ESEQ_STATE.eOPEN_WAIT);
    }

    /// <summary>
    /// 押した時にManagerから直接呼び出される。
    /// </summary>
    public void OnPointerPressNotify(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType, int nSelectIndex)
    {
        // 画面遷移中は何もしない
        if (UIScreenManager.IsScreenChanging())
        {
            return;
        }

        // クリックロック中は何もしない
        if (m_bIsClickLock)
        {
            return;
        }

        // Reached only when no screen change is in progress and the click lock is off; every
        // Notify method and OnClick apply these same two checks.
        OnPointerPress(ref cEventData, eType, nSelectIndex);
    }

    /// <summary>
    /// 離した時にManagerから直接呼び出される。
    /// </summary>
    public void OnPointerUpNotify(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType, int nSelectIndex)
    {
        // 画面遷移中は何もしない
        if (UIScreenManager.IsScreenChanging())
        {
            return;
        }

        // クリックロック中は何もしない
        if (m_bIsClickLock)
        {
            return;
        }

        OnPointerUp(ref cEventData, eType, nSelectIndex);
    }

    // 長押し時にManagerから直接呼び出される。
    public void OnLongPressNotify(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType, int nSelectIndex)
    {
        // 画面遷移中は何もしない
        if (UIScreenManager.IsScreenChanging())
        {
            return;
        }

        // クリックロック中は何もしない
        if (m_bIsClickLock)
        {
            return;
        }

        OnLongPress(ref cEventData, eType, nSelectIndex);
    }

    public void OnPointerEnterNotify(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType, int nSelectIndex)
    {
        // 画面遷移中は何もしない
        if (UIScreenManager.IsScreenChanging())
        {
            return;
        }

        // クリックロック中は何もしない
        if (m_bIsClickLock)
        {
            return;
        }

        OnPointerEnter(ref cEventData, eType, nSelectIndex);
    }

    public void OnPointerExitNotify(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType, int nSelectIndex)
    {
        // 画面遷移中は何もしない
        if (UIScreenManager.IsScreenChanging())
        {
            return;
        }

        // クリックロック中は何もしない
        if (m_bIsClickLock)
        {
            return;
        }

        OnPointerExit(ref cEventData, eType, nSelectIndex);
    }

    // オンクリック受付
    public void OnClick(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType, int nSelectIndex)
    {
        // 画面遷移中は何もしない
        if (UIScreenManager.IsScreenChanging())
        {
            return;
        }

        // クリックロック中は何もしない
        if (m_bIsClickLock)
        {
            return;
        }

        // A non-negative index goes to the indexed hook, and a negative one such as -1 goes to the
        // plain click hook with no index.
        if (nSelectIndex >= 0)
        {
            OnButtonClickSelect(ref cEventData, eType, nSelectIndex);
        }
        else
        {
            OnButtonClick(ref cEventData, eType);
        }
    }

    // オンクリックDefault
    protected virtual void OnButtonClick(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType)
    {

    }

    protected virtual void OnButtonClickSelect(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType, int nIndex)
    {

    }

    // 押した
    protected virtual void OnPointerPress(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType, int nSelectIndex)
    {

    }

    // 離した
    protected virtual void OnPointerUp(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType, int nSelectIndex)
    {

    }

    // 長押し
    protected virtual void OnLongPress(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType, int nSelectIndex)
    {

    }

    // ポインタがはいってきた
    protected virtual void OnPointerEnter(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType, int nSelectIndex)
    {

    }

    // ポインタがでていった
    protected virtual void OnPointerExit(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType, int nSelectIndex)
    {

    }

    // クリックを禁止する。一時的にUIにクリック処理させたくない時用。
    protected void SetClickLock(bool bLock)
    {
        // Start*UI sets the lock and Update clears it when an open or close phase ends, so a
        // manual lock during those phases is overwritten then.
        m_bIsClickLock = bLock;
    }

    // タイムスケール依存設定を変更する。
    public void SetTimeScaleDepend(bool bTimeScaleDepend)
    {
        // Only clips started after this call use the new setting.
        m_bTimeScaleDepend = bTimeScaleDepend;
    }

    // アニメーションを再生する
    private int PlayAnimation_Inner(string strAnimName, float fTime, bool bRealtime)
    {
        // 親のアニメーションに存在するなら
        if (m_cAnimationData.IsExist() && m_cAnimationData.Contains(strAnimName))
        {
            // The root is searched first, so a name found in both the root and a child plays only
            // on the root.
            m_cAnimationData.Play(strAnimName, fTime, bRealtime);
            return UI_ANIMATION_ROOT;
        }

        // 子のアニメーションデータに存在するか
        for (int i = 0; i < m_lstChildAnimationList.Count; i++)
        {
            if (m_lstChildAnimationList[i].Contains(strAnimName))
            {
                // Only the first child holding the name plays. For example, a match at index 2
                // returns handle 3.
                m_lstChildAnimationList[i].Play(strAnimName, fTime, bRealtime);

                // 数字は子のindex+1
                return (i + UI_ANIMATION_CHILD);
            }
        }

        return UI_ANIMATION_UNDEFINE;
    }

    // アニメーションを再生する
    protected int PlayAnimation(string strAnimName)
    {
        // Starts at time 0, using realtime playback when the part does not follow the time scale.
        return PlayAnimation_Inner(strAnimName, 0.0f, !m_bTimeScaleDepend);
    }

    // アニメーションを再生する
    protected int PlayAnimation(string strAnimName, bool bRealtime)
    {
        return PlayAnimation_Inner(strAnimName, 0.0f, bRealtime);
    }

    // アニメーションを再生する
    protected int PlayAnimation(ref string strAttachName, string strAnimName)
    {
        // 子のアニメーションデータに存在するか
        for (int i = 0; i < m_lstChildAnimationList.Count; i++)
        {
            // This overload and the Transform one search children only, so they never return the
            // root handle.
            if (m_lstChildAnimationList[i].Contains(ref strAttachName, strAnimName))
            {
                m_lstChildAnimationList[i].Play(strAnimName, 0.0f, !m_bTimeScaleDepend);

                // 数字は子のindex+1
                return (i + UI_ANIMATION_CHILD);
            }
        }

        return UI_ANIMATION_UNDEFINE;
    }

    // アニメーションを再生する
    protected int PlayAnimation(Transform cAttachTrans, string strAnimName)
    {
        // 子のアニメーションデータに存在するか
        for (int i = 0; i < m_lstChildAnimationList.Count; i++)
        {
            if (m_lstChildAnimationList[i].Contains(ref cAttachTrans, strAnimName))
            {
                m_lstChildAnimationList[i].Play(strAnimName, 0.0f, !m_bTimeScaleDepend);

                // 数字は子のindex+1
                return (i + UI_ANIMATION_CHILD);
            }
        }

        return UI_ANIMATION_UNDEFINE;
    }

    // アニメーションを停止する
    protected void StopAnimation(ref int nHandle)
    {
        // The caller's handle is reset to UI_ANIMATION_UNDEFINE through ref, so later calls with
        // it do nothing or report stopped.
        if(nHandle == UI_ANIMATION_UNDEFINE)
        {
            return;
        }

        // インデックスが指定範囲なら
        if (nHandle == UI_ANIMATION_ROOT)
        {
            // 親のアニメーションが存在するなら
            if (m_cAnimationData.IsExist())
            {
                m_cAnimationData.Stop();
            }
        }
        else
        {
            // Any handle other than -1 and 0 is taken as a child handle; it must come from this
            // instance's PlayAnimation after the last SetupAnimation.
            m_lstChildAnimationList[nHandle - 1].Stop();
        }

        nHandle = UI_ANIMATION_UNDEFINE;
    }

    // 停止しているか
    protected bool IsStopAnimation(int nHandle)
    {
        if (nHandle == UI_ANIMATION_UNDEFINE)
        {
            return true;
        }

        // インデックスが指定範囲なら
        if (nHandle == UI_ANIMATION_ROOT)
        {
            // 親のアニメーションが存在するなら
            if (m_cAnimationData.IsExist())
            {
                return m_cAnimationData.IsStop();
            }
        }
        else
        {
            return m_lstChildAnimationList[nHandle - 1].IsStop();
        }

        // A root handle with no root animation also counts as stopped.
        return true;
    }

    // アニメーションの再生速度を調整する
    protected void SetAnimationSpeed(int nHandle, float fSpeed)
    {
        if (nHandle == UI_ANIMATION_UNDEFINE)
        {
            return;
        }

        // インデックスが指定範囲なら
        if (nHandle == UI_ANIMATION_ROOT)
        {
            // 親のアニメーションが存在するなら
            if (m_cAnimationData.IsExist())
            {
                m_cAnimationData.SetAnimSpeed(fSpeed);
            }
        }
        else
        {
            // Child handles index the list as nHandle - 1, the same mapping PlayAnimation used.
            m_lstChildAnimationList[nHandle - 1].SetAnimSpeed(fSpeed);
        }
    }

    // アニメーションのステータス調整
    public void SetAnimationEnable(bool bActive)
    {
        // 親のアニメーションが存在するなら
        if (m_cAnimationData.IsExist())
        {
            m_cAnimationData.SetEnable(bActive);
        }

        for (int i = 0; i < m_lstChildAnimationList.Count; i++)
        {
            // Toggled from SetActive, so animations are enabled and disabled together with the
            // canvases.
            if(m_lstChildAnimationList[i] != null)
            {
                m_lstChildAnimationList[i].SetEnable(bActive);
            }
        }
    }

    // 再生時間を取得する
    protected float GetAnimationLength(int nHandle)
    {
        if (nHandle == UI_ANIMATION_UNDEFINE)
        {
            return 0.0f;
        }

        // インデックスが指定範囲なら
        if (nHandle == UI_ANIMATION_ROOT)
        {
            // 親のアニメーションが存在するなら
            if (m_cAnimationData.IsExist())
            {
                return m_cAnimationData.GetLength();
            }
        }
        else
        {
            return m_lstChildAnimationList[nHandle - 1].GetLength();
        }

        // A root handle with no root animation reports length 0.
        return 0.0f;
    }

    // 再生時間を調整する
    protected void SetAnimationTime(int nHandle, float fTime)
    {
        if (nHandle == UI_ANIMATION_UNDEFINE)
        {
            return;
        }

        // インデックスが指定範囲なら
        if (nHandle == UI_ANIMATION_ROOT)
        {
            // 親のアニメーションが存在するなら
            if (m_cAnimationData.IsExist())
            {
                m_cAnimationData.SetAnimTime(fTime);
            }
        }
        else
        {
            // Child handle 1 sets the time on list entry 0.
            m_lstChildAnimationList[nHandle - 1].SetAnimTime(fTime);
        }
    }
    
    public bool IsOpened()
    {
        // False during eCONNECTION, even though the part is on screen.
        return m_eSeqBaseState == ESEQ_STATE.eUPDATE ? true : false;
    }

    public bool IsClosed()
    {
        // Also true before StartSetupUI has ever run, since eNONE is the initial state.
        return m_eSeqBaseState == ESEQ_STATE.eNONE ? true : false;
    }

    /// <summary>
    /// 表示開始 アニメーション終了で始まる。
    /// </summary>
    protected virtual void Open()
    {

    }

    /// <summary>
    /// 終了開始。アニメーション終了で終わる。
    /// </summary>
    protected virtual void Close()
    {

    }

    /// <summary>
    /// 初期化開始 内部でのチェックは必ずTrue　
    /// que内でのチェック用。表示とかは行わない。
    /// </summary>
    protected virtual void Setup()
    {

    }
    /// <summary>
    /// Enables or disables, in order, the canvases, then the raycasters and buttons, then the
    /// animations, then this component (which stops Update), and finally calls the hook. The flag
    /// is stored first, so IsActive already reflects the new value inside the hook.
    /// </summary>
    public void SetActive(bool bActive)
    {
        // ステータスを保持しとく
        m_bActive = bActive;

        // Canvasのステータス調整
        SetCanvasEnable(bActive);

        // Raycasterのステータス調整
        SetRaycasterEnable(bActive);

        // アニメーションステータス調整
        SetAnimationEnable(bActive);

        // 自身のアクティブ状態調整
        this.enabled = bActive;

        OnActiveChanged(bActive);
    }

    /// <summary>
    /// アクティブ状態が遷移した際に呼ばれます。
    /// </summary>
    protected virtual void OnActiveChanged(bool bActive)
    {

    }

    public UICanvasData GetCanvasData()
    {
        return m_cCanvasData;
    }

    /// <summary>
    /// Sets the root Canvas and each found Canvas; entries whose Canvas is null are skipped.
    /// </summary>
    public void SetCanvasEnable(bool bIsEnable)
    {
        // 子Canvasも調整
        if(m_cCanvasData.m_cCanvas != null)
        {
            m_cCanvasData.m_cCanvas.enabled = bIsEnable;
        }

        for (int i = 0; i < m_lstChildCanvasList.Count; i++)
        {
            if (m_lstChildCanvasList[i].m_cCanvas != null)
            {
                m_lstChildCanvasList[i].m_cCanvas.enabled = bIsEnable;
            }
        }
    }

    /// <summary>
    /// Only raycasters that were present at setup are touched. Every UIPartsButton is enabled or
    /// disabled as well, and on disable each one also has ReleasegPressed called.
    /// </summary>
    public void SetRaycasterEnable(bool bIsEnable)
    {
        // 子Raycasterも調整
        if (m_cCanvasData.m_bIsRaycaster && m_cCanvasData.m_cRaycaster != null)
        {
            m_cCanvasData.m_cRaycaster.enabled = bIsEnable;
        }

        for (int i = 0; i < m_lstChildCanvasList.Count; i++)
        {
            if (m_lstChildCanvasList[i].m_bIsRaycaster == true && m_lstChildCanvasList[i].m_cRaycaster != null)
            {
                m_lstChildCanvasList[i].m_cRaycaster.enabled = bIsEnable;
            }
        }

        // Button処理
        for (int i = 0; i < m_acPartsButtonList.Length; i++)
        {
            m_acPartsButtonList[i].enabled = bIsEnable;
        }

        if (bIsEnable == false)
        {
            for (int i = 0; i < m_acPartsButtonList.Length; i++)
            {
                m_acPartsButtonList[i].ReleasegPressed();
            }

        }
    }

    public void SetCanvasAlpha(float fAlpha)
    {
        // Clamps to the CanvasGroup range, so 1.5 becomes 1.0 and -0.2 becomes 0.0.
        fAlpha = Mathf.Clamp(fAlpha, 0.0f, 1.0f);

        // Only CanvasGroups found at setup are changed; a Canvas without one keeps its alpha.
        if (m_cCanvasData.m_bIsCanvasGroup)
        {
            m_cCanvasData.m_cCanvasGroup.alpha = fAlpha;
        }

        // 子CanvasGroupも調整
        for (int i = 0; i < m_lstChildCanvasList.Count; i++)
        {
            if (m_lstChildCanvasList[i].m_bIsCanvasGroup)
            {
                m_lstChildCanvasList[i].m_cCanvasGroup.alpha = fAlpha;
            }
        }
    }

    /// <summary>
    /// 内部のButtonプロセスを全部有効/無効にする。
    /// </summary>
    /// <param name="bEnable"></param>
    public void SetButtonProcessEnable(bool bEnable)
    {
        // Null only before RegisterUI has run.
        if (m_acPartsButtonList == null)
        {
            return;
        }

        for (int i = 0; i < m_acPartsButtonList.Length; i++)
        {
            m_acPartsButtonList[i].enabled = bEnable;
        }
    }

    public void SetButtonProcessEnable(Transform cParent,string strButtonName, bool bEnable)
    {
        if (m_acPartsButtonList == null)
        {
            return;
        }

        for (int i = 0; i < m_acPartsButtonList.Length; i++)
        {
            // Requires both the parent and the name to match, which tells apart same-named buttons
            // under different parents; every match is changed.
            if(m_acPartsButtonList[i].transform.parent == cParent && 
               m_acPartsButtonList[i].name == strButtonName)
            {
                m_acPartsButtonList[i].enabled = bEnable;
            }
        }
    }

    public void SetButtonProcessEnable(string strButtonName, bool bEnable)
    {
        if (m_acPartsButtonList == null)
        {
            return;
        }

        for (int i = 0; i < m_acPartsButtonList.Length; i++)
        {
            // Every button with this name is changed, whatever its parent.
            if (m_acPartsButtonList[i].name == strButtonName)
            {
                m_acPartsButtonList[i].enabled = bEnable;
            }
        }
    }

    /// <summary>
    /// StartOpenUI calls this on each open; other callers can use it to refresh after a language
    /// change.
    /// </summary>
    public void RefleshLocalizeText()
    {
        if (m_aLocalizeTextList != null)
        {
            for (int i = 0; i < m_aLocalizeTextList.Length; i++)
            {
                m_aLocalizeTextList[i].Refresh();
            }
        }
        if (m_aLanguageImageEnableList != null)
        {
            for (int i = 0; i < m_aLanguageImageEnableList.Length; i++)
            {
                m_aLanguageImageEnableList[i].Refresh();
            }
        }
    }

    /// <summary>
    /// Hides by moving the object to GlobalParam.s_vDisablePos3 instead of deactivating it. The
    /// saved position is copied to every UIPartsBase on the object, and each one, this instance
    /// included, gets its Hide hook and its hidden flag, so any of them can later call ShowPerts.
    /// </summary>
    public void HidePerts()
    {
        if (m_bHide) return;
        m_vOriginPosition = transform.position;
        transform.position = GlobalParam.s_vDisablePos3;

        // このコンポーネントが複数あるなら
        if (m_bSameComponentEmpty == false)
        {
            for (int i = 0; i < m_acSameComponents.Length; i++)
            {
                m_acSameComponents[i].m_vOriginPosition = m_vOriginPosition;
                m_acSameComponents[i].Hide();
                m_acSameComponents[i].m_bHide = true;
            }
        }
        // このコンポーネントのインスタンスが1つ
        else
        {
            Hide();
            m_bHide = true;
        }
    }
    public void ShowPerts()
    {
        if (!m_bHide) return;

        // Restores the position saved by HidePerts, then calls Show and clears the flag on every
        // UIPartsBase on the object.
        transform.position = m_vOriginPosition;
        if (m_bSameComponentEmpty == false)
        {
            for (int i = 0; i < m_acSameComponents.Length; i++)
            {
                m_acSameComponents[i].Show();
                m_acSameComponents[i].m_bHide = false;
            }
        }
        // このコンポーネントのインスタンスが1つ
        else
        {
            Show();
            m_bHide = false;
        }
    }

    /// <summary>
    /// Hook called by ShowPerts after the position is restored.
    /// </summary>
    protected virtual void Show()
    {

    }
    /// <summary>
    /// Hook called by HidePerts after the object is moved away.
    /// </summary>
    protected virtual void Hide()
    {

    }

    public bool IsHide()
    {
        return m_bHide;
    }

    public ESEQ_STATE GetBaseState()
    {
        return m_eSeqBaseState;
    }

    public bool IsActive()
    {
        return m_bActive;
    }

    public Transform GetTrans()
    {
        return m_cTransform;
    }
    public GameObject GetGameObject()
    {
        return m_cGameObject;
    }

    public string GetName()
    {
        return m_strName;
    }

    public UI.EUI_PARTS_ID GetPartsID()
    {
        return m_ePartsID;
    }

    /// <summary>
    /// 選択状態のとき鳴らすSEを設定
    /// SEなしはNONE
    /// </summary>
    public void SetSelectedSoundID(SoundLabel.ESEID eID)
    {
        // StartOpenUI resets this to eID_SE_CHOSE, so call it after opening; eID_NULL stops the
        // select sound.
        m_eSelectedSoundID = eID;
    }
}
