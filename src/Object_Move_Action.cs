/*
 * Moves a grid object one or more tiles when it is pushed by a character or hit by an arrow,
 * tweening its local position through DOTweenManager. Two SeqData slots linked to each other (0 to
 * 1, 1 to 0) hold each move's direction, time, start and end positions and tween handle, with a
 * state of none, ready or apply. The push entry points claim a blank slot, mark it applying and
 * call Move, which registers update, complete and stop callbacks. Those callbacks hand over to a
 * ready slot, reset the finished slot, clear the pusher ID and report completion to the
 * BaseObject.
 */
using System;
using UnityEngine;

public class Object_Move_Action : MonoBehaviour
{
    /// <summary>
    /// States of a slot: eNONE is free, eSET_READY waits for the running move to hand over, and
    /// eAPPLY is the move being played.
    /// </summary>
    public enum EOMA_MOVE_STATE
    {
        eNONE = -1,
        eSET_READY= 0,
        eAPPLY,
    }

    [Serializable]
    public class SeqData
    {
        public int                  m_nSelfIndex;
        public int                  m_nNextIndex;
        /// <summary>
        /// Tween handle from DOTweenManager; a negative value means no tween, which IsPlaying
        /// relies on.
        /// </summary>
        public int                  m_nMoveHandle = -1;

        public int                  m_nDinstance;

        public float                m_fTime;

        public EOMA_MOVE_STATE      m_eState = EOMA_MOVE_STATE.eNONE;

        public EPUSH_OBJECT_TYPE    m_ePushType;
    
        public Vector3          m_vStartPos = GlobalParam.vZero;
        public Vector3          m_vPos = GlobalParam.vZero;

        public FieldAddress     m_cAddress = new FieldAddress();
        public EMOVE_DIRECTION      m_eDirection = EMOVE_DIRECTION.eNONE;
        /// <summary>
        /// Grid-aligned destination computed in Move and read by GetEndPos and CalcPosition.
        /// </summary>
        public Vector3          m_vEndPos = GlobalParam.vZero;

        public SeqData(int nSelfIndex, int nNextIndex)
        {
            m_nSelfIndex = nSelfIndex;
            m_nNextIndex = nNextIndex;
        }


        public void SetNextIndex(int nIndex)
        {
            m_nNextIndex = nIndex;
        }


        public void SetParam(EMOVE_DIRECTION eDir, float fTime)
        {
            m_eDirection = eDir;
            m_fTime = fTime;
        }

        public void SetAddress(FieldAddress cAddress)
        {
            m_cAddress = cAddress;
        }


        /// <summary>
        /// シーケンスをリセットする関数
        /// </summary>
        public void Reset()
        {
            // The state is cleared before the tween is stopped, so a stop callback that resets
            // this same slot sees eNONE and does not stop it a second time.
            if (m_eState != EOMA_MOVE_STATE.eNONE)
            {
                m_eState = EOMA_MOVE_STATE.eNONE;
                DOTweenManager.StopTweenPosition(ref m_nMoveHandle);
            }

			m_ePushType = EPUSH_OBJECT_TYPE.eNONE;
            m_eDirection = EMOVE_DIRECTION.eNONE;
            m_fTime = 0.0f;
        }
    }


    private Rigidbody		m_cRigidBody;
    private Transform		m_cSelfTransform;
	private BaseObject      m_cBaseObject;

    /// <summary>
    /// Both slots are filled in Awake; each slot's next index points at the other, so a finished
    /// move can hand over to the waiting one.
    /// </summary>
    public SeqData[] m_aSeqDatas = new SeqData[2];
    /// <summary>
    /// Read in this class only by IsPlaying, so a playing suction tween also counts as playing,
    /// though this slot is never handed out by GetBlankSeqData.
    /// </summary>
    public SeqData m_cSuctionSeqData = new SeqData(0, 0);


    [SerializeField]
    [Header("１マスに進む時間")]
    [Space( 8.0f )]
    private float m_fMoveTime = 0.4f;

    [SerializeField]
    [Header("移動できる幅")]
    [Space(8.0f)]
    private float   m_fDifference_Value = 0.005f;
    private int     m_nDistanceValue;

    [SerializeField]
    private bool m_bDebugFlag = false;


    EMOVE_DIRECTION m_eDirection = EMOVE_DIRECTION.eNONE;
    Vector3         m_vSavePosition = GlobalParam.vZero;

	/// <summary>
	/// ID of the character or cube currently pushing, -999 when none; while set, repeat pushes from
	/// the same ID are ignored.
	/// </summary>
	int             m_nPushCharacterID = -999;
	public int      m_nPushItemID = -999;

    int             m_nMaxTileNum_X;
    int             m_nMaxTileNum_Z;

    /// <summary>
    /// Requires a BaseObject on the same GameObject, since its rigidbody is read straight from it.
    /// </summary>
    private void Awake()
    {
        m_cSelfTransform = transform;
        m_cBaseObject = GetComponent<BaseObject>();
        m_cRigidBody = m_cBaseObject.m_cRigidBody;

        // C# evaluates the element index before the constructor argument, so this builds slot 0
        // with next 1 and slot 1 with next 0.
        int nIndex = 0;
        m_aSeqDatas[nIndex] = new SeqData(nIndex++, 1);
        m_aSeqDatas[nIndex] = new SeqData(nIndex++, 0);
    }


    // Use this for initialization
    void Start ()
	{
        m_nMaxTileNum_X = TileManager.s_TileNum_X;
        m_nMaxTileNum_Z = TileManager.s_TileNum_Z;
    }

	public void SetParam(Character cChara)
	{
		// The character's per-tile move time replaces the inspector value used by character
		// pushes.
		m_fMoveTime = cChara.m_fMoveTime;
	}

	// Update is called once per frame
	void Update ()
    {
    }



	/// <summary>
	/// Character push: claims a blank slot, snaps the object to whole tiles and starts a tween of
	/// nDistance tiles; it returns silently when no slot is blank, the object is dead, or this
	/// character ID is already pushing.
	/// </summary>
	public void _Test_PushCharaToObject(int nDistance, EMOVE_DIRECTION eDir, int nID, ref FieldAddress cPushCharaAddress)
	{
		SeqData cSeqData = GetBlankSeqData();

		// シーケンスデータが満杯の時は何もしない
		if (cSeqData == null)
		{
			return;
		}

		if(m_cBaseObject.m_bIsAliveFlag == false)
		{
			return;
		}

		// 移動待機中に何回も呼ばれるのを抑止する
		if(nID == m_nPushCharacterID)
		{
			return;
		}

        // 端数が残ってたら埋める
        Vector3 pos = m_cSelfTransform.localPosition;
        pos.x = BattleUtility.RoundToInt(pos.x);
        pos.z = BattleUtility.RoundToInt(pos.z);
        m_cSelfTransform.localPosition = pos;

        // For example, 3 tiles at the default 0.4 seconds per tile gives a 1.2 second tween.
        float fTime = nDistance * m_fMoveTime;

        cSeqData.SetParam(eDir, fTime);
        // Shifts the pusher's address one tile against the push direction before it is stored in
        // the slot.
        FixTilePos(ref cPushCharaAddress, eDir);
        cSeqData.SetAddress(cPushCharaAddress);

		if (IsPlaying() == true)
		{
			// While another tween plays, the slot keeps these parameters but stays eNONE, so later
			// calls still treat it as blank.
			return;
		}

		// Marking the slot eAPPLY before Move makes Move play the tween at once.
		SetApply(ref cSeqData);
		m_nPushCharacterID = nID;

		m_cBaseObject.ToBeMoved_ByChara(eDir);

		// 移動開始
		Move(ref cSeqData, nDistance, eDir, fTime, EPUSH_OBJECT_TYPE.eCHARA);
	}

    /// <summary>
    /// Arrow push: like the character push, but it snaps to the given address (its y becomes z),
    /// uses the caller's per-tile time, and cancels running sequences instead of bailing out; it
    /// returns true only when a move was started.
    /// </summary>
    public bool _Test_ArrowToObject(int nDistance, EMOVE_DIRECTION eDir, int nID, float fMoveTime, ref FieldAddress cAddress)
    {
        SeqData cSeqData = GetBlankSeqData();

        // シーケンスデータが満杯の時は何もしない
        if (cSeqData == null)
        {
            return false;
        }

        if (m_cBaseObject.m_bIsAliveFlag == false)
        {
            return false;
        }

        // 移動待機中に何回も呼ばれるのを抑止する
        if (nID == m_nPushItemID)
        {
            return false;
        }

        Vector3 pos = m_cSelfTransform.localPosition;
        pos.x = cAddress.x;
        pos.z = cAddress.y;
        m_cSelfTransform.localPosition = pos;

        float fTime = nDistance * fMoveTime;

        cSeqData.SetParam(eDir, fTime);
        cSeqData.SetAddress(cAddress);

        if (IsPlaying() == true)
        {
            // Resets every slot that is not eNONE, which also stops its tween, so the arrow move
            // replaces the current one.
            ResetSequence();
        }

        SetApply(ref cSeqData);
        m_nPushItemID = nID;

        m_cBaseObject.ToBeMoved_ByArrow(eDir);

        // 移動開始
        Move(ref cSeqData, nDistance, eDir, fTime, EPUSH_OBJECT_TYPE.eARROW);

        return true;
    }

    private void Move(ref SeqData cSeqData, int nDinstance, EMOVE_DIRECTION eDir, float fTime, EPUSH_OBJECT_TYPE eType)
	{
		// The indices are copied into locals because the callbacks below outlive this call and
		// look slots up by index.
		int nNextIndex = cSeqData.m_nNextIndex;
		int nSelfIndex = cSeqData.m_nSelfIndex;

		FieldAddress cAddress = cSeqData.m_cAddress;
		Vector3	vPos = transform.localPosition;
		Vector3	vEndPos = transform.localPosition;
		
        // Arrow moves start from the stored address; other pushes start from the current position
        // rounded to whole tiles, with y kept.
        if(eType == EPUSH_OBJECT_TYPE.eARROW)
        {
            vPos.x = cAddress.x;
            vPos.z = cAddress.y;
            vEndPos.x = cAddress.x;
            vEndPos.z = cAddress.y;
        }
        else
        {
            vPos.x = BattleUtility.RoundToInt(vPos.x);
            vPos.z = BattleUtility.RoundToInt(vPos.z);
            vEndPos.x = BattleUtility.RoundToInt(vEndPos.x);
            vEndPos.z = BattleUtility.RoundToInt(vEndPos.z);
        }

		// 移動距離算出
		SetEndPos(ref vEndPos, eDir, nDinstance);


        // The end position was moved nDinstance tiles along eDir by SetEndPos; for example, eMIN
        // from x 2 with distance 3 ends at x 5.
        cSeqData.m_vStartPos = vPos;
		// 終端posを渡しておく
		cSeqData.m_vEndPos = vEndPos;
		cSeqData.m_ePushType = eType;
		cSeqData.m_nDinstance = nDinstance;


        // The tween runs from vPos to vEndPos over fTime; its handle is kept in the slot for later
        // play and stop calls.
        int nHandle = DOTweenManager.SetTweenPosition(transform, ref vPos, ref vEndPos, fTime);
        cSeqData.m_nMoveHandle = nHandle;
        DOTweenManager.RegisterTweenPositionCallback_Update(nHandle,
            () =>
            {
                // Reports progress on every tween update, using this slot's current direction and
                // the captured end position.
                m_cBaseObject.OnUpdateMoveAction(eType, m_aSeqDatas[nSelfIndex].m_eDirection, ref vEndPos);
                // If any slot waits in eSET_READY, this tween is stopped, the waiting slots are
                // promoted to eAPPLY and played, and the linked slot's tween is played too.
                if (CheckMoveReady())
                {
                    DOTweenManager.StopTweenPosition(ref nHandle);
                    StartSequence();
                    DOTweenManager.PlayTweenPosition(m_aSeqDatas[nNextIndex].m_nMoveHandle);
                }
            }
        );

        DOTweenManager.RegisterTweenPositionCallback_Complete(nHandle,
            () =>
            {
                // On completion, the slot and the pusher ID for this push type are cleared,
                // freeing both for the next push.
                ResetSequence(nSelfIndex);
				ResetID(eType);

				// 次のシーケンスが元々存在しない or 状態がEOMA_MOVE_STATE.eNONEなら終了
				if (m_aSeqDatas[nNextIndex].m_eState == EOMA_MOVE_STATE.eNONE)
                {
					// When the linked slot is idle, the whole move is over and the BaseObject is
					// told; otherwise the linked slot takes over.
					m_cBaseObject.OnCompleteMoveAction( m_cBaseObject );
				}
                else
                {
                    StartSequence();
                    DOTweenManager.PlayTweenPosition(m_aSeqDatas[nNextIndex].m_nMoveHandle);
                }
            }
        );


		// 停止処理
		DOTweenManager.RegisterTweenPositionCallback_Stop(nHandle, () =>
				{
					// 自分をもち上げた奴をリセットする
					ResetID( eType );
					// 使ったシーケンスをリセットする
					ResetSequence( nSelfIndex );
				}
		);


		// Slots already marked eAPPLY by the callers play immediately; a slot left in eSET_READY
		// waits for the hand-over in the callbacks above.
		if (cSeqData.m_eState != EOMA_MOVE_STATE.eSET_READY)
        {
            DOTweenManager.PlayTweenPosition(cSeqData.m_nMoveHandle);
            m_cBaseObject.OnPlayMoveAction(eType, eDir);
        }
	}

    // 移動方向補正
    private void FixTilePos(ref FieldAddress cAddress, EMOVE_DIRECTION eDir)
    {
		// Moves the address one tile opposite to eDir, the reverse of SetEndPos: eMIN decrements
		// x, eLEFT increments x, eTOP decrements y and eBOTTOM increments y; other directions
		// leave it unchanged.
		switch (eDir)
		{
			case EMOVE_DIRECTION.eMIN:
				cAddress.x--;
				break;
			case EMOVE_DIRECTION.eLEFT:
				cAddress.x++;
				break;
			case EMOVE_DIRECTION.eTOP:
				cAddress.y--;
				break;
			case EMOVE_DIRECTION.eBOTTOM:
				cAddress.y++;
				break;
		}
	}

	/// <summary>
	/// 空きのシーケンスデータを探す関数
	/// </summary>
	SeqData GetBlankSeqData()
	{
		// 配列内で空きのシーケンスデータを返す
		for (int i = 0; i < m_aSeqDatas.Length; i++)
		{
			// Returns the first slot in eNONE, or null when both slots are in use.
			if (m_aSeqDatas[i].m_eState == EOMA_MOVE_STATE.eNONE)
			{
				return m_aSeqDatas[i];
			}
		}
		return null;
	}

    /// <summary>
    /// 現在移動しているシーケンスデータを探す関数
    /// </summary>
    public SeqData GetApplySeqData()
	{
		// 配列内で適応中のシーケンスデータを返す
		for (int i = 0; i < m_aSeqDatas.Length; i++)
		{
			// Returns the first eAPPLY slot, or null when there is none; GetEndPos, ChangeEndPos
			// and CalcPosition depend on this result.
			if (m_aSeqDatas[i].m_eState == EOMA_MOVE_STATE.eAPPLY)
			{
				return m_aSeqDatas[i];
			}
		}

		return null;
	}


	/// <summary>
	/// シーケンス開始関数
	/// </summary>
	void StartSequence()
	{
		int nNum = m_aSeqDatas.Length;
		for (int i = 0; i < nNum; i++)
		{
			// 準備状態ならば
			if (m_aSeqDatas[i].m_eState == EOMA_MOVE_STATE.eSET_READY)
			{
				// 適用状態にして移動を開始する
				m_aSeqDatas[i].m_eState = EOMA_MOVE_STATE.eAPPLY;
				// Plays each promoted slot's tween and notifies the BaseObject with that slot's
				// push type and direction.
				DOTweenManager.PlayTweenPosition(m_aSeqDatas[i].m_nMoveHandle);
				m_cBaseObject.OnPlayMoveAction(m_aSeqDatas[i].m_ePushType, m_aSeqDatas[i].m_eDirection);
			}
		}
	}

	/// <summary>
	/// シーケンスが動作中かチェックする関数
	/// </summary>
	/// <returns>動作中ならtrue</returns>
	bool IsPlaying()
	{
		// True when a slot or the suction slot has a valid handle whose tween DOTweenManager
		// reports as playing; slot states are not consulted.
		foreach (SeqData cSeqData in m_aSeqDatas)
		{
			// 存在している && プレイ中ならば
			if (cSeqData.m_nMoveHandle >= 0 && DOTweenManager.IsPlaying(cSeqData.m_nMoveHandle))
			{
				return true;
			}
		}

		if (m_cSuctionSeqData.m_nMoveHandle >= 0 && DOTweenManager.IsPlaying(m_cSuctionSeqData.m_nMoveHandle))
		{
			return true;
		}

		return false;
	}




    void Suction()
    {
        // Requires an eAPPLY slot, and moves the object by that slot's m_vPos once per call.
        SeqData cSeqData = GetApplySeqData();
        Vector3 vVel = cSeqData.m_vPos;
        Vector3 currentPos = transform.localPosition;
        transform.localPosition = currentPos + vVel;
    }


    bool CheckMoveReady()
    {
        int nMaxIndex = m_aSeqDatas.Length;
        for (int i = 0; i < nMaxIndex; i++)
        {
            if(m_aSeqDatas[i].m_eState == EOMA_MOVE_STATE.eSET_READY)
            {
                return true;
            }
        }

        return false;
    }


    void SetMoveReady(ref SeqData cSeqData)
    {
        cSeqData.m_eState = EOMA_MOVE_STATE.eSET_READY;
    }

    void SetApply(ref SeqData cSeqData)
    {
        cSeqData.m_eState = EOMA_MOVE_STATE.eAPPLY;
    }

    /// <summary>
    /// Unlike SetEndPos, this overwrites the axis value with the signed distance instead of adding
    /// to it; eMIN and eTOP give positive values, eLEFT and eBOTTOM negative ones.
    /// </summary>
    void SetDistance(ref Vector3 vPos, EMOVE_DIRECTION eDir, int nDinstance)
    {
        switch (eDir)
        {
            case EMOVE_DIRECTION.eMIN:
                vPos.x = nDinstance;
                break;

            case EMOVE_DIRECTION.eLEFT:
                vPos.x = -nDinstance;
                break;

            case EMOVE_DIRECTION.eTOP:
                vPos.z = nDinstance;
                break;

            case EMOVE_DIRECTION.eBOTTOM:
                vPos.z = -nDinstance;
                break;
        }
    }

    public void ResetSequence(int nIndex)
    {
        m_aSeqDatas[nIndex].Reset();
    }

    public void ResetSequence()
    {
        int nMaxIndex = m_aSeqDatas.Length;
        for (int nIndex = 0; nIndex < nMaxIndex; nIndex++)
        {
            // Only slots not in eNONE are reset, so idle slots keep their stored parameters.
            if(m_aSeqDatas[nIndex].m_eState != EOMA_MOVE_STATE.eNONE)
            {
                ResetSequence(nIndex);
            }
        }
    }

    public bool IsMove()
    {
        bool bIsPulled = false;
		for (int i = 0; i < m_aSeqDatas.Length; i++)
		{
			// 移動中ならtrueを返す
			if (m_aSeqDatas[i].m_eState != EOMA_MOVE_STATE.eNONE)
			{
				bIsPulled = true;
			}
		}
		return bIsPulled;
	}

    bool CheckDirection(EMOVE_DIRECTION eDir)
    {
        // 未設定状態
        if (m_eDirection == EMOVE_DIRECTION.eNONE)
        {
            // With no stored direction, any direction is accepted; otherwise only the exact
            // opposite of the stored one is rejected.
            return true;
        }
        // 設定されているときは

        switch( eDir )
        {
            case EMOVE_DIRECTION.eLEFT:
                if( m_eDirection == EMOVE_DIRECTION.eMIN)
                {
                    return false;
                }
                break;

            case EMOVE_DIRECTION.eMIN:
                if (m_eDirection == EMOVE_DIRECTION.eLEFT)
                {
                    return false;
                }
                break;

            case EMOVE_DIRECTION.eTOP:
                if (m_eDirection == EMOVE_DIRECTION.eBOTTOM)
                {
                    return false;
                }
                break;

            case EMOVE_DIRECTION.eBOTTOM:
                if (m_eDirection == EMOVE_DIRECTION.eTOP)
                {
                    return false;
                }
                break;
        }

        return true;
    }

    public void GetEndPos(ref Vector3 vPos)
    {
        // Copies the applying slot's end position, so a slot in eAPPLY must exist.
        vPos = GetApplySeqData().m_vEndPos;
    }

    public void SetEndPos(ref Vector3 vEndPos, EMOVE_DIRECTION eDir, int fDistance)
    {
        switch (eDir)
        {
            case EMOVE_DIRECTION.eMIN:
                vEndPos.x += fDistance;
                break;

            case EMOVE_DIRECTION.eTOP:
                vEndPos.z += fDistance;
                break;

            case EMOVE_DIRECTION.eBOTTOM:
                vEndPos.z -= fDistance;
                break;

            case EMOVE_DIRECTION.eLEFT:
                vEndPos.x -= fDistance;
                break;
        }
    }

    /// <summary>
    /// Rebases the running tween onto a new position vPos. The applying slot's start and end
    /// offsets from the current position are added to vPos, start is pushed one tile further along
    /// the move direction, and the tween is retargeted. For example, current (3,0,5), start
    /// (2,0,5), end (5,0,5) and vPos (7,0,3) give end (9,0,3) and start (6,0,3), which becomes
    /// (7,0,3) for eMIN.
    /// </summary>
    public void ChangeEndPos(ref Vector3 vPos, ref Vector3 vEndPos, ref Vector3 vStartPos)
    {
        Vector3 vCurrent = m_cSelfTransform.localPosition;
        vPos.y = vCurrent.y;

		CalcPosition(ref vPos, ref vEndPos, ref vStartPos);

		// 始点を一歩先にしとく
		SeqData cData = GetApplySeqData();

		// With no applying slot, nothing is retargeted and vEndPos and vStartPos are left as
		// passed in.
		if (cData != null)
		{
			switch (cData.m_eDirection)
			{
				case EMOVE_DIRECTION.eMIN:
					vStartPos.x++;
					break;
				case EMOVE_DIRECTION.eLEFT:
					vStartPos.x--;
					break;
				case EMOVE_DIRECTION.eTOP:
					vStartPos.z++;
					break;
				case EMOVE_DIRECTION.eBOTTOM:
					vStartPos.z--;
					break;
			}

			DOTweenManager.ChangePos(cData.m_nMoveHandle, ref vStartPos, ref vEndPos);
		}
	}

	/// <summary>
	/// Translates the applying slot's start and end, taken relative to the current position, onto
	/// vPos and rounds x and z; the outputs are untouched when no slot is applying.
	/// </summary>
	private void CalcPosition(ref Vector3 vPos, ref Vector3 vEndPos, ref Vector3 vStartPos)
	{
		SeqData cData = GetApplySeqData();

		if (cData != null)
		{
			Vector3 vVecEnd = cData.m_vEndPos - m_cSelfTransform.localPosition;
			Vector3 vVecStart = cData.m_vStartPos - m_cSelfTransform.localPosition;
			vEndPos = vPos + vVecEnd;
			vStartPos = vPos + vVecStart;

			vEndPos.x = BattleUtility.RoundToInt(vEndPos.x);
			vEndPos.z = BattleUtility.RoundToInt(vEndPos.z);
			vStartPos.x = BattleUtility.RoundToInt(vStartPos.x);
			vStartPos.z = BattleUtility.RoundToInt(vStartPos.z);
		}
	}

	private bool CheckPosition(EMOVE_DIRECTION eDir)
    {
        // Reports whether the current x or z has reached or passed its rounded value in the move
        // direction: eMIN and eTOP need the current value at or above it, eLEFT and eBOTTOM at or
        // below it.
        Vector3 vCurrent = transform.localPosition;

        Vector3 vBase = transform.localPosition;
        vBase.x = BattleUtility.RoundToInt(vCurrent.x);
        vBase.z = BattleUtility.RoundToInt(vCurrent.z);

        switch (eDir)
        {
            case EMOVE_DIRECTION.eBOTTOM:
                if ( vCurrent.z <= vBase.z )
                { 
                    return true;
                }
                break;

            case EMOVE_DIRECTION.eLEFT:
                if ( vCurrent.x <= vBase.x  )
                {
                    return true;
                }
                break;

            case EMOVE_DIRECTION.eMIN:
                if( vCurrent.x >= vBase.x )
                {
                    return true;
                }
                break;

            case EMOVE_DIRECTION.eTOP:
                if ( vCurrent.z >= vBase.z )
                {
                    return true;
                }
                break;
        }

        return false;
    }


    /// <summary>
    /// Characters and cubes share one pusher ID; arrows have their own.
    /// </summary>
    public void SetID(EPUSH_OBJECT_TYPE eType, int nID)
    {
        switch (eType)
        {
            case EPUSH_OBJECT_TYPE.eCHARA:
                m_nPushCharacterID = nID;
                break;

            case EPUSH_OBJECT_TYPE.eCUBE:
                m_nPushCharacterID = nID;
                break;

            case EPUSH_OBJECT_TYPE.eARROW:
                m_nPushItemID = nID;
                break;
        }
    }

    /// <summary>
    /// Resets both slots, which stops any active tweens, clears the stored direction and returns
    /// both pusher IDs to -999.
    /// </summary>
    public void AllReset()
    {
        int nMaxIndex = m_aSeqDatas.Length;
        for (int i = 0; i < nMaxIndex; i++)
        {
            m_aSeqDatas[i].Reset();
        }
        m_eDirection = EMOVE_DIRECTION.eNONE;

        m_nPushItemID = -999;
        m_nPushCharacterID = -999;
    }


    public void ResetID(EPUSH_OBJECT_TYPE eType)
    {
        switch (eType)
        {
            case EPUSH_OBJECT_TYPE.eCHARA:
                m_nPushCharacterID = -999;
                break;

            case EPUSH_OBJECT_TYPE.eCUBE:
                m_nPushCharacterID = -999;
                break;

            case EPUSH_OBJECT_TYPE.eARROW:
                m_nPushItemID = -999;
                break;
        }
    }



    public int GetPushCharacterID() { return m_nPushCharacterID; }
	public int GetPushItemID() { return m_nPushItemID; }
	/// <summary>
	/// These accessors each read the first eAPPLY slot, falling back to eNONE, 0 or 0 when no slot
	/// applies.
	/// </summary>
	public EMOVE_DIRECTION GetDirection()
    {
        int nIndex = m_aSeqDatas.Length;
        for (int i = 0; i < nIndex; i++)
        {
            if (m_aSeqDatas[i].m_eState == EOMA_MOVE_STATE.eAPPLY)
            {
                return m_aSeqDatas[i].m_eDirection;
            }
        }
        return EMOVE_DIRECTION.eNONE;
    }

    public float GetMoveTime()
    {
        int nIndex = m_aSeqDatas.Length;
        for (int i = 0; i < nIndex; i++)
        {
            if (m_aSeqDatas[i].m_eState == EOMA_MOVE_STATE.eAPPLY)
            {
                return m_aSeqDatas[i].m_fTime;
            }
        }
        return 0f;
    }

    /// <summary>
    /// Gives the remaining tiles along the move axis. CalcPosition, anchored at the current
    /// position, yields the applying slot's end rounded, and the difference is truncated before its
    /// absolute value is taken; for example, end x 5 and current x 2.6 give 2.4, which truncates to
    /// 2. With no applying slot the direction is eNONE and the result is 0.
    /// </summary>
    public int GetRemainDistance()
    {
        int nResult = 0;
        Vector3 vCurrent = m_cSelfTransform.localPosition;
        Vector3 vStart = GlobalParam.vZero;
        Vector3 vEnd = GlobalParam.vZero;

        CalcPosition(ref vCurrent, ref vEnd, ref vStart);

        switch (GetDirection())
        {
            case EMOVE_DIRECTION.eTOP:
            case EMOVE_DIRECTION.eBOTTOM:
                nResult = (int)(vEnd.z - vCurrent.z);
                break;

            case EMOVE_DIRECTION.eMIN:
            case EMOVE_DIRECTION.eLEFT:
                nResult = (int)(vEnd.x - vCurrent.x);
                break;
        }

        return Mathf.Abs(nResult);
    }

    public int GetDistance()
    {
        int nIndex = m_aSeqDatas.Length;
        for (int i = 0; i < nIndex; i++)
        {
            if (m_aSeqDatas[i].m_eState == EOMA_MOVE_STATE.eAPPLY)
            {
                return m_aSeqDatas[i].m_nDinstance;
            }
        }

        return 0;
    }

    /// <summary>
    /// Replaces the BaseObject that receives move notifications; Awake otherwise takes it from this
    /// GameObject.
    /// </summary>
    public void SetBaseObject(BaseObject cObj)
    {
        m_cBaseObject = cObj;
    }
}
