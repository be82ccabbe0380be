/*
 * Captures the screen into a sprite, fades it in as an overlay and later fades it out. StartFadeIn
 * stops any fade-out, opens the part, and starts a coroutine that waits for the end of the frame.
 * PhotoRender then renders the enabled cameras into a render texture, copies the screen into a
 * Texture2D shown through a sprite, and calls UpdateUI so that the fade-in starts immediately.
 * UpdateUI advances the capture state until the fade-in stops, then reports eFADE_STOP.
 * StartFadeOut stops the fade-in and plays the fade-out. The textures and sprite are created on
 * the first capture and then reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// Screenコンポーネントフィルター
/// </summary>
public class UIScreenCaptureFilter : UIPartsBase
{
    public const int SCREEN_SIZE_UNDEFINE = -1;

    /// <summary>
    /// Size of the render texture, fixed at 512 by 512 regardless of the screen size.
    /// </summary>
    const int m_nRenderTextureWidth = 512;  //!< レンダースプライトテクスチャの横ピクセル数を指定
    const int m_nRenderTextureHeight = 512; //!< レンダースプライトテクスチャの縦ピクセル数を指定

    #region 変数宣言
    [SerializeField] private GameObject m_cFadeRootObj = null;

    private Image m_cImage = null;

    private bool m_bScreenShotMode = false;                 //!< スクリーンショットモード

    private enum EFADESTATE //写真のフェード状態
    {
        eNONE,          //何もない
        eFADE_STOP,     //フェード停止中
        eFADE_IN,       //フェードイン中
        eFADE_OUT       //フェードアウト動作中
    }

    /// <summary>
    /// Callers poll this through IsFadeStop, IsFadeInPlayAnim and IsFadeOutPlayAnim, and UpdateUI
    /// advances the capture states only while it is eFADE_IN.
    /// </summary>
    private EFADESTATE m_eFadeState = EFADESTATE.eNONE;     //写真が出来た時のフェード状態

    private Camera m_cPhotoCamera = null;                   //スクショ用カメラ
    private RenderTexture m_cPhotoRenderTex = null;         //スクショ用Render
    private Texture2D m_cPhotoTex2D = null;                 //スクショ用Texture
    private Sprite m_cPhotoSprite = null;                   //スクショ用Sprite

    private enum ESCREENSHOT_STATE
    {
        eMIN = 0,
        eNONE = eMIN,
        eSHOT_READY,
        eSHOT_END,
        eFADE_START,
        eEND,
        eMAX,
    }

    /// <summary>
    /// Progress of a capture: StartFadeIn sets eSHOT_READY, PhotoRender sets eSHOT_END, eFADE_START
    /// lasts while the fade-in plays, and eEND follows when it stops. The state stays at eEND until
    /// the next StartFadeIn.
    /// </summary>
    private ESCREENSHOT_STATE m_eScreenShotState = ESCREENSHOT_STATE.eMIN;  //現在のスクリーンショット状態

    private int m_nFadeInAnimHandle = -1;                           //フェードアニメハンドル
    private int m_nFadeOutAnimHandle = -1;                          //フェードアニメハンドル

    private int m_nLastScreenWidth = SCREEN_SIZE_UNDEFINE;// 解像度変更警告で使用
    private int m_nLastScreenHeight = SCREEN_SIZE_UNDEFINE;// 解像度変更警告で使用
    #endregion

    #region MonoBehaiviorメソッド

    //-------------------------------------------------
    //Start関数
    //-------------------------------------------------
    private void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eID_SCREENCAPTRUEFILTER, true);
        // The captured sprite is shown on the child Image_Screen00 under m_cFadeRootObj.
        m_cImage = UIUtility.GetComponent<Image>(m_cFadeRootObj.transform, "Image_Screen00");

        SetActive(false);
    }

    //-------------------------------------------------
    //毎フレーム呼ばれる関数
    //-------------------------------------------------
    protected override void UpdateUI()
    {
        //フェードイン
        if (m_eFadeState == EFADESTATE.eFADE_IN)
        {
            switch (m_eScreenShotState)
            {
            case ESCREENSHOT_STATE.eMIN:
                break;

            case ESCREENSHOT_STATE.eSHOT_READY:
                // 最初のシャッターが切り終わる前に描画

                //何もしない
                break;

            case ESCREENSHOT_STATE.eSHOT_END:
                // ▼写真のフェードが開始
                m_nFadeInAnimHandle = PlayAnimation("uianim_screencapturefilter_00_in");
                m_eScreenShotState = ESCREENSHOT_STATE.eFADE_START;
                break;

            case ESCREENSHOT_STATE.eFADE_START:
                // ▼アニメ再生中

                if (IsStopAnimation(m_nFadeInAnimHandle))
                {
                    //フェードが完了
                    StopAnimation(ref m_nFadeInAnimHandle);
                    m_nFadeInAnimHandle = -1;
                    m_eScreenShotState = ESCREENSHOT_STATE.eEND;
                    // eFADE_STOP makes IsFadeStop return true and stops UpdateUI from advancing
                    // any further.
                    m_eFadeState = EFADESTATE.eFADE_STOP;
                }
                break;

            case ESCREENSHOT_STATE.eEND:

                break;

            default:
                break;
            }
        }
    }

    //=========================================================================
    //
    //=========================================================================
    protected override void UpdateCloseUI(bool bChange)
    {
        if (bChange)
        {
            // Closing also reports eFADE_STOP, so IsFadeStop returns true both after a finished
            // fade-in and after a close.
            m_eFadeState = EFADESTATE.eFADE_STOP;
        }
    }

    //-------------------------------------------------
    //フェードが停止しているか
    //-------------------------------------------------
    public bool IsFadeStop()
    {
        return m_eFadeState == EFADESTATE.eFADE_STOP;
    }

    //-------------------------------------------------
    //フェードアニメーションを再生中
    //-------------------------------------------------
    public bool IsFadeInPlayAnim()
    {
        return m_eFadeState == EFADESTATE.eFADE_IN;
    }

    public bool IsFadeOutPlayAnim()
    {
        return m_eFadeState == EFADESTATE.eFADE_OUT;
    }

    //-------------------------------------------------
    //フェードアニメ開始
    //-------------------------------------------------
    public void StartFadeIn()
    {
        //フェードアウトアニメ停止
        if(m_nFadeOutAnimHandle != -1)
        {
            StopAnimation(ref m_nFadeOutAnimHandle);
            m_nFadeOutAnimHandle = -1;
        }

        // Opening and activating the part come before the capture is requested, so the overlay is
        // active when PhotoRender assigns the sprite.
        StartOpenUI();

        SetActive(true);

        // 撮影
        PhotoShot();

        // スクリーンショット準備完了
        m_eScreenShotState = ESCREENSHOT_STATE.eSHOT_READY;
        // フェードモードOn
        m_eFadeState = EFADESTATE.eFADE_IN;
    }

    //ダイアログのフェード開始(アニメ用の番号を渡す)
    public void StartFadeOut(int nAnimeID = 0)
    {
        //フェードインアニメ停止
        if (m_nFadeInAnimHandle != -1)
        {
            StopAnimation(ref m_nFadeInAnimHandle);
            m_nFadeInAnimHandle = -1;
        }

        // The fade-out animation starts after StartCloseUI, and the state stays eFADE_OUT until
        // the close update sets eFADE_STOP.
        StartCloseUI();

        m_nFadeOutAnimHandle = PlayAnimation("uianim_screencapturefilter_00_out");
        m_eFadeState = EFADESTATE.eFADE_OUT;
    }

    //-------------------------------------------------
    //スクリーンショット撮影
    //-------------------------------------------------
    public bool PhotoShot()
    {
        // The coroutine yields before it calls PhotoRender, so the eSHOT_READY that StartFadeIn
        // assigns after this call is already set when PhotoRender checks for it. The method
        // returns true whatever happens.
        StartCoroutine( PostRenderCoroutine() );
        return true;
    }

    //-------------------------------------------------
    //１フレーム後の描画まで待つコルーチン
    private IEnumerator PostRenderCoroutine()
    {
        // WaitForEndOfFrame resumes after every camera and the GUI have rendered the frame, which
        // is when ReadPixels can read the finished screen.
        yield return new WaitForEndOfFrame();
        PhotoRender();
    }

    //-------------------------------------------------
    //フレームバッファのイメージをスプライトに撮影
    private void PhotoRender()
    {
        Camera cCamera = null;
        bool bEnable = false;
        int nCameraNum = Camera.allCamerasCount;
        int nCameraIdx = 0;
        RenderTexture cTargetTexture = null;

        // A capture that StartFadeIn did not request is dropped; e.g. a PhotoShot call while the
        // state is eEND does nothing when the frame ends.
        if (m_eScreenShotState != ESCREENSHOT_STATE.eSHOT_READY)
        {
            return;
        }

        // スクリーンショットTexture2Dの初期化
        if (m_cPhotoTex2D == null)
        {
            // Sized to the screen at the first capture, in RGB24 without mipmaps, and kept for
            // later captures.
            m_cPhotoTex2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            m_cPhotoTex2D.name = "PhotoTex2D";
        }

        // スクリーンショットRenderTextureの初期化
        if (m_cPhotoRenderTex == null)
        {
            // A 512 by 512 ARGB32 render texture with a 24-bit depth buffer.
            m_cPhotoRenderTex = new RenderTexture(m_nRenderTextureWidth, m_nRenderTextureHeight, 24, RenderTextureFormat.ARGB32);
        }

        // すべてのカメラに対してレンダリングターゲットの切り替え
        for (nCameraIdx = 0; nCameraIdx < nCameraNum; ++nCameraIdx)
        {
            bEnable = false;

            cCamera = Camera.allCameras[nCameraIdx];

            //引数チェック
            if (cCamera != null)
            {
                if (cCamera.enabled == true)
                {
                    // The camera named CameraPhoto is left out of this pass.
                    if (cCamera.name != "CameraPhoto")
                    {
                        bEnable = true;
                    }
                }
            }

            if (bEnable == true)
            {
                //スクリーンサンプル用のカメラのターゲットをスクリーンショット用RenderTextureに変更
                cTargetTexture = cCamera.targetTexture;
                cCamera.targetTexture = m_cPhotoRenderTex;
                cCamera.Render();
                // Each camera gets its own target back immediately after its extra render, so its
                // normal rendering still goes where it did before.
                cCamera.targetTexture = cTargetTexture;
            }
        }

        // カメラの描画結果を フレームバッファ から Texture2D にコピー
        if (m_cPhotoTex2D != null)
        {
            //フレームバッファからテクスチャにコピー
            //切り取る範囲は画面サイズと同じにして、
            //切り取った結果を転送先Textureの0,0に描画する
            m_cPhotoTex2D.ReadPixels(new Rect(0.0f, 0.0f, Screen.width, Screen.height), 0, 0);
            //ピクセルの最終の色を確定(実際は切り取る範囲が小さくなるので確定する必要がある)
            m_cPhotoTex2D.Apply();
        }

        // 切り取ったスクリーンショット画像(NowPhoto)からスプライトを生成
        if (m_cPhotoSprite == null)
        {
            // The sprite is created once and covers the whole texture, with its pivot at the
            // centre. Later captures overwrite the pixels of the same texture, which this sprite
            // draws from.
            m_cPhotoSprite = Sprite.Create(m_cPhotoTex2D, new Rect(0.0f, 0.0f, m_cPhotoTex2D.width, m_cPhotoTex2D.height), new Vector2(0.5f, 0.5f));
            m_cPhotoSprite.name = "PhotoSprite";
        }

        if (m_cImage != null)
        {
            //コンポーネントにスプライトを追加
            m_cImage.sprite = m_cPhotoSprite;
            // Setting white leaves the captured pixels untinted.
            m_cImage.color = Color.white;
        }

        // キャプチャー終了
        m_eScreenShotState = ESCREENSHOT_STATE.eSHOT_END;
        // Calling UpdateUI here moves eSHOT_END straight on to the fade-in without waiting for the
        // next frame.
        UpdateUI();
    }

    #endregion
}
