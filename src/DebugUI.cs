/*
 * Shows the animation state of up to four registered characters as text. SetCharacter puts each
 * character into the first empty slot. Each frame, Update writes a line for every filled slot into
 * the Text with the same index.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugUI : MonoBehaviour
{
    [SerializeField]
    private Text[] m_cTexts;

    /// <summary>
    /// There are four fixed slots, and m_cTexts needs at least as many entries as slots in use.
    /// </summary>
    private Character[] m_cCharas = new Character[4];

    /// <summary>
    /// NPCのキャラクターの番号
    /// </summary>
    private int m_nNPCIndex = 0;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        for (int i = 0; i < m_cCharas.Length; i++)
        {
            if (m_cCharas[i] != null)
            {
                string str = GetText(m_cCharas[i].m_eState);
                // Players are numbered from 1, so slot 0 shows "Player1 State is ..." followed by
                // the state text.
                m_cTexts[i].text = "Player" + (i + 1).ToString() + " State is " + str;
            }
        }
    }

    public void SetCharacter(Character cChara)
    {
        // If all four slots are full, cChara is not stored and index stays 0.
        int index = 0;
        for (int i = 0; i < m_cCharas.Length; i++)
        {
            if (m_cCharas[i] == null)
            {
                m_cCharas[i] = cChara;
                index = i;
                break;
            }
        }

        // A character with an NPC_Character component has its slot recorded in m_nNPCIndex; later
        // NPCs overwrite earlier ones.
        NPC_Character npc = cChara.GetComponent<NPC_Character>();
        if (npc!=null)
        {
            m_nNPCIndex = index;
        }
    }

    private string GetText(ECHARA_ANIM_TYPE eType)
    {
        switch (eType)
        {
            case ECHARA_ANIM_TYPE.eIDLE:
                return "止まっているよ";
            case ECHARA_ANIM_TYPE.eRUN:
                return "走っているよ";
            case ECHARA_ANIM_TYPE.eATTACK_CHARGE:
                return "チャージ中だよ";
            case ECHARA_ANIM_TYPE.eATTACK:
                return "攻撃中だよ";
            case ECHARA_ANIM_TYPE.eDAMANGE:
                return "飛ばされているよ";
            case ECHARA_ANIM_TYPE.eSTUN:
                return "気絶中だよ";
            case ECHARA_ANIM_TYPE.eDEATH:
                return "死んでるよ";
        }

        // States not listed above give an empty string, so the line ends after "State is ".
        return string.Empty;
    }
}
