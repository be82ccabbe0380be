/*
 * Shared blackboard for an NPC's AI, holding its path, cursor, target, positions and axis.
 * Decorators read and write these fields, so a value one decorator writes is seen by the next. The
 * constructor pre-fills 32 flag holders. Set copies a subset of another instance's fields and
 * shares its lists rather than duplicating them.
 */
using UnityEngine;
using System;

[Serializable]
public class NPC_Param
{
	public NPC_Param()
	{
        // Each index from 0 to 31 holds a flag holder from the start.
        for (int i = 0; i < 32; ++i) {
            m_listUsually_Params.Add(new Usually_Param());
        }
	}

    /// <summary>
    /// Groups the current and previous priority with the per-command states; Reset returns them all
    /// to eNONE.
    /// </summary>
    public class StateParam
    {
        public StateParam()
        {
        }

        // 更新用に保持しておく
        public AI_Search.EPRIORITY m_eCurrentPriority;
        public AI_Search.EPRIORITY m_eBeforePriority;

        public Com_Exception.ESTATE m_eExceptionState = Com_Exception.ESTATE.eNONE;
        public Com_Dodge.ESTATE m_eDodgeState = Com_Dodge.ESTATE.eNONE;
        public Com_Move.ESTATE m_eMoveState = Com_Move.ESTATE.eNONE;
        public Com_Attack.ESTATE m_eAttackState = Com_Attack.ESTATE.eNONE;

        public void Reset()
        {
            m_eCurrentPriority = AI_Search.EPRIORITY.eNONE;
            m_eBeforePriority = AI_Search.EPRIORITY.eNONE;
            m_eExceptionState = Com_Exception.ESTATE.eNONE;
            m_eDodgeState = Com_Dodge.ESTATE.eNONE;
            m_eMoveState = Com_Move.ESTATE.eNONE;
            m_eAttackState = Com_Attack.ESTATE.eNONE;        
        }
    }
	
	public static readonly int RANDOM_COUNT = 5;
	
    public StateParam m_cStateParam = new StateParam();

	public float m_fFinishPushTime;
	public bool m_bIsNotMoveFlag;
	/// <summary>
	/// Cursor into m_lstMoveToGoal. Decorators treat it as valid only while it is below the list
	/// count, and path builders set it back to 0.
	/// </summary>
	public int m_nMoveToGoalIndex;
	public int m_nGimmickCount;
	public int m_nRandomCount;

	public bool m_bAttackFlag;
	public bool m_bUsuallySetParamFlag;

	public AstarManager.ESTATE m_eSearchState;
	public Character m_cTargetChara;
	
	public bool m_bIsPlayerMoveFlag;

	/// <summary>
	/// Holds a grid direction, with the world z stored in y.
	/// </summary>
	public Vector2 m_vAxis = GlobalParam.vZero2;
	public FieldAddress m_cTargetAddress = new FieldAddress();
    /// <summary>
    /// Starts at (-999, -999), so the first position Dec_MoveStop samples differs from it unless
    /// the NPC stands there. Dec_MoveStop updates it on later samples.
    /// </summary>
    public FieldAddress m_cBeforeAddress = new FieldAddress(-999, -999);
	public Vector3 m_vTargetPos = GlobalParam.vZero;
	/// <summary>
	/// Path of grid nodes, with x and z stored in the Vector2's x and y. It is replaced wholesale
	/// when a new path is built.
	/// </summary>
	public System.Collections.Generic.List<Vector2> m_lstMoveToGoal = new System.Collections.Generic.List<Vector2>();
	public NPC_BT.ENPC_STATE m_eCurrentState = NPC_BT.ENPC_STATE.eNONE;
	public EMOVE_DIRECTION m_eDirection = EMOVE_DIRECTION.eNONE;
	public AI_Search.EPRIORITY m_eCurrentPriority = AI_Search.EPRIORITY.eNOT_SET;
	public AI_Search.EPRIORITY m_eBeforePriority = AI_Search.EPRIORITY.eNOT_SET;
    public Com_Move.ESTATE m_eMoveState = Com_Move.ESTATE.eNONE;
	public System.Collections.Generic.List<Item_Arrow> m_lstArrows = new System.Collections.Generic.List<Item_Arrow>();
	public Vector3 m_vGimmickPos = GlobalParam.vZero;
	/// <summary>
	/// Destination checked by Dec_TargetMoveComplete and set by Dec_IsGimmickPanel.
	/// </summary>
	public Vector3 m_vMovePos = GlobalParam.vZero;
	public Vector3 m_vPlayerPosition = GlobalParam.vZero;
	public EMOVE_DIRECTION m_eBeforeDirection = EMOVE_DIRECTION.eNONE;
	public Vector3 m_vCubePosition = GlobalParam.vZero;

    public Com_Attack.ESTATE m_eAttackState = Com_Attack.ESTATE.eNONE;

	#region - Usually_Param -
	public class Usually_Param
	{
		public Usually_Param() { }
		public bool m_bCheckFlag = false;
	}
	
	public System.Collections.Generic.List<Usually_Param> m_listUsually_Params = new System.Collections.Generic.List<Usually_Param>();
	#endregion		// Usually_Param.

    public Com_Exception.ESTATE m_eExceptionState = Com_Exception.ESTATE.eNONE;

    public Com_Dodge.ESTATE m_eDodgeState = Com_Dodge.ESTATE.eNONE;
    
    /// <summary>
    /// Copies the state, priorities, path, cursor, direction, axis and command states. The path and
    /// flag lists are assigned, so both instances then share them. m_vMovePos, m_vGimmickPos, the
    /// target character, m_cBeforeAddress and m_cStateParam are left untouched.
    /// </summary>
    public void Set(NPC_Param cParam)
    {
        m_eCurrentState = cParam.m_eCurrentState;
        m_eCurrentPriority = cParam.m_eCurrentPriority;
        m_eBeforePriority = cParam.m_eBeforePriority;
        m_vCubePosition = cParam.m_vCubePosition;
        m_vTargetPos = cParam.m_vTargetPos;
        m_lstMoveToGoal = cParam.m_lstMoveToGoal;
        m_nMoveToGoalIndex = cParam.m_nMoveToGoalIndex;
        m_eDirection = cParam.m_eDirection;
        m_vAxis = cParam.m_vAxis;
        m_eAttackState = cParam.m_eAttackState;

        m_eCurrentState = cParam.m_eCurrentState;
        m_eDodgeState = cParam.m_eDodgeState;
        m_eExceptionState = cParam.m_eExceptionState;
        m_eMoveState = cParam.m_eMoveState;
        m_eSearchState = cParam.m_eSearchState;
        m_listUsually_Params = cParam.m_listUsually_Params;
    }
}
