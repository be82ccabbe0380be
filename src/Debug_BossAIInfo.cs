/*
 * Keeps a debug label over the boss on each UI update and shows its current behaviour as text.
 * When no boss exists it returns early and leaves the label as it was. SetViewValue opens or hides
 * the label.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボスのビヘイビア表示クラス
/// </summary>
public class Debug_BossAIInfo  : UIPartsBase
{
	Text m_cText = null;
	RectTransform m_cRectTrans = null;

	readonly Vector3 OFFSET = new Vector3( 0f, 4f, 0f ); 

	private void Start()
	{
		RegisterUI( UI.EUI_PARTS_ID.eDEBUG_BOSS_AI_INFO, true );

		// Binds the first Text among its children and its own RectTransform once, at start.
		m_cText = GetComponentInChildren<Text>();
		m_cRectTrans = GetComponent<RectTransform>();
	}

	protected override void UpdateUI()
    {
		BossCharacter cBoss = EnemyManager.GetBossCharcter();
		if(cBoss == null)
		{
			return;
		}

		// Uses the world position of the root node and converts it for a screen-space overlay with
		// the UI camera.
		Vector3 vPos = cBoss.GetNodeTransfrom(Character.ECHARA_TRANSFORM.eROOT).position;
		m_cRectTrans.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay( ref vPos, CameraManager.GetUICamera() );	

		//----
		string strBehavior = cBoss.GetCurrentBehaviour().ToString();
		m_cText.text = strBehavior;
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
			SetActive( false );
		}
	}

	private void Reset()
	{

	}
}
