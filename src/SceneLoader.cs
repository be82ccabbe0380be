/*
 * Wraps Unity's SceneManager for single and additive loads, unloads and activation. Synchronous
 * loads set a loading flag that Update clears once the named scene is valid and loaded, so the
 * owner must call Update every frame for IsLoading to become false. Asynchronous calls report only
 * through the supplied completed callback and leave the flag untouched.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// シーン切り替え
/// </summary>
public class SceneLoader
{
    /// <summary>
    /// A default Scene struct is not valid, so it marks that no scene has been found yet.
    /// </summary>
    public static readonly Scene UNDEFINE_SCENE = new Scene();

    bool m_bChangeSceneLoading;
    string m_strChangeSceneName = "";
    Scene m_cLoadScene = UNDEFINE_SCENE;
    AsyncOperation m_cLoadSceneAsync;

    /// <summary>
    /// Update
    /// </summary>
    public void Update()
    {
        // SceneManager.LoadScene finishes in a later frame, so Update looks the scene up by name
        // each time until it reports loaded.
        if (m_bChangeSceneLoading)
        {
            // 指定したシーンが作成されロードされているか
            m_cLoadScene = SceneManager.GetSceneByName(m_strChangeSceneName);
            if (m_cLoadScene.IsValid() && m_cLoadScene.isLoaded)
            {
                m_bChangeSceneLoading = false;
            }
        }
    }
    /// <summary>
    /// チェンジシーン中か
    /// </summary>
    /// <returns></returns>
    public bool IsLoading()
    {
        return m_bChangeSceneLoading;
    }


    /// <summary>
    /// シーンロード
    /// </summary>
    /// <param name="strSceneName"></param>
    public void ChangeScene(string strSceneName)
    {
        // シーン遷移
        SceneManager.LoadScene(strSceneName);
        m_strChangeSceneName = strSceneName;
        m_bChangeSceneLoading = true;
    }
    /// <summary>
    /// 非同期シーンロード
    /// </summary>
    /// <param name="strSceneName"></param>
    public void ChangeSceneAsync(string strSceneName, System.Action<AsyncOperation> Completed)
    {
        // Only the latest operation is kept in m_cLoadSceneAsync; earlier ones still fire their
        // own callbacks.
        m_cLoadSceneAsync = SceneManager.LoadSceneAsync(strSceneName);
        m_cLoadSceneAsync.completed += Completed;
    }
    /// <summary>
    /// シーン追加(同期)
    /// </summary>
    /// <param name="strSceneName"></param>
    public void AdditiveLoad(string strSceneName)
    {
        // シーン遷移
        SceneManager.LoadScene(strSceneName, LoadSceneMode.Additive);
        m_strChangeSceneName = strSceneName;
        m_bChangeSceneLoading = true;
    }
    /// <summary>
    /// シーン追加(非同期)
    /// </summary>
    /// <param name="strSceneName"></param>
    public void AdditiveLoadAsync(string strSceneName, System.Action<AsyncOperation> Completed)
    {
        m_cLoadSceneAsync = SceneManager.LoadSceneAsync(strSceneName, LoadSceneMode.Additive);
        m_cLoadSceneAsync.completed += Completed;
    }

    public void UnloadLoadAsync(string strSceneName, System.Action<AsyncOperation> Completed)
    {

        m_cLoadSceneAsync = SceneManager.UnloadSceneAsync(strSceneName);
        m_cLoadSceneAsync.completed += Completed;
    }
    /// <summary>
    /// アクティブシーン設定
    /// </summary>
    /// <param name="strSceneName"></param>
    public bool SetActiveScene(string strSceneName)
    {
        UnityEngine.SceneManagement.Scene cTargetScene = SceneManager.GetSceneByName(strSceneName);

        // SceneManager.SetActiveScene returns false when the named scene is not loaded.
        return SceneManager.SetActiveScene(cTargetScene);
    }
}
