/*
 * Keeps a character invincible for a set time while flashing its first child Renderer. Update
 * toggles that renderer every interval. When time runs out, or at once when Action is called, it
 * breaks the normal cube the character stands in if that cube is listed in m_lstInbincibleDatas.
 * It then calls FinishInvincible, resets the timers and leaves the renderer visible.
 */
using UnityEngine;

public class InvincibleAction : Character_Action
{
	private float m_fInvicibleTime = 10f;

	private float m_fFlashingInterval = 0.2f;

	private float m_fFlashingTime;

	private float m_fCurrentTime;

	private bool m_bFlashFlag;

	private Renderer m_cRenderer;

	public override void SetParam(Character cChara)
	{
		m_fInvicibleTime = cChara.m_cInfo.invincible_time;
		m_fFlashingInterval = cChara.m_cInfo.invincible_interval;
	}

	public override void SetParam(EnemyCharacter cEnemy)
	{
		m_fInvicibleTime = cEnemy.m_cEnemyInfo.invincible_time;
		m_fFlashingInterval = cEnemy.m_cEnemyInfo.invincible_interval;
	}

	public override void Start(Character cChara)
	{
		GameObject activeModel = cChara.GetActiveModel();
		// Start must run before Update or Action, which both use this renderer.
		m_cRenderer = activeModel.GetComponentInChildren<Renderer>();
		m_bStartFlag = true;
	}

	public override void Update(Character cChara)
	{
		if (m_bStartFlag)
		{
			m_fCurrentTime += GlobalParam.s_DeltaTime;
			m_fFlashingTime += GlobalParam.s_DeltaTime;
			if (m_fFlashingTime >= m_fFlashingInterval)
			{
				// m_bFlashFlag starts false, so the first toggle hides the model; an interval of
				// 0.2 s over 10 s gives about 50 toggles.
				m_cRenderer.enabled = m_bFlashFlag;
				m_bFlashFlag = !m_bFlashFlag;
				m_fFlashingTime = 0f;
			}
			if (m_fCurrentTime >= m_fInvicibleTime)
			{
				CheckInCube(ref cChara);
				cChara.FinishInvincible();
				Reset();
				m_cRenderer.enabled = true;
				m_bStartFlag = false;
			}
		}
	}

	public override void Action(Character cChara)
	{
		CheckInCube(ref cChara);
		cChara.FinishInvincible();
		Reset();
		m_cRenderer.enabled = true;
		m_bStartFlag = false;
	}

	/// <summary>
	/// Rounds the position to a tile and returns true only after acting on a non-moving, listed
	/// normal cube there.
	/// </summary>
	private bool CheckInCube(ref Character cChara)
	{
		bool result = false;
		Vector3 localPosition = cChara.transform.localPosition;
		int x = BattleUtility.RoundToInt(localPosition.x);
		int z = BattleUtility.RoundToInt(localPosition.z);
		if (!TileManager.ExistNormalCubeObject(x, z))
		{
			return result;
		}
		NormalCube normalCube = TileManager.GetNormalCube(x, z);
		if ((bool)normalCube)
		{
			if (normalCube.m_cMoveAction.IsMove())
			{
				return result;
			}
			bool isInvincibleCube = false;
			for (int i = 0; i < cChara.m_lstInbincibleDatas.Count; i++)
			{
				if (cChara.m_lstInbincibleDatas[i].m_cCube.GetUniqueID() == normalCube.GetUniqueID())
				{
					isInvincibleCube = true;
				}
			}
			if (!isInvincibleCube)
			{
				return result;
			}
			result = true;
			// Ordinary cubes are destroyed with DestroyCube(true); eID_SPECIAL_ENDURANCE cubes are
			// handled only as a MyBlock, forced, then destroyed with false.
			if (normalCube.GetCreateCubeID() != Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
			{
				normalCube.DestroyCube(true);
				return result;
			}
			MyBlock myBlock = normalCube as MyBlock;
			if ((bool)myBlock)
			{
				myBlock.SetForceDestroy();
				myBlock.DestroyCube(false);
			}
		}
		return result;
	}

	private void Reset()
	{
		m_fCurrentTime = 0f;
		m_fFlashingTime = 0f;
		m_bFlashFlag = false;
	}

	public float GetInvincibleTime()
	{
		return m_fInvicibleTime;
	}

	public float GetCurrentInvincibleTime()
	{
		return m_fCurrentTime;
	}
}
