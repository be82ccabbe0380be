/*
 * Floats debug labels over AI-driven characters on each UI update, showing each one's enemy type,
 * current priority, or both. Up to ten pre-built child labels are matched by list index to
 * AIManager's NPC list. CheckState rotates the displayed field every three seconds, and
 * SetEnemyType can restrict updates to one enemy type. SetViewValue opens the view or hides it;
 * hiding parks every label off-screen and clears the type filter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Debug_AIInfoPrint : UIPartsBase 
{
	public class Data
	{
		public Text m_cText = null;
		public RectTransform m_cTra = null;
	}

	public enum ESTATE
	{
		eALL = 0,		
		ePRIORITY,		
		eENEMY_TYPE,	

		//-----------------
		eMAX,
	};

	/// <summary>
	/// Starts at eALL, but CheckState never switches back to it, so the combined text shows only
	/// until the first three-second switch.
	/// </summary>
	private ESTATE m_eState = ESTATE.eALL;

	private EnemyManager.EEMENY_TYPE m_eType = EnemyManager.EEMENY_TYPE.eALL;

	readonly Vector3 OFFSET = new Vector3( 0f, 2f, 0f ); 

	/// <summary>
	/// Start fills each of the 10 slots with a Data bound to a child named by its zero-padded
	/// index, so slot 3 looks for Chara_03.
	/// </summary>
	public Data[] m_aDatas = new Data[10];

	private float m_fDeltaTime = 0.0f;

	private void Start()
	{
		RegisterUI( UI.EUI_PARTS_ID.eID_DEBUG_AI_INFO, true );

		for ( int i = 0; i < m_aDatas.Length; i++ )
		{		
			m_aDatas[i] = new Data();
			m_aDatas[i].m_cTra = UIUtility.GetComponent<RectTransform>( transform, "Chara_" + i.ToString("00") );
			m_aDatas[i].m_cText = UIUtility.GetComponent<Text>( transform, "Chara_" + i.ToString("00") );
		}
	}

	protected override void UpdateUI()
    {
		List<NPC_BT> aList = AIManager.GetNPC_BTs();

		CheckState();

		for ( int i = 0; i < aList.Count; i++ )
		{
			Vector3 vPos = aList[i].GetChara().GetSelfTrans().localPosition + OFFSET;

			// Characters past the tenth have no label slot and are skipped.
			if ( i >= m_aDatas.Length )
			{
				continue;
			}			

			switch ( m_eState )
			{
				case ESTATE.eALL:
					// With no type filter, the label shows the enemy type on one line and the
					// current priority on the next.
					if ( m_eType == EnemyManager.EEMENY_TYPE.eALL )
					{
						m_aDatas[i].m_cTra.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay( ref vPos, CameraManager.GetUICamera() );	

						//----
						string strPriority = aList[i].m_cParam.m_eCurrentPriority.ToString();	
						EnemyCharacter cEnemy = aList[i].GetChara() as EnemyCharacter;
						if ( cEnemy != null )
						{
							m_aDatas[i].m_cText.text = cEnemy.m_eType.ToString() + "\n";
						}
						
						m_aDatas[i].m_cText.text += strPriority;
					}
					else
					{
						//----
						EnemyCharacter cEnemy = aList[i].GetChara() as EnemyCharacter;
						// With a type filter, only labels of characters of that type are moved and
						// rewritten; other labels keep their last position and text.
						if ( cEnemy != null &&  m_eType == cEnemy.m_eType )
						{
							m_aDatas[i].m_cTra.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay( ref vPos, CameraManager.GetUICamera() );
							string strPriority = aList[i].m_cParam.m_eCurrentPriority.ToString();
							m_aDatas[i].m_cText.text = strPriority;
						}
					}
					break;
				case ESTATE.ePRIORITY:
					if ( m_eType == EnemyManager.EEMENY_TYPE.eALL )
					{
						m_aDatas[i].m_cTra.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay( ref vPos, CameraManager.GetUICamera() );	
						string strPriority = aList[i].m_cParam.m_eCurrentPriority.ToString();
						m_aDatas[i].m_cText.text = strPriority;
					}
					else
					{				
						//----
						EnemyCharacter cEnemy = aList[i].GetChara() as EnemyCharacter;
						if ( cEnemy != null &&  m_eType == cEnemy.m_eType )
						{
							m_aDatas[i].m_cTra.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay( ref vPos, CameraManager.GetUICamera() );
							string strPriority = aList[i].m_cParam.m_eCurrentPriority.ToString();
							m_aDatas[i].m_cText.text = strPriority;
						}
					}
					break;
				case ESTATE.eENEMY_TYPE:
					if ( m_eType == EnemyManager.EEMENY_TYPE.eALL )
					{
						m_aDatas[i].m_cTra.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay( ref vPos, CameraManager.GetUICamera() );	
						EnemyCharacter cEnemy = aList[i].GetChara() as EnemyCharacter;
						if ( cEnemy != null )
						{
							// The type text ends with a newline in this state too, leaving an
							// empty second line in the label.
							m_aDatas[i].m_cText.text = cEnemy.m_eType.ToString() + "\n";	
						}
					}
					else
					{
						//----
						EnemyCharacter cEnemy = aList[i].GetChara() as EnemyCharacter;
						if ( cEnemy != null &&  m_eType == cEnemy.m_eType )
						{
							m_aDatas[i].m_cTra.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay( ref vPos, CameraManager.GetUICamera() );
							m_aDatas[i].m_cText.text = cEnemy.m_eType.ToString() + "\n";	
						}
					}
					break;
				default:
					break;
			}
		}
    }

	private void CheckState()
	{
		// Accumulates the shared frame delta; after 3 seconds the state flips and the timer
		// restarts at zero, discarding any overshoot (3.02 becomes 0, not 0.02).
		m_fDeltaTime += GlobalParam.s_DeltaTime;

		if ( m_fDeltaTime >= 3.0f )
		{
			// Any state other than eENEMY_TYPE, including eALL, moves to eENEMY_TYPE, so after the
			// first switch the view alternates between type and priority.
			if ( m_eState == ESTATE.eENEMY_TYPE )
			{
				m_eState = ESTATE.ePRIORITY;
			}
			else
			{
				m_eState = ESTATE.eENEMY_TYPE;
			}

			m_fDeltaTime = 0.0f;
		}
	}

	public void SetViewValue( bool bValue )
	{
		if ( bValue == true )
		{
			StartOpenUI();
			SetActive( true );
		}
		else
		{
			// Reset runs before hiding, so the labels are already off-screen when the view is
			// shown again.
			Reset();
			SetActive( false );
		}
	}

	public void SetEnemyType( EnemyManager.EEMENY_TYPE eType )
	{
		m_eType = eType;
	}
	
	public void SetState( ESTATE eState )
	{
		// A state set here lasts only until CheckState's next three-second switch.
		m_eState = eState;
	}
	
	private void Reset()
	{
		for ( int i = 0; i < m_aDatas.Length; i++ )
		{
			// Reset leaves m_eState and the timer untouched, so the rotation continues where it
			// stopped on the next show.
			m_aDatas[i].m_cTra.position = GlobalParam.s_vDisablePos3;
		}

		m_eType = EnemyManager.EEMENY_TYPE.eALL;
	}
}
