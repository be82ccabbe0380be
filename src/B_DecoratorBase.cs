/*
 * Base for conditions a composite checks each tick; false from CheckDecorator resets the tree, and
 * Reset, empty by default, runs on every tree reset.
 */
using UnityEngine;

/// <summary>
/// デコレーター
/// </summary>
public abstract class B_DecoratorBase
{
    public abstract bool CheckDecorator();

    public string m_strName = string.Empty;     // デコレーター名

    protected BossCharacter m_cBoss;             // BOSS本文
    protected BossParam m_cParam;               // BOSSAI本文

    public B_DecoratorBase(ref BossCharacter cBoss, ref BossParam cParam)
    {
        m_cBoss = cBoss;
        m_cParam = cParam;
    }

    public virtual void Reset()
    {

    }
}
