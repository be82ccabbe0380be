/*
 * Abstract base for the AI's condition nodes. Each subclass reports its kind through
 * GetDecoratorType and answers CheckIsSuccess using the character, the shared NPC_Param and the AI
 * master data held here.
 */
using SelroZa;

public abstract class Decorator_Base
{
	public enum ETYPE
	{
		eNONE = -1,
		eISATTACK,
		eISCREATE_CUBE,
		eMOVE_COMPLETAE,
		eMOVE_STOP,
		eMOVE_TO_FROM_CUBE,
		eNOTHING,
		eSTATE,
		eAROUND_CUBE,
		eIS_4WAY_CHARACTER,
		eIS_WHALE,
        eCOMP_SEND_POINT,
        eCOMP_STEAL_POINT,
        eAROUND_CHARACTER,
		eCHECK_INTERVAL,
		eTARGET_CHARA_DEATH,
		eCHECK_AROUND_CHARA,
		eIS_GIMMICK_PANEL,
		eTARGET_MOVE_COMP,
		eAROUND_PLAYER_NEAR,
		eIS_TERRITORY_STAY,
	}

	protected ETYPE m_eType = ETYPE.eNONE;

	protected NPC_Character m_cSelf;
	protected NPC_Param m_cParam;
	protected BehaviorAIInfoMstd m_cBehaviorAI;

	/// <summary>
	/// The ref parameters only hand in references, so decorators built with the same NPC_Param
	/// share and change one object.
	/// </summary>
	public Decorator_Base(ref NPC_Character cChara, ref NPC_Param cParam, ref BehaviorAIInfoMstd cBehabiorAIInfo)
	{
		m_cSelf = cChara;
		m_cParam = cParam;
		m_cBehaviorAI = cBehabiorAIInfo;
	}

	public abstract bool CheckIsSuccess();

	public abstract ETYPE GetDecoratorType();

	/// <summary>
	/// The default does nothing; stateful decorators override it to clear timers or indices.
	/// </summary>
	public virtual void Reset()
	{
	}
}
