using UnityEngine;
/// <summary>
/// Shows one of two head meshes for an owner character and skins it by the owner's player number
/// and level. The owner is stored for later lookup.
/// </summary>
public class CharaHeadJunkObject : JunkObject
{
	[SerializeField]private MeshRenderer	m_cSweetprot;
	[SerializeField]private MeshRenderer	m_cMagnex;
	private Character							m_cOwnerCharacter;
	public  void SetHeadOwnerCharacter(Character cChara, Chara_Status.ELEVEL eLevel)
	{
		m_cOwnerCharacter = cChara;
		if (cChara.m_ePlayerID == Chara.EPLAYER_CHARACTER_ID.eID_PLAYER_CHARA_MAGNEX) {
			m_cSweetprot.enabled = false;
			m_cMagnex.enabled = true;
			// The MAGNEX mesh takes the skin for the given level directly.
			m_cMagnex.sharedMaterial = CharacterSkinManager.GetCharacterSkinMaterial (cChara.m_ePlayerNo, eLevel);
		} else {
			m_cSweetprot.enabled = true;
			m_cMagnex.enabled = false;

			if (eLevel == Chara_Status.ELEVEL.eLEVEL_3) {
				// Unity returns a copy of sharedMaterials, so at level 3 only slot 1 is replaced
				// in the copy and the array is assigned back.
				Material[] aMate = m_cSweetprot.sharedMaterials;
				aMate [1] = CharacterSkinManager.GetCharacterSkinMaterial (cChara.m_ePlayerNo, Chara_Status.ELEVEL.eLEVEL_3);
				m_cSweetprot.sharedMaterials = aMate;
			} else {
				// Any level other than 3 uses the level 1 skin in slot 0.
				m_cSweetprot.sharedMaterial = CharacterSkinManager.GetCharacterSkinMaterial (cChara.m_ePlayerNo, Chara_Status.ELEVEL.eLEVEL_1);
			}
		}
	}

	public Character GetHeadOwnerCharacter()
	{
		return m_cOwnerCharacter;
	}
}
