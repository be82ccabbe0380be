/*
 * Holds an identifier made from a new GUID string and that string's hash, together with a type
 * tag. Equality through CheckID compares only the type and the hash.
 */
using UnityEngine;


public class ID
{
	public enum EID_TYPE
	{
		eNONE = -1,		//eNONE

		eTEMPORARY,		//eTEMPORARY
	}

	public int			m_nID;											//m_nID
	public ID.EID_TYPE	m_eIDType = ID.EID_TYPE.eNONE;					//m_eIDType
	public string		m_strID   = string.Empty;						//m_strID

	
	public void Initialize(ID.EID_TYPE eType)
	{
		m_eIDType = eType;

		//ID
		CreateID();
	}

	
	public void Reset()
	{
		m_strID = string.Empty;
		m_nID	= 0;
	}


	public void CreateID()
	{
		m_strID = System.Guid.NewGuid().ToString();
		// The int is the string's hash, so two different GUIDs could collide and still pass
		// CheckID.
		m_nID = m_strID.GetHashCode();
	}


	public bool CheckID( ID cID )
	{
		if( m_eIDType == ID.EID_TYPE.eNONE )
		{
			//eNONE
		}
		else if( cID.m_eIDType == ID.EID_TYPE.eNONE )
		{
			//eNONE
		}


		//ID
		if( (m_eIDType == cID.m_eIDType) &&
			(m_nID     == cID.m_nID		)
		)
		{
			return true;
		}


		return false;
	}
}
