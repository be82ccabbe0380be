/*
 * Crowd member that reacts during battle fights with jumps or throws. StartThrow and StartJump arm
 * a random short delay. Once it passes, the Animator trigger fires; for throws, a junk or bomb
 * object is spawned toward the target. The clip length is then counted before returning to idle.
 * Clip lengths are read once in Awake, and a target player's position is refreshed each fight
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class Audience : MonoBehaviour {
	public enum ETHROW_OBJECT{
		eNONE = -1,
		eJUNK,
		eBOMB
	}
	public enum ESTATE {
		eNONE = -1,
		eANIMATION
	}
	public Animator				m_cAnimator					= null;
	public List<AnimData>		m_listAnimData				= new List<AnimData>();

	public Audience_Data.EAIMATION_STATE	m_eState				= Audience_Data.EAIMATION_STATE.eNONE;
	private ETHROW_OBJECT		m_eThrowType				= ETHROW_OBJECT.eNONE;
	/// <summary>
	/// Throw destination. UpdateValue overwrites it each frame from the target player unless none
	/// was given.
	/// </summary>
	private Vector3				m_vTargetPos				= GlobalParam.vZero;
	private bool				m_bAnimationFlag			= false;
	private float				m_fThrowSpeed				= 0.0f;
	private float				m_fCurrentTime				= 0.0f;
	private float				m_fRandTime					= 0.0f;
	private float				m_fMinRandTime				= 0.0f;
	/// <summary>
	/// Delay bounds in seconds: Random.Range with floats picks a value between 0 and 0.2 inclusive.
	/// </summary>
	private float				m_fMaxRandTime				= 0.2f;
	[SerializeField]
	private bool				m_bIsShitting				= false;

	[SerializeField]
	private float				m_fAnimFinishTime			= 0.0f;
	[SerializeField]
	private float				m_fAnimDeltaTime			= 0.0f;
	private bool				m_bStartThrowFlag			= false;
	private bool				m_bVoiceFlag				= false;

	private ECHARACTER_NO		m_ePlayerNo					= ECHARACTER_NO.eNONE;
	/// <summary>
	/// Stores the length in seconds of the clip whose name matches. The value stays 0 if no clip
	/// matches, and the last match wins if names repeat.
	/// </summary>
	public class AnimData {
		public float m_fPlayTime = 0.0f;
		public AnimData(Animator cAnim, string strClipName) {
			RuntimeAnimatorController ac = cAnim.runtimeAnimatorController;
			for (int i = 0; i < ac.animationClips.Length; i++) {
				if (strClipName == ac.animationClips[i].name) {
					m_fPlayTime = ac.animationClips[i].length;
				}
			}
		}
	}
	void Awake() {
		if (m_bIsShitting) {
			m_cAnimator.SetTrigger("Shit");
		}
		// The order of these clips must follow the integer values of
		// Audience_Data.EAIMATION_STATE, because StartThrow and StartJump index this list by
		// state.
		m_listAnimData.Add(new AnimData(m_cAnimator, "chrmt_doll_lv00_idle_lp"));
		m_listAnimData.Add(new AnimData(m_cAnimator, "chrmt_doll_lv00_excite_low_lp"));
		m_listAnimData.Add(new AnimData(m_cAnimator, "chrmt_doll_lv00_excite_lp"));
		m_listAnimData.Add(new AnimData(m_cAnimator, "chrmt_doll_lv00_excite_roll_lp"));
		m_listAnimData.Add(new AnimData(m_cAnimator, "chrmt_doll_lv00_throw"));
	}

	void Update() {
		if (BattleManager.IsBattleFight()) {
			UpdateValue();
			Animation();
		}
	}

	void UpdateValue() {
		// ターゲットの位置の更新
		if (m_ePlayerNo == ECHARACTER_NO.eNONE) {
			return;
		}
		Character cPlayer = PlayerManager.GetCharacter(m_ePlayerNo);
		m_vTargetPos = cPlayer.transform.position;
	}

	void Animation() {
		//	準備動作が終わったら攻撃開始
		if (!m_bAnimationFlag) {
			if (m_eState == Audience_Data.EAIMATION_STATE.THROW_OTHER || m_eState == Audience_Data.EAIMATION_STATE.eJUMP) {
				m_fAnimDeltaTime += GlobalParam.s_DeltaTime;
				if (m_fAnimDeltaTime >= m_fAnimFinishTime) {
					m_cAnimator.SetBool("Anim_Finish", true);
					AnimationFinish();
				}
			}
		//	攻撃開始
		} else if (m_bAnimationFlag) {
			// While armed, the random delay runs out first. The animation then starts and the flag
			// clears, so the branch above times the clip.
			m_fCurrentTime += GlobalParam.s_DeltaTime;
			if (m_fCurrentTime >= m_fRandTime) {
				StartAnimation(m_eState);
				m_fCurrentTime = 0.0f;
				m_bAnimationFlag = false;
				m_cAnimator.SetBool("Anim_Finish", false);
			}
		}
	}
	/// <summary>
	/// When ePlayerNo is eNONE, vTargetPos stays fixed. Otherwise it is replaced each frame by that
	/// player's position.
	/// </summary>
	public void StartThrow(ref Vector3 vTargetPos, Audience.ETHROW_OBJECT eThrow, float fSpeed,bool bVoiceFlag, ECHARACTER_NO ePlayerNo = ECHARACTER_NO.eNONE) {
		m_eThrowType	= eThrow;
		m_vTargetPos	= vTargetPos;
		m_fRandTime		= Random.Range(m_fMinRandTime, m_fMaxRandTime);
		m_ePlayerNo		= ePlayerNo;
		m_fThrowSpeed	= fSpeed;
		m_eState		= Audience_Data.EAIMATION_STATE.THROW_OTHER;
		m_fAnimFinishTime = m_listAnimData[(int)(m_eState)].m_fPlayTime;
		m_bAnimationFlag= true;
		m_bVoiceFlag	= bVoiceFlag;
	}
	public void StartJump(bool bVoiceFlag, int nLoopCount = 1) {
		m_fRandTime = Random.Range(m_fMinRandTime, m_fMaxRandTime);
		m_eState = Audience_Data.EAIMATION_STATE.eJUMP;
		// The wait scales with the loop count, for example a 1.5 s clip and 2 loops gives 3 s
		// before idle.
		m_fAnimFinishTime = m_listAnimData[(int)(m_eState)].m_fPlayTime * nLoopCount;
		m_bAnimationFlag = true;
		// Integer Random.Range excludes the maximum, so JumpCount is 0, 1 or 2.
		int count = Random.Range(0, 3);
		m_cAnimator.SetInteger("JumpCount", count);
		m_bVoiceFlag = bVoiceFlag;
	}

	void StartAnimation(Audience_Data.EAIMATION_STATE eState) {
		switch (eState) {
			case Audience_Data.EAIMATION_STATE.eIDLE:
				break;
			case Audience_Data.EAIMATION_STATE.eJUMP:
				m_cAnimator.SetTrigger("Jump");
				break;
			case Audience_Data.EAIMATION_STATE.THROW_OTHER:
				m_cAnimator.SetTrigger("Throw");
				ThrowAction();
				break;
			default:
				break;
		}
	}
	public void ThrowAction() {
		CreateObject();
	}

	void CreateObject() {
		switch (m_eThrowType) {
			case ETHROW_OBJECT.eNONE:
				break;
			case ETHROW_OBJECT.eJUNK:
				// The rank from AudienceManager is cast directly to EOBJECT_TYPE to choose the
				// junk created at this member's position.
				int nType = AudienceManager.GetJunkRunk();
				Vector3 vPos = transform.position;
				Vector3 vAxis = GlobalParam.vZero;
				JunkObject cJunk = JunkManager.CreateRareJunk((EOBJECT_TYPE)(nType), ref vPos);
				cJunk.Initialize(ref m_vTargetPos, m_fThrowSpeed, ref vPos);
				break;
			case ETHROW_OBJECT.eBOMB:
				GameObject gBomb = ObjectPoolManager.Instatiate_FromObjectPool((int)(EOBJECT_TYPE.eAUDIENCE_BOMB), null);
				gBomb.transform.position = transform.position;
				BombObject cBomb = gBomb.GetComponent<BombObject>();
				cBomb.Initialize(ref m_vTargetPos, m_fThrowSpeed);
				AudienceManager.AddBombObject(ref cBomb);
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_AUDIENCE_BOMB);
				break;
		}
	}
	public void AnimationFinish() {
		m_fAnimFinishTime	= 0.0f;
		m_fAnimDeltaTime	= 0.0f;
		m_eState = Audience_Data.EAIMATION_STATE.eIDLE;
	}
	/// <summary>
	/// Plays the voice at most once per start, because the flag is cleared after playing.
	/// </summary>
	public void AudienceVoiceStart_Callback() {
		if (m_bVoiceFlag) {
			AudienceManager.PlayRareVoice();
			m_bVoiceFlag = false;
		}
	}
	/// <summary>
	/// Leaves Anim_Finish true so the Animator treats any current reaction as done.
	/// </summary>
	public void Reset() {
		AnimationFinish();
		m_bVoiceFlag				= false;
		m_bAnimationFlag			= false;
		m_eThrowType				= ETHROW_OBJECT.eNONE;
		m_vTargetPos				= GlobalParam.vZero;
		if (m_cAnimator != null) {
			m_cAnimator.SetBool("Anim_Finish", true);
		}
	}
}
