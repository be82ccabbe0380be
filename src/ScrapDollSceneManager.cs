/*
 * Runs full scene changes, additive loads and unloads through one manager instance, whose static
 * entry points return false or a default when no instance exists. ChangeScene stores a
 * LoadSceneData and restarts a per-frame sequence: release the current SceneObject, start the load
 * on the shared SceneLoader, wait until the scene is loaded and a new SceneObject has been
 * registered through SetSceneObject, then call OnLoadedScene. AdditiveLoad and UnloadScene start
 * their own loader at once and queue an entry that Update polls by scene name. Each request raises
 * m_bIsLoading, and Update lowers it once both queues are empty and the shared loader is idle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// シーン管理
/// </summary>
public class ScrapDollSceneManager : ManagerBase<ScrapDollSceneManager>
{
    /// <summary>
    /// Steps of a full scene change in the order Update walks them; eFINISH does nothing and stays
    /// until the next ChangeScene.
    /// </summary>
    private enum ESTATE
    {
        eNONE,
        eSTART_CHANGE_SCENE,
        eCHANGE_SCENE,
        eSCENE_LOAD,
        eSCENE_SETUP,
        eFINISH,
    }

    /// <summary>
    /// Set true by ChangeScene, AdditiveLoad and UnloadScene, and cleared only at the end of Update
    /// when nothing is queued and the shared loader reports it is not loading.
    /// </summary>
    private bool m_bIsLoading;

    /// <summary>
    /// シーンローダー
    /// </summary>
    private SceneLoader m_cChangeSceneLoader = new SceneLoader();

    /// <summary>
    /// Current step of the scene-change sequence; ChangeScene sets it from outside Update, and each
    /// handler moves it one step on.
    /// </summary>
    private UtilSequence<ESTATE> m_eState = new UtilSequence<ESTATE>();

    /// <summary>
    /// 加算用
    /// </summary>
    private List<LoadSceneData> m_lstAddtiveLoadSceneList = new List<LoadSceneData>();

    /// <summary>
    /// Pending unloads; an entry is dropped once its scene can no longer be found by name.
    /// </summary>
    private List<LoadSceneData> m_lstUnloadSceneList = new List<LoadSceneData>();

    /// <summary>
    /// 遷移先
    /// </summary>
    private LoadSceneData m_cLoadSceneData;

    /// <summary>
    /// Object of the active scene, registered by SetSceneObject; it is cleared when a change
    /// starts, and its reappearance is what lets the sequence continue.
    /// </summary>
    private SceneObject m_cCurrentSceneObject;

    /// <summary>
    /// Stays eNONE until the first change reaches the loaded check.
    /// </summary>
    SceneDefine.ESCENE m_eCurrentSceneType = SceneDefine.ESCENE.eNONE;

    public override EMANAGER_TYPE ManagerType()
    {
        return EMANAGER_TYPE.eSCENE;
    }

    /// <summary>
    /// 毎フレーム更新
    /// </summary>
    private void Update()
    {
        // 状態遷移。
        switch (m_eState.GetSequence())
        {
            // シーンチェンジ開始
            case ESTATE.eSTART_CHANGE_SCENE:
                {
                    UpdateStartChangeScene();
                    break;
                }

            // シーンチェンジ
            case ESTATE.eCHANGE_SCENE:
                {
                    UpdateChangeScene();
                    break;
                }

            // シーンのロード
            case ESTATE.eSCENE_LOAD:
                {
                    UpdateSceneLoad();
                    break;
                }

            // シーンの切り替え
            case ESTATE.eSCENE_SETUP:
                {
                    UpdateNewSceneSetup();
                    break;
                }

            // 完了
            case ESTATE.eFINISH:
                {
                    break;
                }

        }

        // Ticked every frame whatever the step, so a load started in an earlier step keeps
        // progressing.
        m_cChangeSceneLoader.Update();

        UpdateAddtiveSceneLoad();
        UpdateUnloadScene();

        // Both queues and the shared loader must be idle at once; one pending additive load keeps
        // IsLoading true.
        if (m_lstAddtiveLoadSceneList.Count == 0 &&
            m_lstUnloadSceneList.Count == 0 &&
            m_cChangeSceneLoader.IsLoading() == false)
        {
            m_bIsLoading = false;
        }
    }

    /// <summary>
    /// シーン切り替え 開始
    /// </summary>
    private void UpdateStartChangeScene()
    {
        // 初回
        if (!m_eState.GetSequenceInit())
        {
            m_eState.SetSequenceInit(true);
        }

        // Releasing here and nulling the field means the loaded check below waits until the new
        // scene registers its own object.
        if (m_cCurrentSceneObject != null)
        {
            m_cCurrentSceneObject.OnReleaseScene();
            m_cCurrentSceneObject = null;
        }

        m_eState.ChangeSequence(ESTATE.eCHANGE_SCENE);
    }

    /// <summary>
    /// シーン切り替え
    /// </summary>
    private void UpdateChangeScene()
    {
        // 初回
        if (!m_eState.GetSequenceInit())
        {
            m_eState.SetSequenceInit(true);
        }

        // Relies on m_cLoadSceneData set by ChangeScene; the load is started once, and the step
        // then moves straight to waiting.
        if (m_cLoadSceneData.m_bAsync == true)
        {
            // 非同期で飛ばす場合
            ManagerBase<ScrapDollSceneManager>.Instance.m_cChangeSceneLoader.ChangeSceneAsync(m_cLoadSceneData.m_strSceneName, ChangeSceneAsyncCompleted);
        }
        else
        {
            // 同期
            ManagerBase<ScrapDollSceneManager>.Instance.m_cChangeSceneLoader.ChangeScene(m_cLoadSceneData.m_strSceneName);
        }

        m_eState.ChangeSequence(ESTATE.eSCENE_LOAD);
    }

    /// <summary>
    /// シーンのロード完了まで待機
    /// </summary>
    private void UpdateSceneLoad()
    {
        // 初回
        if (!m_eState.GetSequenceInit())
        {
            m_eState.SetSequenceInit(true);
        }

        // The handle from ChangeScene is a default Scene and so invalid, so it is looked up by
        // name each frame until Unity knows the scene, and only on a later frame is isLoaded
        // tested.
        if (!m_cLoadSceneData.m_cScene.IsValid())
        {
            m_cLoadSceneData.m_cScene = SceneManager.GetSceneByName(m_cLoadSceneData.m_strSceneName);
        }

        else if (m_cLoadSceneData.m_cScene.isLoaded)
        {
            // Being loaded is not enough: the sequence also waits until SetSceneObject has put a
            // new object here after the release in the first step.
            if (m_cCurrentSceneObject != null)
            {
                m_eCurrentSceneType = m_cLoadSceneData.m_eSceneType;

                m_eState.ChangeSequence(ESTATE.eSCENE_SETUP);
            }
        }
    }

    /// <summary>
    /// 新しい情報のセットアップ
    /// </summary>
    private void UpdateNewSceneSetup()
    {
        // 初回
        if (!m_eState.GetSequenceInit())
        {
            m_eState.SetSequenceInit(true);
        }

        // After the type is recorded, the load data is cleared, so the change steps cannot run
        // again until another ChangeScene supplies new data.
        m_eCurrentSceneType = m_cLoadSceneData.m_eSceneType;

        // 情報を一旦削除
        m_cLoadSceneData = null;

        // シーンのセットアップ
        this.m_cCurrentSceneObject.OnLoadedScene();

        // 完了
        m_eState.ChangeSequence(ESTATE.eFINISH);
    }

    private void UpdateAddtiveSceneLoad()
    {
        // Ticks each queued entry's own loader and drops at most one finished entry per frame.
        for(int i = 0; i < this.m_lstAddtiveLoadSceneList.Count; ++i)
        {
            LoadSceneData cLoadSceneData = this.m_lstAddtiveLoadSceneList[i];
            // Every entry created by AdditiveLoad has this flag set, so all queued entries are
            // polled.
            if(cLoadSceneData.m_bLoading)
            {
                cLoadSceneData.m_cLoader.Update();
                if(!cLoadSceneData.m_cScene.IsValid())
                {
                    cLoadSceneData.m_cScene = SceneManager.GetSceneByName(cLoadSceneData.m_strSceneName);
                }
                else if(cLoadSceneData.m_cScene.isLoaded)
                {
                    // The break keeps the index valid after RemoveAt; entries after it get no
                    // update until the next frame.
                    this.m_lstAddtiveLoadSceneList.RemoveAt(i);
                    break;
                }
            }
        }
    }

    private void UpdateUnloadScene()
    {
        for(int i = 0; i < this.m_lstUnloadSceneList.Count; ++i)
        {
            LoadSceneData cLoadSceneData = this.m_lstUnloadSceneList[i];
            if(cLoadSceneData.m_bLoading)
            {
                cLoadSceneData.m_cLoader.Update();

                // The handle is fetched again every frame, so it turns invalid once the scene is
                // no longer found by name, which marks the unload as done.
                cLoadSceneData.m_cScene = SceneManager.GetSceneByName(cLoadSceneData.m_strSceneName);
                if(!cLoadSceneData.m_cScene.IsValid())
                {
                    this.m_lstUnloadSceneList.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// シーンを切り替えていいかどうか 
    /// </summary>
    /// <returns></returns>
    public static bool IsChangeSceneOK()
    {
        // True when no instance exists, since IsLoading then returns false.
        return !IsLoading();
    }

    /// <summary>
    /// 切り替え中かどうか
    /// </summary>
    /// <returns></returns>
    public static bool IsLoading()
    {
        if (IsInstance == true)
        {
            return Instance.m_bIsLoading;
        }

        return false;
    }

    /// <summary>
    /// ロードシーンを取得
    /// </summary>
    /// <returns></returns>
    public static SceneDefine.ESCENE GetCurrentScene()
    {
        if (IsInstance == false)
        {
            return SceneDefine.ESCENE.eNONE;
        }

        return Instance.m_eCurrentSceneType;
    }

    /// <summary>
    /// シーンを直接切り替える
    /// </summary>
    /// <param name="eScene"></param>
    /// <param name="bAsync"></param>
    /// <returns></returns>
    public static bool ChangeScene(SceneDefine.ESCENE eScene, bool bAsync = true)
    {
        if (IsInstance == false)
        {
            return false;
        }

        string strSceneName = GetSceneName(eScene);

        // Replaces any pending request, and the default Scene handle makes UpdateSceneLoad look
        // the scene up by name.
        Instance.m_cLoadSceneData = new LoadSceneData
        {
            m_bAsync = bAsync,
            m_cScene = new Scene(),
            m_strSceneName = strSceneName,
            m_eSceneType = eScene,
        };

        Instance.m_bIsLoading = true;

        // Restarts the sequence from its first step even if a change is already under way.
        Instance.m_eState.ChangeSequence(ESTATE.eSTART_CHANGE_SCENE);

        return true;
    }

    /// <summary>
    /// シーン切り替え非同期処理が終了した際に呼ばれる処理
    /// </summary>
    /// <param name="cAsync">非同期処理に用いたAsyncOperation</param>
    static void ChangeSceneAsyncCompleted(AsyncOperation cAsync)
    {
        // 非同期処理が完了していれば
        if (cAsync.isDone == true)
        {
            // シーンの読み込みが終了次第有効化（表示）する設定
            cAsync.allowSceneActivation = true;
        }
    }

    /// <summary>
    /// 加算でシーンをロードする
    /// </summary>
    /// <param name="eScene"></param>
    /// <param name="bAsync"></param>
    /// <returns></returns>
    public static bool AdditiveLoad(SceneDefine.ESCENE eScene, bool bAsync = false)
    {
        // The enum value must be a valid index into SceneDefine.SCENE_NAME_TBL.
        string strSceneName = GetSceneName(eScene);
        return AdditiveLoad(strSceneName, bAsync);
    }

    /// <summary>
    /// 加算でシーンをロードする
    /// </summary>
    /// <param name="strSceneName"></param>
    /// <param name="bAsync"></param>
    /// <returns></returns>
    public static bool AdditiveLoad(string strSceneName, bool bAsync = false)
    {
        if (IsInstance == false)
        {
            return false;
        }

        LoadSceneData cLoadSceneData = new LoadSceneData
        {
            m_bAsync = bAsync,
            m_strSceneName = strSceneName,
            m_bLoading = true,
        };

        // The load starts here, when called, not in Update; Update only ticks the loader and
        // watches for the scene.
        if (cLoadSceneData.m_bAsync == true)
        {
            // 非同期で加算ロードする
            cLoadSceneData.m_cLoader.AdditiveLoadAsync(cLoadSceneData.m_strSceneName, AdditiveLoadAsyncCompleted);
        }
        else
        {
            // 加算ロード
            cLoadSceneData.m_cLoader.AdditiveLoad(cLoadSceneData.m_strSceneName);
        }
        // Queued after the load has started, so the first poll is on the next Update.
        Instance.m_lstAddtiveLoadSceneList.Add(cLoadSceneData);
        Instance.m_bIsLoading = true;

        return true;
    }

    /// <summary>
    /// 加算ロード非同期処理が終了した際に呼ばれる処理
    /// </summary>
    /// <param name="cAsync">非同期処理に用いたAsyncOperation</param>
    static void AdditiveLoadAsyncCompleted(AsyncOperation cAsync)
    {
        // 非同期処理が完了していれば
        if (cAsync.isDone == true)
        {
            // シーンの読み込みが終了次第有効化（表示）する設定
            cAsync.allowSceneActivation = true;
        }
    }

    /// <summary>
    /// Sets allowSceneActivation once the operation reports done, in the same way as the other two
    /// completion callbacks.
    /// </summary>
    static void UnloadAsyncCompleted(AsyncOperation cAsync)
    {
        // 非同期処理が完了していれば
        if (cAsync.isDone == true)
        {
            cAsync.allowSceneActivation = true;
        }
    }

    /// <summary>
    /// アクティブシーンを更新する
    /// </summary>
    /// <param name="strSceneName"></param>
    public static void SetActiveScene(string strSceneName)
    {
        // Unlike most static entry points, this does not check IsInstance first.
        ManagerBase<ScrapDollSceneManager>.Instance.m_cChangeSceneLoader.SetActiveScene(strSceneName);
    }

    public static void SetActiveScene(SceneDefine.ESCENE eScene)
    {
        ManagerBase<ScrapDollSceneManager>.Instance.m_cChangeSceneLoader.SetActiveScene(GetSceneName(eScene));
    }

    /// <summary>
    /// 情報を登録する
    /// </summary>
    /// <param name="cSceneObject"></param>
    public static void SetSceneObject(SceneObject cSceneObject)
    {
        if (IsInstance == true)
        {
            Instance.m_cCurrentSceneObject = cSceneObject;
        }
    }

    /// <summary>
    /// 情報を取得
    /// </summary>
    public static SceneObject GetCurrentSceneObject()
    {
        if (IsInstance == true)
        {
            return Instance.m_cCurrentSceneObject;
        }

        return null;
    }

    /// <summary>
    /// ロード シーン
    /// </summary>
    /// <param name="eScene"></param>
    /// <returns></returns>
    public static bool IsLoadedScene(SceneDefine.ESCENE eScene)
    {
        // GetSceneByName gives an invalid handle for a scene that is not loaded, and its isLoaded
        // is then false.
        string strSceneName = GetSceneName(eScene);

        if (SceneManager.GetSceneByName(strSceneName).isLoaded == true)
        {
            return true;
        }

        return false;
    }

    public static bool UnloadScene(string strName)
    {
        if(IsInstance == false)
        {
            return false;
        }

        LoadSceneData cLoadSceneData = new LoadSceneData
        {
            m_bAsync = true,
            m_strSceneName = strName,
            m_bLoading = true,
        };
        // Unloads are always started asynchronously, whatever a caller may want.
        cLoadSceneData.m_cLoader.UnloadLoadAsync(cLoadSceneData.m_strSceneName, UnloadAsyncCompleted);
        Instance.m_lstUnloadSceneList.Add(cLoadSceneData);
        Instance.m_bIsLoading = true;
        return true;
    }

    public static bool UnloadScene(SceneDefine.ESCENE eScene)
    {
        if(IsInstance == false)
        {
            return false;
        }

        // The IsInstance check is repeated by the string overload.
        return UnloadScene(GetSceneName(eScene));
    }

    /// <summary>
    /// シーン情報取得
    /// </summary>
    /// <param name="eScene"></param>
    /// <returns></returns>
    static string GetSceneName(SceneDefine.ESCENE eScene)
    {
        // The enum's integer value is used directly as the table index, so enum order must match
        // table order.
        int index = (int)eScene;
        string ret = SceneDefine.SCENE_NAME_TBL[index];
        return ret;
    }

    static SceneDefine.ESCENE GetSceneType(string strSceneName)
    {
        // Matches by string hash code and returns the index of the first table name with an equal
        // hash, or eNONE if none matches.
        int nowHashCode = strSceneName.GetHashCode();
        for (int i = 0; i < SceneDefine.SCENE_NAME_TBL.Length; ++i)
        {
            int sceneHashCode = SceneDefine.SCENE_NAME_TBL[i].GetHashCode();
            if (nowHashCode == sceneHashCode)
            {
                return (SceneDefine.ESCENE)i;
            }
        }

        return SceneDefine.ESCENE.eNONE;
    }

	private void OnApplicationQuit()
    {
        // On quit, vibration is stopped for the gamepad at GamepadInput.GamePad.Index.Min before
        // the log line.
        VibrationManager.EasyStopVibration(GamepadInput.GamePad.Index.Min);
        UnityEngine.Debug.Log("OnApplicationQuit");
	}
}
