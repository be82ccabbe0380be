/*
 * Animator state behaviour that, on entering a state, writes the matching animation type into the
 * linked Character and has it re-check its state. Initialize links and enables it, Reset unlinks
 * the character, and SetApplyFlag can pause updates.
 */
using UnityEngine;

public class StateManager : StateMachineBehaviour
{
	private Character m_cSelf;

	private bool m_bApplyFlag;

	public void Initialize(Character cChara)
	{
		m_cSelf = cChara;
		m_bApplyFlag = true;
	}

	public void SetApplyFlag(bool bFlag)
	{
		m_bApplyFlag = bFlag;
	}

	public void Reset()
	{
		m_cSelf = null;
	}

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (m_cSelf != null && m_cSelf.m_cAnimator != null && m_bApplyFlag)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);
			ECHARA_ANIM_TYPE animType = AnimationManager.GetAnimType(stateInfo.fullPathHash);
			// States with no configured type leave the character's state unchanged.
			if (animType != ECHARA_ANIM_TYPE.eNONE)
			{
				m_cSelf.m_eState = animType;
				m_cSelf.CheckState();
			}
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateExit(animator, stateInfo, layerIndex);
	}
}
