/*
 * Strategy objects that each adjust a Character once per Update call by reading and writing its
 * rigidbody velocity and facing direction. Move_Direction turns the horizontal velocity into one
 * of four facing values.
 */
using UnityEngine;

public abstract class MoveInterface
{
    public abstract void Update(Character cChara);
}

// Rigidbodyからくる移動量で移動方向決定
public class Move_Direction : MoveInterface
{
    /// <summary>
    /// Dead zone: while both x and z stay within 0.015, the previous direction is kept, so a nearly
    /// still body does not flicker between facings.
    /// </summary>
    private float m_fRimitVel = 0.015f;

    public override void Update(Character cChara)
    {
        Vector3 vVelocity = cChara.m_cRigidBody.velocity;

        if (Mathf.Abs(vVelocity.x) <= m_fRimitVel && Mathf.Abs(vVelocity.z) <= m_fRimitVel)
        {
            return;
        }

        // The larger of the x and z components decides the facing, and z wins a tie. For example,
        // velocity (0.5, 0, -2) faces eBOTTOM and (0.5, 0, 0.5) faces eTOP.
        if (Mathf.Abs(vVelocity.x) > Mathf.Abs(vVelocity.z))
        {
            if (vVelocity.x > 0)
            {
                cChara.m_eDirection = EMOVE_DIRECTION.eMIN;
            }
            else
            {
                cChara.m_eDirection = EMOVE_DIRECTION.eLEFT;
            }
        }
        else
        {
            if (vVelocity.z > 0)
            {
                cChara.m_eDirection = EMOVE_DIRECTION.eTOP;
            }
            else
            {
                cChara.m_eDirection = EMOVE_DIRECTION.eBOTTOM;
            }
        }
    }
}

// RigidBodyの移動量のリミット
public class Move_VelocityRimit : MoveInterface
{
    private float m_fMaxSpeed = 10.0f;

    public Move_VelocityRimit(float fMaxSpeed)
    {
        // Replaces the default limit of 10 with the given speed.
        this.m_fMaxSpeed = fMaxSpeed;
    }

    public override void Update(Character cChara)
    {
        Vector3 vVelocity = cChara.m_cRigidBody.velocity;

        int nMuinus = GetMuinus(cChara.m_eDirection);

        if (Mathf.Abs(vVelocity.x) > m_fMaxSpeed)
        {
        }

        if (Mathf.Abs(vVelocity.z) > m_fMaxSpeed)
        {
        }

        cChara.m_cRigidBody.velocity = vVelocity;
    }

    private int GetMuinus(EMOVE_DIRECTION eDir)
    {
        switch (eDir)
        {
            case EMOVE_DIRECTION.eMIN:
                return 1;
            case EMOVE_DIRECTION.eTOP:
                return 1;
            case EMOVE_DIRECTION.eLEFT:
                return -1;
            case EMOVE_DIRECTION.eBOTTOM:
                return -1;
        }

        return 1;
    }
}
