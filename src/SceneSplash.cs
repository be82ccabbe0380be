/*
 * Shows the splash screen for m_fShowTime seconds and then requests the title scene. Start enters
 * eSHOW, Update runs Seq_Show on each frame in that state, and in eEND Update does nothing.
 */
using UnityEngine;

/// <summary>
/// スプラッシュ画面
/// </summary>
public class SceneSplash : SceneObject
{
	public enum ESEQ
	{
		eNONE = 0,
		eSHOW,
		eEND,
	}

	/// <summary>表示時間(秒)</summary>
	[SerializeField]
	private float m_fShowTime = 2.0f;

	private UtilSequence<ESEQ> m_cSeq = new UtilSequence<ESEQ>(ESEQ.eNONE);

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
		m_cSeq.ChangeSequence(ESEQ.eSHOW);
	}

	private void Update()
	{
		switch (m_cSeq.GetSequence())
		{
			case ESEQ.eSHOW:
				Seq_Show();
				break;
			case ESEQ.eEND:
				break;
		}
	}

	/// <summary>
	/// 一定時間表示してタイトルへ
	/// </summary>
	void Seq_Show()
	{
		if (m_cSeq.GetSequenceInit() == false)
		{
			m_cSeq.SetSequenceInit(true);
			// The timer is reset only on this state's first run, so it counts from when eSHOW was
			// entered.
			m_fTimer = 0.0f;
		}

		m_fTimer += Time.deltaTime;
		if (m_fTimer >= m_fShowTime)
		{
			ScrapDollSceneManager.ChangeScene(SceneDefine.ESCENE.eTITLE, true);
			// Moving to eEND stops Seq_Show from calling ChangeScene again on later frames.
			m_cSeq.ChangeSequence(ESEQ.eEND);
		}
	}
}
