/*
 * Watches a non-enemy character's junk points and evolves it. Outside rush mode and once SetParam
 * has started it, Update compares the total against the threshold for the current level. On a
 * level-up it calls LevelUp, swaps to the new level's model, reloads data, plays effects and UI,
 * notifies the AI and vibrates for non-CPU players. A level-3 flag, set on reaching level 3 or by
 * Action, triggers the audience jump once the evolution UI has closed.
 */
using UnityEngine;

public class Level_Checker : Character_Action
{
	private bool m_bLevel_3_Flag;

	private Chara_Status.ELEVEL m_eLevel = Chara_Status.ELEVEL.eNONE;

	private int m_nAllPoint;

	private int[] m_nLevelUpPoint = new int[2];

	public override void SetParam(Character cChara)
	{
		// Only the first threshold is filled here; CheckLebelUp indexes the array by the current
		// level.
		m_nLevelUpPoint[0] = cChara.m_cInfo.levelup_junk_count;
		m_bStartFlag = true;
	}

	public override void Update(Character cChara)
	{
		if (ScrapRushManager.IsRushMode() || !m_bStartFlag || cChara.GetIsEnemy())
		{
			return;
		}
		m_eLevel = cChara.m_cStatus.m_eCurrentLevel;
		m_nAllPoint = cChara.m_cStatus.GetAllJunkPoint();
		if (CheckLebelUp())
		{
			cChara.LevelUp();
			// The level is read again after LevelUp so the model swap and effect use the new one.
			m_eLevel = cChara.m_cStatus.m_eCurrentLevel;
			ChangeBehabior(ref cChara, bIsLevelUp: true);
			AIManager.OnEvolution(cChara);
			if (!PlayerManager.IsCpuMode(cChara.m_ePlayerNo))
			{
				VibrationManager.EasyPlayVibration(InputVib.EVIBRATION_ID.eID_EVOLUTION, cChara.m_eGamePadIndex, true);
			}
		}
		if (m_bLevel_3_Flag && UIUtility.IsClosed(UI.EUI_PARTS_ID.eBATTLE_CHARA_EVOLUTION))
		{
			SetAudienceJump(ref cChara);
			m_bLevel_3_Flag = false;
		}
	}

	public override void Action(Character cChara)
	{
		m_bLevel_3_Flag = true;
	}

	private void SetAudienceJump(ref Character cChara)
	{
		AudienceManager.Character_Level_3(ref cChara);
	}

	private bool CheckLebelUp()
	{
		if (m_eLevel == Chara_Status.ELEVEL.eLEVEL_3)
		{
			return false;
		}
		if (m_nLevelUpPoint[(int)m_eLevel] <= m_nAllPoint)
		{
			return true;
		}
		return false;
	}

	private void ChangeBehabior(ref Character cChara, bool bIsLevelUp)
	{
		ChangeModel(ref cChara, bIsLevelUp);
		Chara.ECHARACTER_ID pActorID = (Chara.ECHARACTER_ID)cChara.GetPlayerCharacterInfo().id;
		cChara.SetDataParam(pActorID);
		ViewEffect(ref cChara, bIsLevelUp);
		if (!BattleManager.IsSuddenDeath())
		{
			if (cChara.m_cStatus.GetCurrentLevel() == Chara_Status.ELEVEL.eLEVEL_3)
			{
				UIUtility.StartCharaEvolution(cChara);
				m_bLevel_3_Flag = true;
			}
			UIUtility.OpenEvolutionPopup(cChara);
		}
	}

	private void ViewEffect(ref Character cChara, bool bIsLevelUp)
	{
		if (!bIsLevelUp)
		{
			return;
		}
		Transform transform = cChara.transform;
		Vector3 zero = GlobalParam.vZero;
		switch (m_eLevel)
		{
		case Chara_Status.ELEVEL.eLEVEL_1:
			break;
		case Chara_Status.ELEVEL.eLEVEL_3:
			EffectManager.PlayEffect(Effect.EEFFECTID.eID_LVUP_3, ref transform, ref zero, true, true);
			break;
		}
	}

	private void ChangeModel(ref Character cChara, bool isLevelUp)
	{
		GameObject activeModel = cChara.GetActiveModel();
		// Hides the current model before showing the one stored for the new level, then reattaches
		// the crown and animator.
		GameObject cSelf = cChara.m_aModelData[(int)m_eLevel].m_cSelf;
		activeModel.SetActive(value: false);
		cSelf.SetActive(value: true);
		cChara.UpdateCrownParent();
		cChara.SetAnimator();
	}
}
