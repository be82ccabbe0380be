/*
 * Fires timed effect, sound, attack, UI, vibration and other events from a motion event table
 * while an Animator plays one layer. Each frame, Update feeds the current and the next clip info
 * into separate tracks and finds each clip's table entry by its name hash. It then turns
 * normalized time into seconds and runs that entry's events in array order once their times pass.
 * Fired flags reset on a clip change or a new loop cycle. Effect handles are shared across the
 * tracks so stop events and clip changes can end them.
 */
using System.Collections.Generic;
using SelroZa;
using UnityEngine;

public class MotionEventController : MonoBehaviour
{
	/// <summary>
	/// Progress through one clip's events: m_nMotionEventPlay is the next index to fire, and
	/// m_bMotionEventExec marks fired indices, with room for 40.
	/// </summary>
	private class MotionEventData
	{
		public MotionEventKunaiData m_cMotionEventData;

		public int m_nMotionEventPlay;

		public int m_nClipNameHash;

		public float m_fElapsedTime;

		public int m_nCurrentLoopCount;

		public float m_fMotionLength;

		public bool[] m_bMotionEventExec = new bool[40];

		public AnimatorStateInfo m_cStateInfo = default(AnimatorStateInfo);

		public void Clear()
		{
			m_cMotionEventData = null;
			m_nMotionEventPlay = 0;
			for (int i = 0; i < m_bMotionEventExec.Length; i++)
			{
				m_bMotionEventExec[i] = false;
			}
			m_nClipNameHash = 0;
			m_fElapsedTime = 0f;
			m_nCurrentLoopCount = 0;
			m_fMotionLength = 0f;
		}
	}

	private const int MOTION_EVENT_MAX = 40;

	/// <summary>
	/// Caps how many events one track fires in a single frame; any beyond that wait for later
	/// frames.
	/// </summary>
	private const int MOTION_EVENT_FRAME_EXEC_MAX = 16;

	[SerializeField]
	private int m_nLayerIndex;

	private bool m_bHasAnimator;

	private Animator m_cAnimator;

	private Character m_cCharacter;

	private BossCharacter m_cBossCharacter;

	private bool m_bBossRobot;

	private MotionEventData m_cNextMotionEventData = new MotionEventData();

	private MotionEventData m_cCurrentMotionEventData = new MotionEventData();

	private int m_nSoundSEHandleID = -1;

	/// <summary>
	/// Effect handles grouped by effect ID, so a later stop event or a flag clear can stop every
	/// instance started.
	/// </summary>
	private Dictionary<int, List<int>> m_dicEffectHandleTable = new Dictionary<int, List<int>>();

	public void Setup(Character cChara)
	{
		m_cAnimator = GetComponent<Animator>();
		m_bHasAnimator = m_cAnimator != null;
		m_cCharacter = cChara;
		m_bBossRobot = false;
	}

	public void Setup(BossCharacter cChara)
	{
		m_cAnimator = GetComponent<Animator>();
		m_bHasAnimator = m_cAnimator != null;
		m_cBossCharacter = cChara;
		m_bBossRobot = true;
	}

	private void Update()
	{
		if (!m_bHasAnimator)
		{
			return;
		}
		AnimatorClipInfo[] currentAnimatorClipInfo = m_cAnimator.GetCurrentAnimatorClipInfo(m_nLayerIndex);
		AnimatorClipInfo[] nextAnimatorClipInfo = m_cAnimator.GetNextAnimatorClipInfo(m_nLayerIndex);
		// Clip setup runs before polling, so a clip change resets flags and swaps tables before
		// any of the new clip's events are checked.
		UpdateAnimationClipSetup(m_cCurrentMotionEventData, ref currentAnimatorClipInfo);
		UpdateAnimationClipSetup(m_cNextMotionEventData, ref nextAnimatorClipInfo);
		if (m_cCurrentMotionEventData.m_cMotionEventData != null)
		{
			AnimatorStateInfo currentAnimatorStateInfo = m_cAnimator.GetCurrentAnimatorStateInfo(m_nLayerIndex);
			UpdateMotionEvent(m_cCurrentMotionEventData, ref currentAnimatorStateInfo);
		}
		if (m_cNextMotionEventData.m_cMotionEventData != null)
		{
			AnimatorStateInfo nextAnimatorStateInfo = m_cAnimator.GetNextAnimatorStateInfo(m_nLayerIndex);
			UpdateMotionEvent(m_cNextMotionEventData, ref nextAnimatorStateInfo);
		}
	}

	private void UpdateAnimationClipSetup(MotionEventData cData, ref AnimatorClipInfo[] aClipInfo)
	{
		if (aClipInfo != null && aClipInfo.Length != 0)
		{
			// Only the first clip info is used; an empty array leaves the track unchanged.
			int hashCode = UtilHash.GetStringHash(aClipInfo[0].clip.name);
			// On a new clip, the old flags are cleared and its effects stopped. The entry is then
			// fetched, which is null for clips without events and disables polling.
			if (cData.m_nClipNameHash != hashCode)
			{
				if (cData.m_cMotionEventData != null)
				{
					MotionEventFlagClear(cData);
				}
				MotionEventKunaiData motionEventData = GetMotionEventData(hashCode);
				cData.m_cMotionEventData = motionEventData;
				cData.m_nClipNameHash = hashCode;
				cData.m_fMotionLength = aClipInfo[0].clip.length;
				cData.m_nCurrentLoopCount = 0;
			}
			if (m_cNextMotionEventData.m_nClipNameHash == hashCode)
			{
				m_cNextMotionEventData.Clear();
			}
		}
	}

	private void UpdateMotionEvent(MotionEventData cData, ref AnimatorStateInfo cStateInfo)
	{
		cData.m_cStateInfo = cStateInfo;
		float normalizedTime = cData.m_cStateInfo.normalizedTime;
		float fMotionLength = cData.m_fMotionLength;
		// Converts normalized time to seconds within one cycle: a 2 s clip at normalizedTime 1.25
		// gives 2.5 % 2 = 0.5 s.
		float num = normalizedTime * fMotionLength;
		cData.m_fElapsedTime = num % fMotionLength;
		// When a looping state passes another whole cycle, elapsed time restarts at 0 and flags
		// clear so events fire again; with m_nCurrentLoopCount 0 this happens at 1.0, then at 2.0.
		if (cData.m_cStateInfo.loop && normalizedTime >= 1f * (float)(cData.m_nCurrentLoopCount + 1))
		{
			cData.m_fElapsedTime = 0f;
			cData.m_nCurrentLoopCount++;
			MotionEventFlagClear(cData);
		}
		// Polls repeatedly so several events crossed in one frame all fire, stopping at the first
		// one not yet due.
		for (int i = 0; i < 16; i++)
		{
			if (!PollMotionEvent(cData))
			{
				break;
			}
		}
	}

	private bool PollMotionEvent(MotionEventData cData)
	{
		bool result = false;
		if (cData == null)
		{
			return result;
		}
		MotionEventParam[] event_all = cData.m_cMotionEventData.event_all;
		if (event_all == null)
		{
			return result;
		}
		// Events must be sorted by time: only the event at the current index is compared, with
		// strict greater-than, so an event at time 0 fires once any time has elapsed.
		if (cData.m_nMotionEventPlay < event_all.Length && !cData.m_bMotionEventExec[cData.m_nMotionEventPlay] && cData.m_fElapsedTime > event_all[cData.m_nMotionEventPlay].time)
		{
			MotionEventParam cParam = event_all[cData.m_nMotionEventPlay];
			ExecMotionEvent(cParam);
			cData.m_bMotionEventExec[cData.m_nMotionEventPlay] = true;
			cData.m_nMotionEventPlay++;
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Runs only the first non-null category in this order, so an entry holding both an effect and
	/// a sound plays only the effect.
	/// </summary>
	private void ExecMotionEvent(MotionEventParam cParam)
	{
		if (cParam.effect != null)
		{
			ExecMotionEvent_Effect(cParam.effect);
			return;
		}
		if (cParam.se != null)
		{
			ExecMotionEvent_SE(cParam.se);
			return;
		}
		if (cParam.attack != null)
		{
			ExecMotionEvent_Attack(cParam.attack);
			return;
		}
		if (cParam.ui != null)
		{
			ExecMotionEvent_UI(cParam.ui);
			return;
		}
		if (cParam.ik != null)
		{
			ExecMotionEvent_IK(cParam.ik);
			return;
		}
		if (cParam.vibration != null)
		{
			ExecMotionEvent_Vibration(cParam.vibration);
			return;
		}
		if (cParam.other != null)
		{
			ExecMotionEvent_Other(cParam.other);
		}
	}

	private void ExecMotionEvent_Effect(MotionEventEffect cEffect)
	{
		Effect.EEFFECTID eEFFECTID = EffectManager.ConvertFileNameHashValueToEffectID(cEffect.effect_hash);
		if (eEFFECTID == Effect.EEFFECTID.eID_NULL)
		{
			return;
		}
		int num = (int)eEFFECTID;
		// A stop event ends every handle recorded for this effect ID and forgets them; with none
		// recorded, it does nothing.
		if (cEffect.stop)
		{
			List<int> list;
			if (!m_dicEffectHandleTable.TryGetValue(num, out list))
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				int handle = list[i];
				EffectManager.StopEffect(ref handle);
			}
			m_dicEffectHandleTable.Remove(num);
			return;
		}
		Transform cBaseTrans = null;
		Character.ECHARA_TRANSFORM hashChangeNodeID = CharaPartCreator.GetHashChangeNodeID(cEffect.node_hash);
		// A node hash that maps to no known node attaches the effect to the character's own
		// transform.
		if (hashChangeNodeID == Character.ECHARA_TRANSFORM.eNONE)
		{
			if (m_bBossRobot)
			{
				cBaseTrans = m_cBossCharacter.GetSelfTransform();
			}
			else
			{
				cBaseTrans = m_cCharacter.GetSelfTrans();
			}
		}
		else if (m_bBossRobot)
		{
			cBaseTrans = m_cBossCharacter.GetNodeTransfrom(hashChangeNodeID);
		}
		else
		{
			cBaseTrans = m_cCharacter.GetTransform(hashChangeNodeID);
		}
		Vector3 cOffsetPos = new Vector3(cEffect.offset_pos_x, cEffect.offset_pos_y, cEffect.offset_pos_z);
		Quaternion cOffsetRot = Quaternion.Euler(cEffect.offset_rot_x, cEffect.offset_rot_y, cEffect.offset_rot_z);
		bool bAutoFrameUpdate = !cEffect.real_time_play;
		Effect.EEFFECTATTACH eAttachType = (Effect.EEFFECTATTACH)cEffect.play_type;
		int value = EffectManager.PlayEffect(eEFFECTID, ref cBaseTrans, ref cOffsetPos, ref cOffsetRot, eAttachType, bAutoFrameUpdate, true);
		// The handle is recorded so a later stop event or MotionEventFlagClear can end it.
		if (!m_dicEffectHandleTable.ContainsKey(num))
		{
			m_dicEffectHandleTable.Add(num, new List<int>());
		}
		m_dicEffectHandleTable[num].Add(value);
	}

	private void ExecMotionEvent_SE(MotionEventSE cSE)
	{
		SoundLabel.ESEID pID = SoundManager.GetSEIDFromKunaiHash(cSE.se_hash);
		// Only the latest sound handle is kept; each new sound overwrites it.
		m_nSoundSEHandleID = SoundManager.PlaySE(pID, 0f);
	}

	private void ExecMotionEvent_Attack(MotionEventAttack cAttack)
	{
		if (cAttack.attack_start_flag == 1)
		{
			// The boss's current behaviour picks the response: jump attack, a movement change for
			// leg attacks, or a dead impact; other behaviours ignore the flag.
			switch (m_cBossCharacter.GetCurrentBehaviour())
			{
			case B_ComRoot.EROOT_STATE.eATTACK_JUMP:
				m_cBossCharacter.OnJumpAttackEvent();
				break;
			case B_ComRoot.EROOT_STATE.eLEG_TAIL_ATTACK:
			case B_ComRoot.EROOT_STATE.eLEG_PUSH_ATTACK:
				m_cBossCharacter.ChangeMoveFlag();
				break;
			case B_ComRoot.EROOT_STATE.eDEAD:
				m_cBossCharacter.OnDeadImpactAttack();
				break;
			}
		}
	}

	private void ExecMotionEvent_UI(MotionEventUI cUI)
	{
		if (cUI.battle_survival_victory_bg_open == 1 && (BattleManager.GetBattleMode() == EBATTLE_MODE.eSURVIVAL || BattleManager.GetBattleMode() == EBATTLE_MODE.eBOSS))
		{
			BattleResultManager.ChangeSurvivalVictoryCut();
		}
	}

	private void ExecMotionEvent_IK(MotionEventIK cIK)
	{
	}

	private void ExecMotionEvent_Vibration(MotionEventVibration cVibration)
	{
		PlayerManager.PlayerCharacterData[] characters = PlayerManager.GetCharacters();
		for (int i = 0; i < characters.Length; i++)
		{
			if (!characters[i].m_bNullCharacter && characters[i].m_bIsAlive && !characters[i].m_bCpu)
			{
				VibrationManager.EasyPlayVibration((InputVib.EVIBRATION_ID)cVibration.vibration_id, characters[i].m_eGamePadIndex, true);
			}
		}
	}

	private void ExecMotionEvent_Other(MotionEventOther cOther)
	{
		// Both fields are checked independently, so one entry can trigger the escape and also
		// change the panel.
		if (cOther.small_boss_espace == 1)
		{
			SmallBossCharacter smallBossCharacter = EnemyManager.GetSmallBossCharacter() as SmallBossCharacter;
			if (smallBossCharacter != null)
			{
				smallBossCharacter.StartEscapeBossRoboCockpit();
			}
		}
		// -1 means no face change; any other value is cast to a panel state for the boss's right
		// body leg.
		if (cOther.boss_face_type != -1)
		{
			BossCharacter bossCharcter = EnemyManager.GetBossCharcter();
			if (bossCharcter != null)
			{
				bossCharcter.GetLegData(BossEnum.ELEG_TYPE.eBODY_RIGHT).ChangePanelEnable((LegData.EPANEL_STATE)cOther.boss_face_type);
			}
		}
	}

	/// <summary>
	/// Stops effects from both tracks, since the handle table is shared, then empties it.
	/// </summary>
	private void MotionEventFlagClear(MotionEventData cData)
	{
		int bMotionEventExecSize = cData.m_bMotionEventExec.Length;
		for (int i = 0; i < bMotionEventExecSize; i++)
		{
			cData.m_bMotionEventExec[i] = false;
		}
		cData.m_nMotionEventPlay = 0;
		foreach (KeyValuePair<int, List<int>> item in m_dicEffectHandleTable)
		{
			List<int> value = item.Value;
			for (int j = 0; j < value.Count; j++)
			{
				int handle = value[j];
				EffectManager.StopEffect(ref handle);
			}
		}
		m_dicEffectHandleTable.Clear();
	}

	/// <summary>
	/// Linear scan for the first entry with this motion hash; returns null when the database is not
	/// loaded or nothing matches.
	/// </summary>
	private static MotionEventKunaiData GetMotionEventData(int nHash)
	{
		MotionEventKunaiInfo s_cMotionEvent = DatabaseManager.s_cMotionEvent;
		if (s_cMotionEvent == null)
		{
			return null;
		}
		MotionEventKunaiData result = null;
		MotionEventKunaiData[] data = s_cMotionEvent.data;
		for (int i = 0; i < data.Length; i++)
		{
			if (data[i].motion_hash == nHash)
			{
				result = data[i];
				break;
			}
		}
		return result;
	}
}
