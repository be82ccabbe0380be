/*
 * Shows a character's total junk points as a floating label. Set must run first: it stores the
 * character, finds the canvas object named after the player number and colors the text with the
 * character's skin color. Until then Update does nothing; afterwards it moves that canvas 1.8
 * units above the character each frame.
 */
using GamepadInput;
using UnityEngine;
using UnityEngine.UI;

//=============================================================================
/**
*@file	PlayerPoint.cs 
*@brief	ジャンクを
*@data	2017/6/13
=============================================================================*/
public class PlayerPoint : MonoBehaviour
{
    Character m_cChara = null;
    RectTransform m_cCnavasTransform = null;
    RectTransform m_cSelfRectTransform = null;
    Text m_cText = null;

    Vector3 offset = new Vector3(0.0f, 1.8f, 0.0f);

    string m_strPlayerNo = string.Empty;

	void Awake()
    {
        m_cSelfRectTransform = GetComponent<RectTransform>();
        m_cText = GetComponentInChildren<Text>();
    }

	void Update()
    {
        if(null == m_cChara)
        {
            return;
        }

       m_cCnavasTransform.transform.position = m_cChara.transform.position + offset;

       m_cText.text = m_cChara.m_cStatus.GetAllJunkPoint().ToString();       

    }

    public void Set(ref Character cChara, int nPlayerNo)
    {
        m_cChara = cChara;

        // The zero-based player number is shifted up by one before the cast, so player 0 becomes
        // index value 1.
        GamePad.Index index = (GamePad.Index)(nPlayerNo + 1);
        m_strPlayerNo = GameDefine.GetPlayerNoText(index);

        // 対象のキャンバスオブジェクトを取得.
        GameObject rTarget = GameObject.Find("PlayerPoint" + m_strPlayerNo);
        m_cCnavasTransform = rTarget.GetComponent<RectTransform>();

        Color cColor = Color.clear;
        GameDefine.GetCharacterSkinColor(m_cChara.GetSkinID(), ref cColor);

        m_cText.color = cColor;
    }
}
