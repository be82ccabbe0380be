/*
 * Implements a team-owned territory covering a 2×2 block of field cells. Create caches the
 * renderer and default material, Initialize(x, z, team) lays out the four cells and the team, and
 * SetCharacter fills the ally and enemy slots that every later check reads. While a battle is
 * being fought, Update runs CheckObject and then CheckEffect each frame. CheckObject finds which
 * living characters stand inside the zone and times them, and once a timer passes the configured
 * time it asks the character to deliver (ally) or steal (enemy), but only while the other side is
 * absent. CheckEffect then turns the per-slot flags that CheckObject left behind into effects, and
 * CheckObject itself drives controller vibration.
 */
using UnityEngine;

public class Territory : BaseObject
{
	[System.Serializable]
	public class CharaData
	{
		public Character m_cCharacter;

		/// <summary>
		/// Seconds added each frame the character is alive, whether inside or outside the zone;
		/// only a delivery or steal attempt sets it back to zero.
		/// </summary>
		public float m_fDeltaTime;

		/// <summary>
		/// Set to the value returned by OnDeliveryPoint or StealPoint, kept while the character
		/// stays inside, and cleared when it leaves.
		/// </summary>
		public bool m_bSendPointFlag;

		public int m_nAddScore;

		public int m_nStealPoint;

		public Effect.EEFFECTID m_eEffectID;

		public bool m_bNullCharacter = true;

		/// <summary>
		/// Starts true, so a character counts as outside until CheckObject finds it on one of the
		/// cells.
		/// </summary>
		public bool m_bOutOfTerritory = true;

		/// <summary>
		/// Handle returned by EffectManager.PlayEffect; -1 means no effect has been started.
		/// </summary>
		public int m_nEffectID = -1;
	}

	[SerializeField]
	private Material m_cTeamA_AdvantageMaterial;

	[SerializeField]
	private Material m_cTeamB_AdvantageMaterial;

	/// <summary>
	/// Captured in Create so that ChangeAdvantageMaterial(false) can restore it.
	/// </summary>
	private Material m_cDefaultMaterial;

	private MeshRenderer m_cMeshRenderer;

	public GameDefine.ETEAM_TYPE m_eTeamID;

	public int m_nScore;

	/// <summary>
	/// The four covered cells, filled by Initialize as a 2×2 block.
	/// </summary>
	public FieldAddress[] m_aAddress = new FieldAddress[4];

	private float m_fDeltaTime;

	/// <summary>
	/// Passed by ref as the offset for effects attached to characters.
	/// </summary>
	private Vector3 m_vOffset = GlobalParam.vZero;

	[SerializeField]
	private CharaData[] m_aAllyCharacters = new CharaData[4];

	[SerializeField]
	private CharaData[] m_aEnemyCharacters = new CharaData[4];

	[SerializeField]
	private Vector3 vOffset = GlobalParam.vZero;

	/// <summary>
	/// Handle of the ignore-delivery effect; PlayEffect_Ignore starts a new one only while this is
	/// -1.
	/// </summary>
	private int m_nIgnoreID = -1;

	protected override void Create()
	{
		base.Create();
		for (int i = 0; i < m_aAddress.Length; i++)
		{
			m_aAddress[i] = default(FieldAddress);
		}
		m_cMeshRenderer = GetComponentInChildren<MeshRenderer>();
		// A MeshRenderer must exist on this object or a child, because its material is read here
		// and later swapped.
		m_cDefaultMaterial = m_cMeshRenderer.sharedMaterial;
	}

	public override void Initialize()
	{
		m_cSelfTransform.rotation = Quaternion.Euler(0f, 180f, 0f);
	}

	public void Initialize(int nPosX, int nPosZ, GameDefine.ETEAM_TYPE eTeamID)
	{
		Initialize();
		// Fills slots in x-major order. For (3, 5) the slots are (3,5), (3,6), (4,5) and (4,6), so
		// slot 0 is the lowest corner that GetFieldAddress() returns.
		int num = 2;
		int num2 = 2;
		int num3 = 0;
		for (int i = 0; i < num; i++)
		{
			for (int j = 0; j < num2; j++)
			{
				m_aAddress[num3].x = nPosX + i;
				m_aAddress[num3].y = nPosZ + j;
				num3++;
			}
		}
		m_eTeamID = eTeamID;
		ChangeAdvantageMaterial(false);
	}

	/// <summary>
	/// Recreates every slot as empty, then fills slots from index 0 with each team's list; slots
	/// past the list count stay empty. Initialize must run first because m_eTeamID picks both
	/// teams.
	/// </summary>
	public void SetCharacter()
	{
		for (int i = 0; i < m_aAllyCharacters.Length; i++)
		{
			m_aAllyCharacters[i] = new CharaData();
		}
		for (int j = 0; j < m_aEnemyCharacters.Length; j++)
		{
			m_aEnemyCharacters[j] = new CharaData();
		}
		System.Collections.Generic.List<Character> teamCharacters = BattleUtility.GetTeamCharacters(m_eTeamID);
		for (int k = 0; k < teamCharacters.Count; k++)
		{
			m_aAllyCharacters[k].m_bNullCharacter = false;
			m_aAllyCharacters[k].m_cCharacter = teamCharacters[k];
		}
		GameDefine.ETEAM_TYPE enemyTeamID = GetEnemyTeamID();
		System.Collections.Generic.List<Character> teamCharacters2 = BattleUtility.GetTeamCharacters(enemyTeamID);
		for (int l = 0; l < teamCharacters2.Count; l++)
		{
			m_aEnemyCharacters[l].m_bNullCharacter = false;
			m_aEnemyCharacters[l].m_cCharacter = teamCharacters2[l];
		}
	}

	private void Update()
	{
		if (BattleManager.IsBattleFight() && !BattleManager.IsEndBattle())
		{
			CheckObject();
			CheckEffect();
		}
	}

	/// <summary>
	/// Both loops do the same thing. A character is inside only when its rounded x,z matches one of
	/// the cells and it is within 1 unit of this object's planar position. Example: territory at
	/// (3.5, 5.5) and character at (3.2, 5.9) rounds to (3, 6), which matches; the difference (0.3,
	/// −0.4) has a squared length of 0.25 ≤ 1, so the character is inside.
	/// </summary>
	private void CheckObject()
	{
		// Reused as a scratch 2D position for each character.
		Vector2 zero = GlobalParam.vZero;
		Vector2 vector = new Vector2(base.transform.localPosition.x, base.transform.localPosition.z);
		for (int i = 0; i < m_aAllyCharacters.Length; i++)
		{
			if (m_aAllyCharacters[i].m_bNullCharacter)
			{
				continue;
			}
			if (!m_aAllyCharacters[i].m_cCharacter.m_bIsAliveFlag)
			{
				// Dead characters are marked outside so they no longer block the other team; their
				// timer is not advanced.
				m_aAllyCharacters[i].m_bOutOfTerritory = true;
				continue;
			}
			// flag: an attempt was made, so the timer resets. flag2: inside. flag3: the new send
			// flag. flag4: start vibration. flag5: stop vibration.
			bool flag = false;
			bool flag2 = false;
			bool flag3 = m_aAllyCharacters[i].m_bSendPointFlag;
			bool flag4 = false;
			bool flag5 = false;
			Vector3 localPosition = m_aAllyCharacters[i].m_cCharacter.GetSelfTrans().localPosition;
			int num = BattleUtility.RoundToInt(localPosition.x);
			int num2 = BattleUtility.RoundToInt(localPosition.z);
			// Added before the cell test, so a character that returns after enough time away can
			// attempt on its first frame inside.
			m_aAllyCharacters[i].m_fDeltaTime += GlobalParam.s_DeltaTime;
			for (int j = 0; j < m_aAddress.Length; j++)
			{
				if (num != m_aAddress[j].x || num2 != m_aAddress[j].y)
				{
					continue;
				}
				zero.x = m_aAllyCharacters[i].m_cCharacter.transform.localPosition.x;
				zero.y = m_aAllyCharacters[i].m_cCharacter.transform.localPosition.z;
				float sqrMagnitude = (vector - zero).sqrMagnitude;
				if (!(sqrMagnitude <= 1f))
				{
					continue;
				}
				m_aAllyCharacters[i].m_cCharacter.OnAllyTerritory(this);
				m_aAllyCharacters[i].m_bOutOfTerritory = false;
				flag2 = true;
				// While enemies block delivery the timer is not reset, so the attempt fires on the
				// first frame they are gone.
				if (GetDeliveryTime() < m_aAllyCharacters[i].m_fDeltaTime)
				{
					if (IsDeliveryPoint_FromAlly())
					{
						flag3 = m_aAllyCharacters[i].m_cCharacter.OnDeliveryPoint(this);
						flag4 = flag3;
						flag = true;
					}
					else
					{
						flag3 = false;
						flag4 = false;
						flag5 = true;
					}
				}
				// The cells are distinct, so at most one can match.
				break;
			}
			// Leaving the zone clears the send flag and requests that the delivery vibration stop.
			m_aAllyCharacters[i].m_bOutOfTerritory = !flag2;
			if (!flag2)
			{
				m_aAllyCharacters[i].m_bSendPointFlag = false;
				flag5 = true;
			}
			else
			{
				m_aAllyCharacters[i].m_bSendPointFlag = flag3;
			}
			if (flag)
			{
				m_aAllyCharacters[i].m_fDeltaTime = 0f;
			}
			// Vibration is only for human players.
			if (flag4 && !PlayerManager.IsCpuMode(m_aAllyCharacters[i].m_cCharacter.m_ePlayerNo))
			{
				VibrationManager.EasyPlayVibration(InputVib.EVIBRATION_ID.eID_JUNK_DELIVERY, m_aAllyCharacters[i].m_cCharacter.m_eGamePadIndex, true);
			}
			// Stops the pad only when the pattern playing is the delivery one, so other vibrations
			// keep running.
			if (flag5 && !PlayerManager.IsCpuMode(m_aAllyCharacters[i].m_cCharacter.m_ePlayerNo) && VibrationManager.GetPlayVibrationID(m_aAllyCharacters[i].m_cCharacter.m_eGamePadIndex) == InputVib.EVIBRATION_ID.eID_JUNK_DELIVERY)
			{
				VibrationManager.EasyStopVibration(m_aAllyCharacters[i].m_cCharacter.m_eGamePadIndex);
			}
		}
		// Mirrors the ally loop using GetStealTime, IsStealPoint_FromEnemy and StealPoint.
		for (int k = 0; k < m_aEnemyCharacters.Length; k++)
		{
			if (m_aEnemyCharacters[k].m_bNullCharacter)
			{
				continue;
			}
			if (!m_aEnemyCharacters[k].m_cCharacter.m_bIsAliveFlag)
			{
				m_aEnemyCharacters[k].m_bOutOfTerritory = true;
				continue;
			}
			bool flag6 = false;
			bool flag7 = false;
			bool flag8 = m_aEnemyCharacters[k].m_bSendPointFlag;
			bool flag9 = false;
			bool flag10 = false;
			Vector3 localPosition2 = m_aEnemyCharacters[k].m_cCharacter.GetSelfTrans().localPosition;
			int num3 = BattleUtility.RoundToInt(localPosition2.x);
			int num4 = BattleUtility.RoundToInt(localPosition2.z);
			m_aEnemyCharacters[k].m_fDeltaTime += GlobalParam.s_DeltaTime;
			for (int l = 0; l < m_aAddress.Length; l++)
			{
				if (num3 != m_aAddress[l].x || num4 != m_aAddress[l].y)
				{
					continue;
				}
				zero.x = m_aEnemyCharacters[k].m_cCharacter.transform.localPosition.x;
				zero.y = m_aEnemyCharacters[k].m_cCharacter.transform.localPosition.z;
				float sqrMagnitude2 = (vector - zero).sqrMagnitude;
				if (!(sqrMagnitude2 <= 1f))
				{
					continue;
				}
				m_aEnemyCharacters[k].m_cCharacter.OnEnemyTerritory(this);
				m_aEnemyCharacters[k].m_bOutOfTerritory = false;
				flag7 = true;
				if (GetStealTime() < m_aEnemyCharacters[k].m_fDeltaTime)
				{
					if (IsStealPoint_FromEnemy())
					{
						// A local copy is needed because `this` cannot be passed by ref.
						Territory cTerritory = this;
						flag8 = m_aEnemyCharacters[k].m_cCharacter.StealPoint(ref cTerritory);
						flag9 = flag8;
						flag6 = true;
					}
					else
					{
						flag8 = false;
						flag9 = false;
						flag10 = true;
					}
				}
				break;
			}
			m_aEnemyCharacters[k].m_bOutOfTerritory = !flag7;
			if (!flag7)
			{
				m_aEnemyCharacters[k].m_bSendPointFlag = false;
				flag10 = true;
			}
			else
			{
				m_aEnemyCharacters[k].m_bSendPointFlag = flag8;
			}
			if (flag6)
			{
				m_aEnemyCharacters[k].m_fDeltaTime = 0f;
				if (!m_aEnemyCharacters[k].m_bOutOfTerritory)
				{
					m_aEnemyCharacters[k].m_cCharacter.ExistEnemyTerritory(this);
				}
			}
			if (flag9 && !PlayerManager.IsCpuMode(m_aEnemyCharacters[k].m_cCharacter.m_ePlayerNo))
			{
				VibrationManager.EasyPlayVibration(InputVib.EVIBRATION_ID.eID_JUNK_STEAL, m_aEnemyCharacters[k].m_cCharacter.m_eGamePadIndex, true);
			}
			if (flag10 && !PlayerManager.IsCpuMode(m_aEnemyCharacters[k].m_cCharacter.m_ePlayerNo) && VibrationManager.GetPlayVibrationID(m_aEnemyCharacters[k].m_cCharacter.m_eGamePadIndex) == InputVib.EVIBRATION_ID.eID_JUNK_STEAL)
			{
				VibrationManager.EasyStopVibration(m_aEnemyCharacters[k].m_cCharacter.m_eGamePadIndex);
			}
		}
	}

	/// <summary>
	/// Reads the flags CheckObject has just written, so it must run after it. When both sides are
	/// inside, the ignore effect plays. When exactly one side is sending, that side's effect plays;
	/// otherwise every slot's effect is stopped.
	/// </summary>
	private void CheckEffect()
	{
		bool flag = false;
		for (int i = 0; i < m_aAllyCharacters.Length; i++)
		{
			if (!m_aAllyCharacters[i].m_bNullCharacter && m_aAllyCharacters[i].m_cCharacter.m_bIsAliveFlag && m_aAllyCharacters[i].m_bSendPointFlag)
			{
				flag = true;
				break;
			}
		}
		bool flag2 = false;
		for (int j = 0; j < m_aEnemyCharacters.Length; j++)
		{
			if (!m_aEnemyCharacters[j].m_bNullCharacter && m_aEnemyCharacters[j].m_cCharacter.m_bIsAliveFlag && m_aEnemyCharacters[j].m_bSendPointFlag)
			{
				flag2 = true;
				break;
			}
		}
		bool flag3 = false;
		bool flag4 = false;
		for (int k = 0; k < m_aAllyCharacters.Length; k++)
		{
			if (!m_aAllyCharacters[k].m_bNullCharacter && m_aAllyCharacters[k].m_cCharacter.m_bIsAliveFlag && !m_aAllyCharacters[k].m_bOutOfTerritory)
			{
				flag4 = true;
				break;
			}
		}
		for (int l = 0; l < m_aEnemyCharacters.Length; l++)
		{
			if (!m_aEnemyCharacters[l].m_bNullCharacter && m_aEnemyCharacters[l].m_cCharacter.m_bIsAliveFlag && !m_aEnemyCharacters[l].m_bOutOfTerritory)
			{
				flag3 = true;
				break;
			}
		}
		if (flag3 && flag4)
		{
			PlayEffect_Ignore();
		}
		else
		{
			StopEffect_Ignore();
		}
		if (flag && !flag2)
		{
			PlayEffect_Ally(Effect.EEFFECTID.eID_JS_DELIVERY);
		}
		else if (!flag && flag2)
		{
			PlayEffect_Enemy(Effect.EEFFECTID.eID_JS_LOOTING);
		}
		else
		{
			PlayEffect_None();
		}
	}

	/// <summary>
	/// When bAdvantage is true, only eTEAM_B and eMIN get a material; any other team ID keeps its
	/// current one.
	/// </summary>
	public void ChangeAdvantageMaterial(bool bAdvantage)
	{
		if (bAdvantage)
		{
			switch (m_eTeamID)
			{
			case GameDefine.ETEAM_TYPE.eTEAM_B:
				m_cMeshRenderer.sharedMaterial = m_cTeamB_AdvantageMaterial;
				break;
			case GameDefine.ETEAM_TYPE.eMIN:
				m_cMeshRenderer.sharedMaterial = m_cTeamA_AdvantageMaterial;
				break;
			}
		}
		else
		{
			m_cMeshRenderer.sharedMaterial = m_cDefaultMaterial;
		}
	}

	private void PlayEffect_Ally(Effect.EEFFECTID eID)
	{
		for (int i = 0; i < m_aAllyCharacters.Length; i++)
		{
			if (m_aAllyCharacters[i].m_bNullCharacter || !m_aAllyCharacters[i].m_cCharacter.m_bIsAliveFlag)
			{
				continue;
			}
			if (m_aAllyCharacters[i].m_bSendPointFlag)
			{
				// The effect restarts only when a different one is playing, so a character that
				// keeps sending does not get a new effect each frame; any old handle is stopped
				// first.
				if (IsDeliveryPoint_FromAlly() && m_aAllyCharacters[i].m_eEffectID != Effect.EEFFECTID.eID_JS_DELIVERY)
				{
					EffectManager.StopEffect(ref m_aAllyCharacters[i].m_nEffectID);
					Transform parentTransform = m_aAllyCharacters[i].m_cCharacter.GetSelfTrans();
					int nEffectID = EffectManager.PlayEffect(eID, ref parentTransform, ref m_vOffset, true, true);
					m_aAllyCharacters[i].m_eEffectID = eID;
					m_aAllyCharacters[i].m_nEffectID = nEffectID;
				}
			}
			else
			{
				// A character that is not sending loses its effect and its recorded ID.
				EffectManager.StopEffect(ref m_aAllyCharacters[i].m_nEffectID);
				m_aAllyCharacters[i].m_eEffectID = Effect.EEFFECTID.eID_NULL;
			}
		}
	}

	private void PlayEffect_Enemy(Effect.EEFFECTID eID)
	{
		for (int i = 0; i < m_aEnemyCharacters.Length; i++)
		{
			if (m_aEnemyCharacters[i].m_bNullCharacter || !m_aEnemyCharacters[i].m_cCharacter.m_bIsAliveFlag)
			{
				continue;
			}
			if (m_aEnemyCharacters[i].m_bSendPointFlag)
			{
				if (IsStealPoint_FromEnemy() && m_aEnemyCharacters[i].m_eEffectID != Effect.EEFFECTID.eID_JS_LOOTING)
				{
					EffectManager.StopEffect(ref m_aEnemyCharacters[i].m_nEffectID);
					Transform parentTransform = m_aEnemyCharacters[i].m_cCharacter.GetSelfTrans();
					int nEffectID = EffectManager.PlayEffect(eID, ref parentTransform, ref m_vOffset, true, true);
					m_aEnemyCharacters[i].m_nEffectID = nEffectID;
					m_aEnemyCharacters[i].m_eEffectID = eID;
				}
			}
			else
			{
				EffectManager.StopEffect(ref m_aEnemyCharacters[i].m_nEffectID);
				m_aEnemyCharacters[i].m_eEffectID = Effect.EEFFECTID.eID_NULL;
			}
		}
	}

	/// <summary>
	/// Empty or dead slots are skipped, so their effect handles are left as they are.
	/// </summary>
	private void PlayEffect_None()
	{
		for (int i = 0; i < m_aAllyCharacters.Length; i++)
		{
			if (m_aAllyCharacters[i].m_bNullCharacter || !m_aAllyCharacters[i].m_cCharacter.m_bIsAliveFlag)
			{
				continue;
			}
			EffectManager.StopEffect(ref m_aAllyCharacters[i].m_nEffectID);
			m_aAllyCharacters[i].m_eEffectID = Effect.EEFFECTID.eID_NULL;
		}
		for (int j = 0; j < m_aEnemyCharacters.Length; j++)
		{
			if (!m_aEnemyCharacters[j].m_bNullCharacter && m_aEnemyCharacters[j].m_cCharacter.m_bIsAliveFlag)
			{
				EffectManager.StopEffect(ref m_aEnemyCharacters[j].m_nEffectID);
				m_aEnemyCharacters[j].m_eEffectID = Effect.EEFFECTID.eID_NULL;
			}
		}
	}

	private void PlayEffect_Ignore()
	{
		// Calling this again while the effect is playing does nothing.
		if (m_nIgnoreID == -1)
		{
			Vector3 vOffset = m_cSelfTransform.localPosition + this.vOffset;
			m_nIgnoreID = EffectManager.PlayEffect(Effect.EEFFECTID.eID_IGNORE_DELIVERY, ref vOffset, true, true);
		}
	}

	private void StopEffect_Ignore()
	{
		if (m_nIgnoreID != -1)
		{
			EffectManager.StopEffect(ref m_nIgnoreID);
		}
	}

	/// <summary>
	/// No clamping, in either direction.
	/// </summary>
	public void AddPoint(int nPoint)
	{
		m_nScore += nPoint;
	}

	/// <summary>
	/// m_nScore can go below zero.
	/// </summary>
	public void DecreasePoint(int nPoint)
	{
		m_nScore -= nPoint;
	}

	/// <summary>
	/// True when no ally slot is inside. Dead allies count as outside because CheckObject marks
	/// them so.
	/// </summary>
	public bool IsStealPoint_FromEnemy()
	{
		bool flag = false;
		for (int i = 0; i < m_aAllyCharacters.Length; i++)
		{
			if (!m_aAllyCharacters[i].m_bNullCharacter && !m_aAllyCharacters[i].m_bOutOfTerritory)
			{
				flag = true;
				break;
			}
		}
		return !flag;
	}

	/// <summary>
	/// True when no enemy slot is inside.
	/// </summary>
	private bool IsDeliveryPoint_FromAlly()
	{
		bool flag = false;
		for (int i = 0; i < m_aEnemyCharacters.Length; i++)
		{
			if (!m_aEnemyCharacters[i].m_bNullCharacter && !m_aEnemyCharacters[i].m_bOutOfTerritory)
			{
				flag = true;
				break;
			}
		}
		return !flag;
	}

	public bool IsEnemyStealPoint()
	{
		return !IsDeliveryPoint_FromAlly();
	}

	/// <summary>
	/// True when any living ally is inside; the loop checks every slot.
	/// </summary>
	public bool IsAllyChara_InAllyArea()
	{
		bool result = false;
		for (int i = 0; i < m_aAllyCharacters.Length; i++)
		{
			if (!m_aAllyCharacters[i].m_bNullCharacter && !m_aAllyCharacters[i].m_cCharacter.IsDead() && !m_aAllyCharacters[i].m_bOutOfTerritory)
			{
				result = true;
			}
		}
		return result;
	}

	public GameDefine.ETEAM_TYPE GetTeamID()
	{
		return m_eTeamID;
	}

	/// <summary>
	/// Returns the first enemy inside, or null when none is.
	/// </summary>
	public Character GetStealCharacter()
	{
		if (!IsEnemyStealPoint())
		{
			return null;
		}
		for (int i = 0; i < m_aEnemyCharacters.Length; i++)
		{
			if (!m_aEnemyCharacters[i].m_bNullCharacter && !m_aEnemyCharacters[i].m_bOutOfTerritory)
			{
				return m_aEnemyCharacters[i].m_cCharacter;
			}
		}
		return null;
	}

	/// <summary>
	/// The smaller of the score and the steal parameter. With a parameter of 10, a score of 4 gives
	/// 4 and a score of 25 gives 10.
	/// </summary>
	public int GetStealPoint()
	{
		int stealPointParam = GetStealPointParam();
		if (m_nScore > stealPointParam)
		{
			return stealPointParam;
		}
		return m_nScore;
	}

	/// <summary>
	/// During fever time the fever value is used.
	/// </summary>
	public int GetDeliveryPoint()
	{
		if (!BattleManager.IsFerverTime())
		{
			return ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.TERRITORY_DELIVERY_POINT);
		}
		return ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.TERRITORY_DELIVERY_POINT_FEVER);
	}

	public int GetStealPointParam()
	{
		if (!BattleManager.IsFerverTime())
		{
			return ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.TERRITORY_STEAL_POINT);
		}
		return ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.TERRITORY_STEAL_POINT_FEVER);
	}

	private float GetStealTime()
	{
		if (!BattleManager.IsFerverTime())
		{
			return ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.TERRITORY_DELIVERY_TIME);
		}
		return ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.TERRITORY_DELIVERY_TIME_FEVER);
	}

	private float GetDeliveryTime()
	{
		if (!BattleManager.IsFerverTime())
		{
			return ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.TERRITORY_DELIVERY_TIME);
		}
		return ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.TERRITORY_DELIVERY_TIME_FEVER);
	}

	public int GetPoint()
	{
		return m_nScore;
	}

	/// <summary>
	/// Team IDs other than eMIN and eTEAM_B map to eMAX, which SetCharacter then uses to look up
	/// enemies.
	/// </summary>
	private GameDefine.ETEAM_TYPE GetEnemyTeamID()
	{
		switch (m_eTeamID)
		{
		default:
			return GameDefine.ETEAM_TYPE.eMAX;
		case GameDefine.ETEAM_TYPE.eMIN:
			return GameDefine.ETEAM_TYPE.eTEAM_B;
		case GameDefine.ETEAM_TYPE.eTEAM_B:
			return GameDefine.ETEAM_TYPE.eMIN;
		}
	}

	/// <summary>
	/// Returns the territory's own array, so writes through it change the cells this territory
	/// checks.
	/// </summary>
	public void GetFieldAddress(ref FieldAddress[] aAddress)
	{
		aAddress = m_aAddress;
	}

	public FieldAddress GetFieldAddress()
	{
		return m_aAddress[0];
	}

	public bool IsMatchAddress(int nPosX, int nPosZ)
	{
		for (int i = 0; i < m_aAddress.Length; i++)
		{
			if (m_aAddress[i].x == nPosX && m_aAddress[i].y == nPosZ)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears only the score; cells, team and slots keep their values.
	/// </summary>
	public override void Reset()
	{
		m_nScore = 0;
	}
}
