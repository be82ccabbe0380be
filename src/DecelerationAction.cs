/// <summary>
/// Times a slowdown: SetParam copies the duration and effect handle from the character, and once
/// Update has counted that long after Start, it restores move speed scale 1, clears the
/// deceleration ID and stops the effect.
/// </summary>
public class DecelerationAction : Character_Action
{
	private float m_fTime;

	private float m_fDeltaTime;

	private int m_nEffectID = -1;

	public override void Start(Character cChara)
	{
		m_bStartFlag = true;
	}

	public override void SetParam(Character cChara)
	{
		m_fTime = cChara.m_fDecTime;
		m_nEffectID = cChara.m_nDecEffectID;
	}

	public override bool IsPlayAction()
	{
		return m_bStartFlag;
	}

	public override void Update(Character cChara)
	{
		if (m_bStartFlag)
		{
			m_fDeltaTime += GlobalParam.s_DeltaTime;
			if (m_fDeltaTime >= m_fTime)
			{
				cChara.SetMoveSpeedScale(1f);
				cChara.ResetDecID();
				Reset();
			}
		}
	}

	private void Reset()
	{
		m_fDeltaTime = 0f;
		m_fTime = 0f;
		EffectManager.StopEffect(ref m_nEffectID);
		m_bStartFlag = false;
	}
}
