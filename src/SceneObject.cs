/*
 * Base for scene objects that register with the scene manager on Awake and expose empty hooks for
 * scene load and release.
 */
using UnityEngine;

public class SceneObject : MonoBehaviour
{
    /// <summary>
    /// Overrides must call base.Awake or this registration is skipped.
    /// </summary>
    protected virtual void Awake()
    {
        ScrapDollSceneManager.SetSceneObject(this);
    }

    /// <summary>
    /// 自分が作ったシーンが破棄されたとき
    /// </summary>
    public virtual void OnReleaseScene()
    {

    }
    /// <summary>
    /// このシーンのロードが完了したとき
    /// </summary>
    public virtual void OnLoadedScene()
    {

    }
}
