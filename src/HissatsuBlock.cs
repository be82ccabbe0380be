/*
 * Handles a wide special cube whose model floats two units up and whose collisions cover a
 * five-cell band. While falling it checks the 5x5 block of field addresses around it once it is
 * near the ground; while moving it checks five forward lanes. OnPlayMoveAction captures the five
 * lane positions so that each later CheckMoveCubeHit can sweep every lane from its previous point
 * to its current one. Anything struck is destroyed rather than stopping the cube: normal cubes
 * (endurance ones are force-flagged first), metal cubes, and characters go through
 * CheckHitCharacter. Push, completion, stop and reset each stop the extra cube-light effect and
 * clear its handle.
 */
using UnityEngine;
using System.Collections.Generic;
using Effect;

public class HissatsuBlock : SpecialBlock
{
	/// <summary>
	/// Lane currently being checked (0 to 4). CheckMoveCubeHit sets it before each call because the
	/// CheckHitObject override has no parameter for it, and CheckHitObject forwards it to
	/// CheckHitCharacter.
	/// </summary>
	private int m_bCheckMovePositionIndex = 0;
	/// <summary>
	/// Last checked position of each of the five lanes, indexed like GetForwardPositions output;
	/// seeded in OnPlayMoveAction and advanced by the sweep in CheckMoveCubeHit.
	/// </summary>
	private Vector3[] m_aPrevMovePositions = new Vector3[5];
	/// <summary>
	/// Handle of the light effect attached to the model transform; ERROR_HANDLE means none is
	/// playing.
	/// </summary>
	private int m_nCubeLightEffectHandle = EffectManager.ERROR_HANDLE;

	//---------------------------------------------
	// 継承メソッド.
	//---------------------------------------------
	/// <summary>
	/// ブロックの識別子の取得
	/// </summary>
	public override EBLOCK_TYPE GetBlockType()
	{
		return EBLOCK_TYPE.eHISSATSU;
	}
	
	/// <summary>
	/// 生成ID
	/// </summary>
	public override Stage.ECUBE_ID GetCreateCubeID()
	{
		return Stage.ECUBE_ID.eID_RUSH_HISSATSU;
	}

	/// <summary>
	/// 特技発動
	/// </summary>
	public override void SpecialSkill_Invoke() 
	{
	}
	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();

		// Both fields get the same cube data, so base-class code reading either one sees the
		// hissatsu entry.
		m_cSelfCubeData = StageManager.GetCubeData( GetCreateCubeID() );
		m_cCubeInfo = m_cSelfCubeData;

		// 一定の高さ飛んでいるため、固定.
		m_cModelTransform.localPosition = new Vector3( 0, 2, 0 );
	}	

	/// <summary>
	/// キューブ押し出し開始（一定以上のチャージで押し出した時）
	/// </summary>	
	public override void StartCubePush(Character cChara, EMOVE_DIRECTION eMoveDir, InputAction_Push.ECHARGE_MODE eChargeMode)
	{
		// 移動系エフェクトは持たない.
		bool bIsStop;
		// When StopEffect returns false, the handle is forced to ERROR_HANDLE so the field is not
		// left holding a value for a later stop or check.
		bIsStop = EffectManager.StopEffect(ref m_nChargePushEffectHandle);
		if (bIsStop == false)
		{
			m_nChargePushEffectHandle = EffectManager.ERROR_HANDLE;
		}
		bIsStop = EffectManager.StopEffect(ref m_nCubeLightEffectHandle);
		if (bIsStop == false)
		{
			m_nCubeLightEffectHandle = EffectManager.ERROR_HANDLE;
		}

		m_cPushCharacter = cChara;
		m_eMoveDir = eMoveDir;
		m_bChargePushMove = true;

		// Copied to locals because PlayEffect takes its transform, offset and rotation by ref.
		Transform cTrans = m_cSelfTransform;
		Vector3 vOffsetPos = GlobalParam.vZero;
		Quaternion qRotation = GlobalParam.qIdentity;
		BattleUtility.GetMoveDirRotatrion(m_eMoveDir, ref qRotation);

		// エフェクト再生.
		m_eMoveEffectID = EEFFECTID.eID_NULL;
		m_nChargePushEffectHandle = EffectManager.PlayEffect
		(
			EEFFECTID.eID_GODPUSH, ref cTrans, ref vOffsetPos, ref qRotation,
			EEFFECTATTACH.eID_FULL, true, true
		);

		// キューブ用のエフェクト再生.
		m_nCubeLightEffectHandle = EffectManager.PlayEffect
		(
			EEFFECTID.eID_GODPUSH_CUBELIGHT, ref m_cModelTransform, ref vOffsetPos, ref qRotation,
			EEFFECTATTACH.eID_FULL, true, true
		);

		PlayMaxChargePushAnimation(m_eMoveDir);
	}

	/// <summary>
	/// 動作が完了した時の通知
	/// </summary>
	public override void OnCompleteMoveAction(BaseObject cObj)
	{
		base.OnCompleteMoveAction(cObj);

		bool bIsStop;
		bIsStop = EffectManager.StopEffect(ref m_nCubeLightEffectHandle);
		if (bIsStop == false)
		{
			m_nCubeLightEffectHandle = EffectManager.ERROR_HANDLE;
		}
	}

	/// <summary>
	/// 移動系のエフェクトを止める
	/// </summary>
	public override void StopMoveEffect()
	{
		base.StopMoveEffect();

		// キューブ用のエフェクト停止.
		bool bIsStop;
		bIsStop = EffectManager.StopEffect(ref m_nCubeLightEffectHandle);
		if (bIsStop == false)
		{
			m_nCubeLightEffectHandle = EffectManager.ERROR_HANDLE;
		}
	}
	
	/// <summary>
	/// リセット
	/// </summary>
	public override void Reset()
	{
		base.Reset();

		// キューブ用のエフェクト停止.
		bool bIsStop;
		bIsStop = EffectManager.StopEffect(ref m_nCubeLightEffectHandle);
		if (bIsStop == false)
		{
			m_nCubeLightEffectHandle = EffectManager.ERROR_HANDLE;
		}
	}

	/// <summary>
	/// 当たり判定チェック.
	/// </summary>
	protected override void UpdateCheckCubeHit()
	{
		// 生きてなければ終了.
		if (m_bIsAliveFlag == false) return;

		// 落下中かどうか.
		if (m_bFallFlag)
		{
			// The fall check waits until local y is at or below 0.5, then covers addresses offset
			// -2 to +2 on both axes; for example, at address (5,5) it checks x 3 to 7 and z 3 to
			// 7, which is 25 cells.
			if (m_cSelfTransform.localPosition.y <= 0.5f)
			{
				for (int x = -2; x <= 2; ++x)
				{
					for (int z = -2; z <= 2; ++z)
					{
						FieldAddress cAddress = new FieldAddress(m_cFieldAddress.x + x, m_cFieldAddress.y + z);

						// キューブとの当たり判定.
						for (int i = 0; i < 5; ++i)
						{	
							CheckFallCubeHit(ref cAddress, i);

							MetalObject cMetalObject = TileManager.GetMetalCube(cAddress.x, cAddress.y);
							if (cMetalObject != null)
							{
								// A downward normal is used because this hit comes from landing on
								// the metal cube.
								Vector3 vNormal = GlobalParam.vDown;
								HitMetalCube(cMetalObject, ref vNormal);
							}
						}
					}
				}
			}
		}
		// 移動中かどうか.
		else if (m_cMoveAction.IsMove())
		{
			CheckMoveCubeHit();
		}
	}

	/// <summary>
	/// メタルキューブに衝突
	/// </summary>
	/// <param name="cMetalObject"> ヒットした相手 </param>
	/// <param name="vDir"> 法線 </param>
	protected override bool HitMetalCube(MetalObject cMetalObject, ref Vector3 vDir)
	{
		// The metal cube is destroyed through OnHitMetalCube and the result is always reported as
		// true; unlike MyBlock, the position is not moved back.
		OnHitMetalCube(cMetalObject, ref vDir);
		return true;
	}

	/// <summary>
	/// メタルキューブに衝突した直後
	/// </summary>
	protected override void OnHitMetalCube(MetalObject cMetalObject, ref Vector3 vDir)
	{
		cMetalObject.DestroyCube();
	}

	public override void OnPlayMoveAction(EPUSH_OBJECT_TYPE eType, EMOVE_DIRECTION eDir)
	{
		base.OnPlayMoveAction(eType, eDir);

		// 前方の座標を保存する.
		Vector3[] aCurrentForwardPosition = null;
		// GetForwardPositions assigns a new five-element array, so passing null is fine; the copy
		// loop then fills m_aPrevMovePositions lane by lane.
		GetForwardPositions( ref aCurrentForwardPosition );
		for ( int i = 0; i < aCurrentForwardPosition.Length; ++i )
		{
			m_aPrevMovePositions[ i ] = aCurrentForwardPosition[ i ];
		}
	}

	/// <summary>
	/// 移動中のキューブの当たり判定チェック
	/// </summary>
	protected override void CheckMoveCubeHit()
	{
		// This allocation is replaced inside GetForwardPositions; only the returned array is read.
		Vector3[] vForward = new Vector3[5];
		GetForwardPositions( ref vForward );
				
		for ( int i = 0; i < vForward.Length; ++i )
		{
			m_bCheckMovePositionIndex = i;
			Vector3 vCurrentCheckPos = vForward[i];
			// The stored previous position is passed by ref as an array element, so the callee can
			// update that lane's entry in place.
			CheckMoveCubeHit( ref m_aPrevMovePositions[i], ref vCurrentCheckPos );
		}
	}

	/// <summary>
	/// 前方の座標を取得する
	/// </summary>
	/// <param name="aForwardPositions"></param>
	public void GetForwardPositions( ref Vector3[] aForwardPositions )
	{
		// 横一列全部が攻撃範囲となる.
		aForwardPositions = new Vector3[5];
		Vector3 vCheckDir = GlobalParam.vZero;
		BattleUtility.GetDirectionVector(ref vCheckDir, m_eMoveDir);
		int nIndex = 0;
		// The band starts two units ahead of the center along the move direction, at the front of
		// the five-wide block; each lane then shifts sideways by -2 to +2. For example, moving
		// eTOP with center x 3 gives lanes at x 1, 2, 3, 4 and 5.
		Vector3 vBaseForwardPos = m_cSelfTransform.localPosition + 2 * vCheckDir;
		for (int i = -2; i <= 2; ++i)
		{
			Vector3 vForwardPos = vBaseForwardPos;
			switch (m_eMoveDir)
			{
			case EMOVE_DIRECTION.eTOP:
			case EMOVE_DIRECTION.eBOTTOM:
				vForwardPos.x += i;
				break;
			// eMIN and eLEFT spread along z; any direction not listed leaves all five entries at
			// the same point.
			case EMOVE_DIRECTION.eMIN:
			case EMOVE_DIRECTION.eLEFT:
				vForwardPos.z += i;
				break;
			}
			aForwardPositions[nIndex] = vForwardPos;
			nIndex++;
		}
	}

	/// <summary>
	/// 引数の座標に何かがあるかのチェック
	/// </summary>
	protected override bool CheckHitObject(ref Vector3 vSelfPos, ref Vector3 vCheckPos, ref Vector3 vDir, float fCheckDist, ref bool bBreak)
	{
		// The rounded x and z give the field address used for the metal-cube lookup below.
		int nCheckCubeFieldX = BattleUtility.RoundToInt( vCheckPos.x );
		int nCheckCubeFieldZ = BattleUtility.RoundToInt( vCheckPos.z );
		// Every normal cube within fCheckDist of the point is destroyed with item creation except
		// this block itself.
		List<NormalCube> m_lstHittedCube = (TileManager.GetNormalCubes( ref vCheckPos, fCheckDist, false ));
		for(int i = 0; i < m_lstHittedCube.Count; ++i)
		{
			// 当たっているブロックが自分だった場合飛ばす.
			if(m_lstHittedCube[i].m_nUuID == this.m_nUuID)
			{
				continue;
			}

			// 耐久は壊す前に、ダメージを与える.
			if(m_lstHittedCube[i].GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
			{
				// The force flag is set first because MyBlock.DestroyCube does nothing unless its
				// destroy flag is set.
				MyBlock cMyBlock = m_lstHittedCube[i] as MyBlock;
				cMyBlock.SetForceDestroy();
			}
			m_lstHittedCube[i].DestroyCube(true);
		}


		// メタルキューブとの衝突チェック.
		MetalObject cMetalObject = TileManager.GetMetalCube( nCheckCubeFieldX, nCheckCubeFieldZ );
		// Metal cubes that are currently falling are left alone.
		if ( cMetalObject != null && cMetalObject.IsFall() == false )
		{
			cMetalObject.DestroyCube();
		}

		// フィールド外にいたら終わる.
		if ( BattleUtility.IsFieldOutPosition( ref vCheckPos, m_eMoveDir ) )
		{
			// A point outside the field ends the check as a hit before any character test.
			return true;
		}


		// キャラクターとの当たり判定.
		CheckHitCharacter(ref vSelfPos, ref vCheckPos, m_bCheckMovePositionIndex);
		return false;
	}

	/// <summary>
	/// Left empty, so this block is never pulled along by another cube's hit stop.
	/// </summary>
	public override void OnHitStopPrepend(ref Vector3 vMoveCubePos, NormalCube cPair = null)
	{
		// 巻き込まれない.
	}


	/// <summary>
	/// キューブの当たり　※Mine専用.
	/// </summary>
	public bool IsHit(int nAddressX, int nAddressZ, float fPosY)
	{
		// Returns true when the address lies in the 5x5 square around this block's address and
		// fPosY is strictly between its y and y plus 5. For example, at (4,4) with y 0, address
		// (6,2) gives true at height 3 and false at height 0.
		for (int x = -2; x <= 2; ++x)
		{
			for (int z = -2; z <= 2; ++z)
			{
				int nTargetAddressX = m_cFieldAddress.x + x;
				int nTargetAddressZ = m_cFieldAddress.y + z;

				if (nTargetAddressX == nAddressX && nTargetAddressZ == nAddressZ)
				{
					if (fPosY > m_cSelfTransform.localPosition.y)
					{
						if (fPosY < m_cSelfTransform.localPosition.y + 5.0f)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// フォール着地時の処理
	/// </summary>
	public override void OnFallLanding()
	{
		// Landing clears the fall flag before the state is changed, so the next UpdateCheckCubeHit
		// goes to the move branch instead of the fall branch.
		m_bFallFlag = false;
		
		SetState(ESTATE.eDEFAULT);

		// 着地エフェクト再生
		Vector3 cPosition = m_cSelfTransform.position;
		EffectManager.PlayEffect( EEFFECTID.eID_GODPUSHFALL, ref cPosition, true, true );
	}
}
