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
		eEND,
	}

	private UtilSequence<ESEQ> m_cSeq = new UtilSequence<ESEQ>(ESEQ.eNONE);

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
		m_cSeq.ChangeSequence(ESEQ.eWAIT_DECIDE);
	}

	private void Update()
	{
		switch (m_cSeq.GetSequence())
		{
			case ESEQ.eWAIT_DECIDE:
				Seq_WaitDecide();
				break;
			case ESEQ.eEND:
				break;
		}
	}

	/// <summary>
	/// 決定ボタンでゲームスタートへ(押したコントローラーをプレイヤー1にする)
	/// </summary>
	void Seq_WaitDecide()
	{
		if (m_cSeq.GetSequenceInit() == false)
		{
			m_cSeq.SetSequenceInit(true);
		}

		if (ScrapDollInputManager.IsDecide(true))
		{
			ScrapDollSceneManager.ChangeScene(SceneDefine.ESCENE.eGAMESTART, true);
			m_cSeq.ChangeSequence(ESEQ.eEND);
		}
	}
}
