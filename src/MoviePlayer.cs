/*
 * Plays the opening movie through a VideoPlayer created from a prefab and shows it in a RawImage
 * that stays hidden until PlayMovie.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

[RequireComponent(typeof(Camera))]
public class MoviePlayer : MonoBehaviour
{
    [SerializeField]
    MeshRenderer m_cSwitch_MovieRenderer;
    [SerializeField]
    RawImage m_cWindows_MovieRenderer;
    [SerializeField]
    Animation m_cAnimation;
    [SerializeField]
    GameObject m_cWindows_MoviePlayerPrefab;
    [SerializeField]
    string m_strMovieObjPath = "/movie/opening_movie.mp4";
    string m_strMoviePath = string.Empty;

    VideoPlayer m_cWindows_MoviePlayer;
    // Use this for initialization
    void Start()
    {
        // Start must run before PlayMovie, IsPlaying or StopMovie, since it creates the player.
        // Audio track 0 goes to the first AudioSource found, and the url is the streaming assets
        // folder followed by the relative path, whose leading slash acts as the separator.
        GameObject cWindows_MoviePlayerObj = Instantiate(m_cWindows_MoviePlayerPrefab);
        m_cWindows_MoviePlayer = cWindows_MoviePlayerObj.GetComponent<VideoPlayer>();
        m_cWindows_MoviePlayer.SetTargetAudioSource(0, FindObjectOfType<AudioSource>());
        m_strMoviePath = Application.streamingAssetsPath + m_strMovieObjPath;
        m_cWindows_MoviePlayer.url = m_strMoviePath;
        m_cWindows_MoviePlayer.gameObject.SetActive(true);
        m_cWindows_MovieRenderer.enabled = false;
    }

    public void PlayMovie()
    {
        m_cWindows_MovieRenderer.enabled = true;
        m_cWindows_MoviePlayer.Play();
        // PlayNow starts the title animation at once instead of waiting behind queued clips.
        m_cAnimation.PlayQueued("uianim_title_op_movie", QueueMode.PlayNow);
    }

    public bool IsPlaying()
    {
        return m_cWindows_MoviePlayer.isPlaying;
    }

    public void StopMovie()
    {
        m_cWindows_MoviePlayer.Stop();
        m_cWindows_MovieRenderer.enabled = false;
    }
}
