/*
 * Shows a player-number sprite on a child object 2.5 units up, tinted by gamepad index. Each frame
 * it is rotated to a fixed 70° tilt, independent of the parent's rotation.
 */
using GamepadInput;
using UnityEngine;

public class PlayerIndex : MonoBehaviour
{
	[SerializeField]
	private Sprite[] m_cSprites = null;
	private GamePad.Index m_eIndex;

	private SpriteRenderer m_cRenderer;
	private GameObject m_cObj;
	private Quaternion m_qIdentity = GlobalParam.qIdentity;

	private void Awake()
	{
		m_cObj = new GameObject( "PlayerNo" );
		m_cObj.transform.localPosition = new Vector3( 0, 2.5f, 0 );
		m_cObj.transform.localScale = new Vector3( 0.5f, 0.5f, 0.5f );
		m_cObj.transform.parent = this.transform;
		m_cRenderer = m_cObj.AddComponent<SpriteRenderer>();
	}

	private void Update()
	{
		// World rotation is set each frame, so the label keeps the same tilt whatever the
		// character's facing.
		m_qIdentity = Quaternion.Euler( 70, 0, 0 );

		m_cObj.transform.rotation = m_qIdentity;
	}

	public void SetPlayerNo( GamePad.Index eIndex )
	{
		// Enum value n picks sprite n-1. A value of 0 returns early, leaving the sprite and colour
		// unchanged.
		int index = (int)eIndex - 1;

		if( index == -1 )
		{
			return;
		}

		m_cRenderer.sprite = m_cSprites[index];
		SetColor( eIndex );
	}

	private void SetColor( GamePad.Index eIndex )
	{
		switch( eIndex )
		{
			case GamePad.Index.Min:
				m_cRenderer.color = GlobalParam.cColorRed;
				break;
			case GamePad.Index.Two:
				m_cRenderer.color = GlobalParam.cColorBlue;
				break;
			case GamePad.Index.Three:
				m_cRenderer.color = GlobalParam.cColorYellow;
				break;
			case GamePad.Index.Four:
				m_cRenderer.color = GlobalParam.cColorGray;
				break;
		}
	}

	public void ViewOrNotViewPlayerNo()
	{
		if( m_cRenderer.enabled == true )
		{
			m_cRenderer.enabled = false;
		}
		else
		{
			m_cRenderer.enabled = true;
		}
	}
}
