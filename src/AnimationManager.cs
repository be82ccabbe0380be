/*
 * Links character animation type numbers to Animator state hashes and to parameter names, and
 * caches controller parameters for each Animator. DoAwake builds the type-to-hash table, so it
 * must run before GetAnimState, GetAnimType or StateManager look anything up. All static helpers
 * read the single Instance. DefaultAnimatorParameter fills the parameter cache lazily, and the
 * cache is emptied whenever a battle finishes, ends or restarts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationManager : ManagerBase<AnimationManager>
{
	/// <summary>
	/// Indexes m_aCharaAnimParams: eSPEED is 0 and eIS_PETIT is 8, matching its nine names in
	/// order.
	/// </summary>
	public enum ECHARA_ANIM_PARAM
	{
		eNONE = -1,
		eSPEED,
		eIS_DAMAGE,
		eIS_STUN,
		eSTUN_FINISH,
		eIS_ATTACK,
		eIS_DEATH,
		eIS_CHARGE,
		eIS_CRUSH,
		eIS_PETIT
	}

	[Serializable]
	public class AnimData
	{
		public string m_strStateName = string.Empty;
	}

	/// <summary>
	/// One cached entry per Animator, found by m_nAnimatorInstanceID; m_aParameters holds its
	/// controller parameters with their defaults.
	/// </summary>
	private class AnimatorControllerParameterData
	{
		public Animator m_cAnimator;

		public AnimatorControllerParameter[] m_aParameters;

		public int m_nAnimatorInstanceID;
	}

	private const string BASE_LAYER = "Base Layer.";

	public static readonly float DEFAULT_ANIM_SPEED = 1f;

	[SerializeField]
	private AnimData[] m_cAnimData;

	/// <summary>
	/// Names are read by position; the Set*Param helpers use indices 1 to 3, so reordering this
	/// array changes which parameter they write.
	/// </summary>
	public string[] m_aCharaAnimParams = new string[9]
	{
		"Speed",
		"IsDamage",
		"IsStun",
		"Stun_Finish",
		"IsAttack",
		"IsDeath",
		"IsCharge",
		"IsCrush",
		"IsPetit"
	};

	private List<AnimatorControllerParameterData> m_lstAnimatorControllerParameters = new List<AnimatorControllerParameterData>(20);

	/// <summary>
	/// Maps each m_cAnimData index, used as an ECHARA_ANIM_TYPE value, to the hash of its full
	/// state path.
	/// </summary>
	private Dictionary<int, int> m_cAnimationStates = new Dictionary<int, int>();

	protected override void DoAwake()
	{
		// Rewrites each name in place to its full path, so "Run" becomes "Base Layer.Run" before
		// hashing, and PlayCharaAnimation later plays that full name.
		for (int i = 0; i < m_cAnimData.Length; i++)
		{
			string text = m_cAnimData[i].m_strStateName;
			m_cAnimData[i].m_strStateName = "Base Layer." + text;
			int value = Animator.StringToHash(m_cAnimData[i].m_strStateName);
			m_cAnimationStates.Add(i, value);
		}
	}

	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eCHARA_ANIMATION;
	}

	/// <summary>
	/// Returns -1 for a type with no configured state instead of throwing.
	/// </summary>
	public static int GetAnimState(ECHARA_ANIM_TYPE eType)
	{
		if (!ManagerBase<AnimationManager>.Instance.m_cAnimationStates.ContainsKey((int)eType))
		{
			return -1;
		}
		return ManagerBase<AnimationManager>.Instance.m_cAnimationStates[(int)eType];
	}

	/// <summary>
	/// Reverse lookup by linear scan; an unknown hash or a missing manager gives eNONE.
	/// </summary>
	public static ECHARA_ANIM_TYPE GetAnimType(int nFullPathHash)
	{
		if (ManagerBase<AnimationManager>.Instance == null)
		{
			return ECHARA_ANIM_TYPE.eNONE;
		}
		foreach (int key in ManagerBase<AnimationManager>.Instance.m_cAnimationStates.Keys)
		{
			ECHARA_ANIM_TYPE eCHARA_ANIM_TYPE = (ECHARA_ANIM_TYPE)key;
			if (ManagerBase<AnimationManager>.Instance.m_cAnimationStates[(int)eCHARA_ANIM_TYPE] == nFullPathHash)
			{
				return eCHARA_ANIM_TYPE;
			}
		}
		return ECHARA_ANIM_TYPE.eNONE;
	}

	public static void SetDamageParam(ref Animator cAnimator, ECHARACTER_NO eNo, bool bFlag, string str = "")
	{
		cAnimator.SetBool(ManagerBase<AnimationManager>.Instance.m_aCharaAnimParams[1], bFlag);
	}

	public static void SetStunParam(ref Animator cAnimator, ECHARACTER_NO eNo, bool bFlag, string str = "")
	{
		cAnimator.SetBool(ManagerBase<AnimationManager>.Instance.m_aCharaAnimParams[2], bFlag);
	}

	public static void SetStun_FinishParam(ref Animator cAnimator, ECHARACTER_NO eNo, bool bFlag, string str = "")
	{
		cAnimator.SetBool(ManagerBase<AnimationManager>.Instance.m_aCharaAnimParams[3], bFlag);
	}

	/// <summary>
	/// Resets every Bool, Float and Int parameter to its controller default and then plays Idle;
	/// trigger parameters fall through the switch untouched. Parameters are read from the Animator
	/// only the first time that instance is seen.
	/// </summary>
	public static void DefaultAnimatorParameter(Animator cAnimator)
	{
		AnimatorControllerParameter[] array = GetAnimatorControllerParameter(cAnimator);
		if (array == null)
		{
			AnimatorControllerParameterData animatorControllerParameterData = AddAnimator(cAnimator);
			array = animatorControllerParameterData.m_aParameters;
		}
		for (int i = 0; i < array.Length; i++)
		{
			AnimatorControllerParameter animatorControllerParameter = array[i];
			switch (animatorControllerParameter.type)
			{
			case AnimatorControllerParameterType.Bool:
				cAnimator.SetBool(animatorControllerParameter.name, animatorControllerParameter.defaultBool);
				break;
			case AnimatorControllerParameterType.Float:
				cAnimator.SetFloat(animatorControllerParameter.name, animatorControllerParameter.defaultFloat);
				break;
			case AnimatorControllerParameterType.Int:
				cAnimator.SetInteger(animatorControllerParameter.name, animatorControllerParameter.defaultInt);
				break;
			}
		}
		cAnimator.Play("Idle");
	}

	/// <summary>
	/// Returns null for an Animator not yet cached, which callers treat as a miss.
	/// </summary>
	private static AnimatorControllerParameter[] GetAnimatorControllerParameter(Animator cAnimator)
	{
		int instanceID = cAnimator.GetInstanceID();
		for (int i = 0; i < ManagerBase<AnimationManager>.Instance.m_lstAnimatorControllerParameters.Count; i++)
		{
			if (ManagerBase<AnimationManager>.Instance.m_lstAnimatorControllerParameters[i].m_nAnimatorInstanceID == instanceID)
			{
				return ManagerBase<AnimationManager>.Instance.m_lstAnimatorControllerParameters[i].m_aParameters;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null without adding when the Animator is already cached, so each instance has at
	/// most one entry.
	/// </summary>
	private static AnimatorControllerParameterData AddAnimator(Animator cAnimator)
	{
		if (GetAnimatorControllerParameter(cAnimator) != null)
		{
			return null;
		}
		AnimatorControllerParameterData animatorControllerParameterData = new AnimatorControllerParameterData();
		animatorControllerParameterData.m_cAnimator = cAnimator;
		animatorControllerParameterData.m_nAnimatorInstanceID = cAnimator.GetInstanceID();
		animatorControllerParameterData.m_aParameters = new AnimatorControllerParameter[cAnimator.parameterCount];
		for (int i = 0; i < animatorControllerParameterData.m_aParameters.Length; i++)
		{
			animatorControllerParameterData.m_aParameters[i] = cAnimator.GetParameter(i);
		}
		ManagerBase<AnimationManager>.Instance.m_lstAnimatorControllerParameters.Add(animatorControllerParameterData);
		return animatorControllerParameterData;
	}

	/// <summary>
	/// Indexes m_cAnimData directly by type value, so a type outside the array throws.
	/// </summary>
	public static void PlayCharaAnimation(ref Animator cAnimator, ECHARA_ANIM_TYPE eType)
	{
		string strStateName = ManagerBase<AnimationManager>.Instance.m_cAnimData[(int)eType].m_strStateName;
		cAnimator.Play(strStateName);
	}

	/// <summary>
	/// Empties the cache, so the next DefaultAnimatorParameter call reads parameters from the
	/// Animator again.
	/// </summary>
	public override void OnFinishBattleNotify()
	{
		m_lstAnimatorControllerParameters.Clear();
	}

	public override void OnEndBattleSceneNotify()
	{
		m_lstAnimatorControllerParameters.Clear();
	}

	public override void OnRestartBattleSceneNotify()
	{
		m_lstAnimatorControllerParameters.Clear();
	}
}
