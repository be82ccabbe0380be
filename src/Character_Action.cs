/*
 * Base for timed character states: subclasses override the Start, Stop, Finish, Action and
 * SetParam overloads they need and must implement Update, while only the parameterless Start and
 * Stop touch the shared start flag that IsPlayAction returns.
 */
using UnityEngine;

public abstract class Character_Action
{
	protected bool m_bStartFlag;

	protected bool m_bUpdateInitializeFlag;

	public virtual void Start()
	{
		m_bStartFlag = true;
	}

	public virtual void Start(Character cChara)
	{
	}

	public virtual void Start(Character cChara, float fValue)
	{
	}

	public virtual void Stop()
	{
		m_bStartFlag = false;
	}

	public virtual void Stop(Character cChara)
	{
	}

	public virtual void Finish(Character cChara)
	{
	}

	public virtual void Action(Character cChara)
	{
	}

	public virtual void SetParam(Character cChara)
	{
	}

	public virtual void SetParam(EnemyCharacter cEnemy)
	{
	}

	public abstract void Update(Character cChara);

	public virtual bool IsPlayAction()
	{
		return m_bStartFlag;
	}
}
