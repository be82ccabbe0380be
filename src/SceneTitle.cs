/*
 * Drives the title screen as a sequence stepped from Update. Start plays the title BGM, sets UI
 * input, finds the scene's MoviePlayer and enters eWAIT_DECIDE. A button press there requests the
 * game-start scene and parks the sequence in eEND. Thirty seconds without a press moves to
 * ePLAY_MOVIE, which returns to eWAIT_DECIDE when the movie ends or a button is pressed.
 */
using UnityEngine;

/// <summary>
/// タイトル画面
/// </summary>
public class SceneTitle : SceneObject
{
	public enum ESEQ
	{
		eNONE = 0,
		eWAIT_DECIDE,
		ePLAY_MOVIE,
		eEND,
	}

	/// <summary>入力が無いときにオープニングムービーを流すまでの時間(秒)</summary>
	private const float MOVIE_WAIT_TIME = 30.0f;

	private UtilSequence<ESEQ> m_cSeq = new UtilSequence<ESEQ>(ESEQ.eNONE);

	private MoviePlayer m_cMoviePlayer;

	private float m_fTimer;

	/// <summary>
	/// シーン終了時に呼び出されます(シーン破棄前)
	/// </summary>
	public override void OnReleaseScene()
	{
		Destroy(this);
	}

	private void Start()
	{
		SoundManager.PlayBGM(SoundLabel.EBGMID.eID_SND_BGM_TITLE);
		ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
		// Seq_PlayMovie relies on a MoviePlayer being present in the scene.
		m_cMoviePlayer = FindObjectOfType<MoviePlayer>();
		m_cSeq.ChangeSequence(ESEQ.eWAIT_DECIDE);
	}

	private void Update()
	{
		switch (m_cSeq.GetSequence())
		{
			case ESEQ.eWAIT_DECIDE:
				Seq_WaitDecide();
				break;
			case ESEQ.ePLAY_MOVIE:
				Seq_PlayMovie();
				break;
			case ESEQ.eEND:
				break;
		}
	}

	/// <summary>
	/// いずれかのボタンでゲームスタートへ(押したコントローラーをプレイヤー1にする)
	/// 入力が無いまま一定時間たつとオープニングムービーへ
	/// </summary>
	void Seq_WaitDecide()
	{
		if (m_cSeq.GetSequenceInit() == false)
		{
			m_cSeq.SetSequenceInit(true);
			m_fTimer = 0.0f;
		}

		if (ScrapDollInputManager.IsAnyButton(true, true))
		{
			ScrapDollSceneManager.ChangeScene(SceneDefine.ESCENE.eGAMESTART, true);
			m_cSeq.ChangeSequence(ESEQ.eEND);
			// Without this return, a press on the frame the timer reaches 30 seconds would be
			// overridden by the switch to ePLAY_MOVIE.
			return;
		}

		m_fTimer += Time.deltaTime;
		if (m_fTimer >= MOVIE_WAIT_TIME)
		{
			m_cSeq.ChangeSequence(ESEQ.ePLAY_MOVIE);
		}
	}

	/// <summary>
	/// オープニングムービー再生(終わるか、いずれかのボタンでタイトルの入力待ちに戻る)
	/// </summary>
	void Seq_PlayMovie()
	{
		if (m_cSeq.GetSequenceInit() == false)
		{
			m_cSeq.SetSequenceInit(true);
			m_cMoviePlayer.PlayMovie();
			// Input and the end of playback are first checked on the frame after the movie starts.
			return;
		}

		switch (m_cSeq.GetStep())
		{
			case 0:
				if (ScrapDollInputManager.IsAnyButton(true))
				{
					// 押したボタンではゲームを始めない
					m_cMoviePlayer.StopMovie();
					m_cSeq.NextStep();
				}
				else if (m_cMoviePlayer.IsPlaying() == false)
				{
					m_cMoviePlayer.StopMovie();
					m_cSeq.ChangeSequence(ESEQ.eWAIT_DECIDE);
				}
				break;
			case 1:
				// 押したボタンが離されるまで待つ
				if (ScrapDollInputManager.IsAnyButton(true) == false)
				{
					m_cSeq.ChangeSequence(ESEQ.eWAIT_DECIDE);
				}
				break;
		}
	}
}
