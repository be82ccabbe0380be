/*
 * Writes one PNG screenshot to disk from a camera's post-render callback. The component must sit
 * on a GameObject with a Camera. It waits WAKE_UP_TIME seconds after Awake, captures the full
 * screen to m_strFilename, invokes m_cResultHandler, then removes itself.
 */
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// デバッグ用スクリーンキャプチャクラス
/// </summary>
public class DebugScreenCapture : MonoBehaviour
{
    /// <summary>
    /// Time in seconds to wait after Awake before capturing, so the frame has time to render first.
    /// </summary>
    const float WAKE_UP_TIME = 0.2f;
    public string m_strFilename;
    public Action m_cResultHandler = null;
    float m_fAwakeTime;
    bool m_bSavedScreenCapture;

    void Awake()
    {
        this.m_fAwakeTime = Time.time;
        this.m_bSavedScreenCapture = false;
    }

    void OnPostRender()
    {
        // m_bSavedScreenCapture guards against capturing twice, because Destroy only takes effect
        // at the end of the frame.
        if (Time.time - this.m_fAwakeTime > WAKE_UP_TIME && !this.m_bSavedScreenCapture)
        {
            Take();
            if (this.m_cResultHandler != null)
            {
                this.m_cResultHandler();
            }
            GameObject.Destroy(this);
        }
    }

    protected void Take()
    {
        // The texture is screen-sized RGB24 with no mipmaps, so the alpha channel is dropped from
        // the PNG.
        var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);

        // Dump.
        File.WriteAllBytes(this.m_strFilename, bytes);
        // The file is written before this flag is set, so a write failure leaves the flag false.
        this.m_bSavedScreenCapture = true;
        return;
    }
}
