/*
 * Holds the state kept for one scene load, and each record carries its own SceneLoader instance.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

//シーン情報
public class LoadSceneData
{
    public string m_strSceneName;
    public Scene m_cScene;
    public bool m_bAsync;
    public SceneDefine.ESCENE m_eSceneType;

    public bool m_bLoading;

    public SceneLoader m_cLoader = new SceneLoader();
}
