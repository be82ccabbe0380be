/*
 * Turns the character to face its current move direction once per start request. The next Update
 * maps the direction to an axis vector, sets the local rotation, and clears the flag.
 */
using UnityEngine;

public class InputAction_Rotation : Chara_InputAction
{
    //向いている方向
    Vector3 m_vDirection = GlobalParam.vZero; 


    public InputAction_Rotation()
    {

    }

    public override void Update(Character cChara)
    {
        if(m_bStartFlag)
        {
            SetRotation(cChara.m_eDirection);
            // An unmatched direction leaves a zero vector, and the rotation is then kept as it is
            // rather than passing that zero vector to LookRotation.
            if (m_vDirection.sqrMagnitude > 0)
            {
                cChara.GetSelfTrans().localRotation = Quaternion.LookRotation(m_vDirection);
            }
            m_bStartFlag = false;
        }
    }

    private void SetRotation(EMOVE_DIRECTION eDir)
    {
        m_vDirection = GlobalParam.vZero;
        switch (eDir)
        {
            case EMOVE_DIRECTION.eMIN:
                m_vDirection.x = 1;
                break;

            case EMOVE_DIRECTION.eLEFT:
                m_vDirection.x = -1;
                break;

            case EMOVE_DIRECTION.eTOP:
                m_vDirection.z = 1;
                break;

            case EMOVE_DIRECTION.eBOTTOM:
                m_vDirection.z = -1;
                break;

            default:
                break;
        }
    }
}
