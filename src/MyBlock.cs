/*
 * Handles an endurance block owned by a player that absorbs hits before it breaks. DamageNotify
 * counts hits against params_int[0] of the cube data; reaching it, or a call to SetForceDestroy,
 * sets the destroy flag, and DestroyCube removes the block only once that flag is set. Every
 * Update maps the damage count to one of three states and swaps the player's material when the
 * state changes. The collision overrides stop the block one unit short of metal cubes and response
 * boxes, snap both blocks to the grid when hitting another cube, and decide who is destroyed or
 * stopped from charge state and destroy priority. CheckMoveCubeHit sweeps the path moved since the
 * last check.
 */
using UnityEngine;
using Effect;

public class MyBlock : SpecialBlock
{
	/// <summary>
	/// Damage states used as material indices 0 to 2; eNONE (-1) is only the starting value.
	/// </summary>
	public enum ESTATE_MYBLOCK
	{
		eNONE = -1,
		eONE = 0,
		eTWO,
		eTHREE,
		eMAX
	}

	//==============================================================
	//クラス
	//==============================================================
	public ESTATE_MYBLOCK m_eMyBlockState = ESTATE_MYBLOCK.eNONE;
	/// <summary>
	/// State last applied to the renderer. It starts at eNONE, so the first Apply always writes a
	/// material.
	/// </summary>
	private ESTATE_MYBLOCK m_eBeforeMyBlockState = ESTATE_MYBLOCK.eNONE;
	
	//==============================================================
	//定数
	//==============================================================	
	private Renderer m_cRenderer = null;
	
	/// <summary>
	/// Replaced in SetMaterial by the owner's array; Apply indexes it by state, so it needs at
	/// least three entries.
	/// </summary>
	private Material[] m_aMaterials = new Material[(int)ESTATE_MYBLOCK.eMAX];
	
	/// <summary>
	/// Gate checked by DestroyCube; set by DamageNotify at the threshold or by SetForceDestroy, and
	/// cleared by Reset.
	/// </summary>
	private bool m_bDestroyFlag = false;

	/// <summary>
	/// Hits taken so far, compared with params_int[0] of the cube data in DamageNotify.
	/// </summary>
	private int m_nCurrentDamage = 0;

	//=============================================================
	//ビヘイビア
	//=============================================================
	protected override void DoAwake()
	{
		base.DoAwake();

		m_cRenderer = GetComponentInChildren<Renderer>();
	}

	protected override void Create()
	{
		base.Create();
	}

	public override void Initialize()
	{
		base.Initialize();
		
		SetMaterial();
	}

	protected override void Update()
	{
		base.Update();

		// CalcDamage runs before Apply so the material shown matches the damage counted by the end
		// of this frame.
		CalcDamage();
		Apply();
	}

	//==============================================================
	//メソッド
	//==============================================================
	/// <summary>
	/// ブロックの識別子の取得
	/// </summary>
	public override EBLOCK_TYPE GetBlockType()
	{
		return EBLOCK_TYPE.eENDURANCE;
	}
	
	/// <summary>
	/// 生成ID
	/// </summary>
	public override Stage.ECUBE_ID GetCreateCubeID()
	{
		return Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE;
	}
	
	/// <summary>
	/// キューブの消滅
	/// </summary>
	public override void DestroyCube(bool bIsItemCreate = false)
	{
		// Destruction requests are ignored until the flag is set; for example, HissatsuBlock calls
		// SetForceDestroy before DestroyCube so the block is really removed.
		if( m_bDestroyFlag )
		{
			SpecialSkill_Invoke();
			base.DestroyCube( bIsItemCreate );
		}
	}

	/// <summary>
	/// 特技発動
	/// </summary>
	public override void SpecialSkill_Invoke() 
	{
		// 破壊優先度が耐久で最大なので、やらない.
	}

	/// <summary>
	/// NonExist以外の死亡パターン
	/// </summary>
	public override void Death_Mine()
	{
		// The force flag must come first, or the DestroyCube call below would do nothing.
		SetForceDestroy();
		DestroyCube();
	}

	//マテリアル設定
	private void SetMaterial()
	{
		// Uses m_ePlayerNo, so it must be set before Initialize, as
		// SpecialBlock.Initialize(ECHARACTER_NO) does; index 0 is the undamaged look.
		m_aMaterials = CharacterSkinManager.GetMyBlockMaterials( m_ePlayerNo ); 
		m_cRenderer.material = m_aMaterials[0];
	}

	//ダメージ計算
	private void CalcDamage()
	{
		// Damage 0, 1 and 2 map to eONE, eTWO and eTHREE; higher counts match no case and keep the
		// last state. For example, damage 4 still shows eTHREE.
		switch(m_nCurrentDamage)
		{
		case 0:
			m_eMyBlockState = ESTATE_MYBLOCK.eONE;
			break;
		case 1:
			m_eMyBlockState = ESTATE_MYBLOCK.eTWO;
			break;
		case 2:
			m_eMyBlockState = ESTATE_MYBLOCK.eTHREE;
			break;
		}
	}
	
	//ダメージの与えた結果を反映
	private void Apply()
	{
		// Assigns the material only when the state changes, not every frame.
		if( m_eMyBlockState != m_eBeforeMyBlockState )
		{
			m_eBeforeMyBlockState = m_eMyBlockState;

			m_cRenderer.material = m_aMaterials[(int)m_eMyBlockState];		
		}
	}

	public override void OnPlayMoveAction(EPUSH_OBJECT_TYPE eType, EMOVE_DIRECTION eDir)
	{
		base.OnPlayMoveAction(eType, eDir);
	}

	/// <summary>
	/// リスポンスボックスに衝突
	/// </summary>
	protected override bool HitResponseBox(ResponseBoxController cResponseBox, ref Vector3 vDir)
	{		
		// Dropping y places the block on the ground at the box's x and z, one unit back along
		// vDir; for example, a box at x 5 with vDir (1,0,0) leaves the block at x 4.
		Vector3 vResponseBoxPosition = cResponseBox.GetSelfTrans().localPosition;
		vResponseBoxPosition.y = 0;

		m_cSelfTransform.localPosition = (vResponseBoxPosition - vDir * 1.0f);

		HitMetalAndResponseBox( cResponseBox.GetSelfTrans(), ref vDir );
		return true;
	}

	/// <summary>
	/// メタルキューブに衝突
	/// </summary>
	protected override bool HitMetalCube(MetalObject cMetalObject, ref Vector3 vDir)
	{
		// Same one-unit backing as for response boxes, but this keeps the metal cube's y.
		m_cSelfTransform.localPosition = cMetalObject.GetSelfTrans().localPosition - 1.0f*vDir;

		HitMetalAndResponseBox( cMetalObject.GetSelfTrans(), ref vDir );
		return true;
	}

	/// <summary>
	/// メタルかリスポンスボックスに衝突
	/// </summary>
	private void HitMetalAndResponseBox( Transform cTrans, ref Vector3 vDir )
	{
		// 移動を止める.
		m_cMoveAction.ResetSequence();

		// 最大チャージの場合のみ、強制で奪ったダメージまで足す.
		if(m_bMaxChargePushState)
		{
			m_nCurrentDamage = m_cCubeInfo.params_int[ 0 ];
		}

		bool bIsStop;
		bIsStop = EffectManager.StopEffect(ref m_nChargePushEffectHandle);
		if (bIsStop == false)
		{
			m_nChargePushEffectHandle = EffectManager.ERROR_HANDLE;
		}


		// 移動エフェクトが残留しないように止める
		for (int i = 0; i < m_lstMoveEffectHandle.Count; ++i)
		{
			int nHandle = m_lstMoveEffectHandle[i];
			EffectManager.EffectData cEffectData = EffectManager.GetEffectData( ref nHandle );
	
			// ブロックをいると誤認識するため場所を移動.
			if( cEffectData != null )
			{
				cEffectData.m_cTransform.localPosition = GlobalParam.s_vDisablePos3;
			}
			// nHandle is a copy, so StopEffect does not change the entries stored in
			// m_lstMoveEffectHandle.
			EffectManager.StopEffect( ref nHandle );
		}


		// キャラクタのステータスをもどす
		for (int i = 0; i < m_lstInvolvedCharacter.Count; ++i)
		{
			// Every carried character is released before the list is cleared, so none stays bound
			// to this block.
			m_lstInvolvedCharacter[i].cCharacter.DamageFinish();
			m_lstInvolvedCharacter[i].cCharacter.EndCollisionToMovedCube();
		}
		m_lstInvolvedCharacter.Clear();

	}

	protected override bool HitNormalCube(NormalCube cCube, ref Vector3 vDir)
	{
		// If either block is in hit stop, nothing changes here and false is returned.
		if (IsHitStop() == true ||
			cCube.IsHitStop() == true)
		{
			return false;
		}

		// ヒットしたキューブも耐久か.カウントラインか. 耐久の技を順次更新
		if(cCube.GetCreateCubeID () == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE ||
		   cCube.GetCreateCubeID () == Stage.ECUBE_ID.eID_SPECIAL_COUNT)
		{
			// Both positions are rounded to whole field addresses before being compared.
			Vector3 vMyBlocakPosition = m_cSelfTransform.localPosition;
			int nMyBlockPositionX = BattleUtility.RoundToInt(vMyBlocakPosition.x);
			int nMyBlockPositionZ = BattleUtility.RoundToInt(vMyBlocakPosition.z);
			
			Vector3 vHitCubePosition = cCube.GetSelfTrans().localPosition;
			int nHitCubePositionX = BattleUtility.RoundToInt(vHitCubePosition.x);
			int nHitCubePositionZ = BattleUtility.RoundToInt(vHitCubePosition.z);
			
			//当たり判定が取れる位置に再調整（耐久周り以外ではずれる）
			vMyBlocakPosition.x = nMyBlockPositionX;
			vMyBlocakPosition.z = nMyBlockPositionZ;
			vHitCubePosition.x = nHitCubePositionX;
			vHitCubePosition.z = nHitCubePositionZ;
			
			//対象のキューブと自身キューブが同じ場所だったら
			if( nMyBlockPositionX == nHitCubePositionX &&
			   nMyBlockPositionZ == nHitCubePositionZ )
			{
				//移動方向にずらす
				switch(m_eMoveDir)
				{
				// If both round to the same cell, this block steps one cell against its travel;
				// for example, both at x 3 while moving eMIN puts this block at x 2.
				case EMOVE_DIRECTION.eMIN:
					--nMyBlockPositionX;
					break;
				case EMOVE_DIRECTION.eLEFT:
					++nMyBlockPositionX;
					break;
				case EMOVE_DIRECTION.eTOP:
					--nMyBlockPositionZ;
					break;
				case EMOVE_DIRECTION.eBOTTOM:
					++nMyBlockPositionZ;
					break;
				}
				vMyBlocakPosition.x = nMyBlockPositionX;
				vMyBlocakPosition.z = nMyBlockPositionZ;
			}
			
			//押している方向によってヒット対象を入れ替える（後方を押したときのヒットでも両者止まって後方に対して行われるため）
			switch(m_eMoveDir)
			{
			// If the struck cube lies behind in the push direction, this block moves one more cell
			// and the cube is placed just in front of it. For example, with eMIN, self at 4 and
			// hit at 3, self becomes 3 and the hit cube becomes 4, so they swap.
			case EMOVE_DIRECTION.eMIN:
				if(nHitCubePositionX < nMyBlockPositionX)
				{
					--nMyBlockPositionX;
					nHitCubePositionX = nMyBlockPositionX+1;
				}
				break;
			case EMOVE_DIRECTION.eLEFT:
				if(nHitCubePositionX > nMyBlockPositionX)
				{
					++nMyBlockPositionX;
					nHitCubePositionX = nMyBlockPositionX-1;
				}
				break;
			case EMOVE_DIRECTION.eTOP:
				if(nHitCubePositionZ < nMyBlockPositionZ)
				{
					--nMyBlockPositionZ;
					nHitCubePositionZ = nMyBlockPositionZ+1;
				}
				break;
			case EMOVE_DIRECTION.eBOTTOM:
				if(nHitCubePositionZ > nMyBlockPositionZ)
				{
					++nMyBlockPositionZ;
					nHitCubePositionZ = nMyBlockPositionZ-1;
				}
				break;
			}
			
			
			//フィールドにスナップ
			vMyBlocakPosition.x = nMyBlockPositionX;
			vMyBlocakPosition.z = nMyBlockPositionZ;
			vHitCubePosition.x = nHitCubePositionX;
			vHitCubePosition.z = nHitCubePositionZ;
			
			//かぶりを取った位置に再調整
			m_cSelfTransform.localPosition = vMyBlocakPosition;
			m_cFieldAddress.Set(nMyBlockPositionX, nMyBlockPositionZ);
			
			cCube.GetSelfTrans().localPosition = vHitCubePosition;
			cCube.m_cFieldAddress.Set(nHitCubePositionX, nHitCubePositionZ);
			
			// A moving target without maximum charge is stopped so it does not keep sliding from
			// the adjusted cell.
			if(!cCube.IsMaxChargePushState() && cCube.m_cMoveAction.IsMove ())
			{
				cCube.StopMoveEffect();
				cCube.m_cMoveAction.ResetSequence();
			}
		}
		
		
		OnHitCube(cCube, ref vDir);

		//最大チャージに比べて 当たった側の破壊プライオリティが高い場合止めて.破壊優先度が違ったら、
		if (!m_bMaxChargePushState)
		{

			// 対象が、ファイアウォールを壊す場合は、最大チャージでなければ止まるだけ.
			if(cCube.GetCreateCubeID () == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
			{
				// Endurance against endurance without maximum charge: if the other one is at
				// maximum charge, only this block is flagged for destruction.
				MyBlock cEndurance = cCube as MyBlock;

				if( cCube.IsMaxChargePushState() )
				{
					SetForceDestroy();
					return true;
				}
				
				// Otherwise the other block takes one hit; this block stops unless that hit
				// destroyed it, and in both cases true is returned.
				if (!cEndurance.DamageNotify())
				{				
					// ダメージ無しなら、止める.
					StopMoveEffect();
					m_cMoveAction.ResetSequence();
				}

				return true;
			}
			else if( cCube.GetCreateCubeID () == Stage.ECUBE_ID.eID_SPECIAL_COUNT)
			{
				// A count cube that is not at maximum charge stops this block and falls through to
				// return false; a count cube at maximum charge returns true at once.
				if(!cCube.IsMaxChargePushState())
				{
					//自分が耐久でカウントではあたったが、自分最大ではなかった.
					StopMoveEffect();
					m_cMoveAction.ResetSequence();
				}
				else
				{
					//自分が耐久でカウントに当たったが、自分最大だった.
					return true;
				}
			}
			else if( m_cSelfCubeData.destroy_priority > cCube.GetSelfCubeInfo ().destroy_priority )
			{	
				// カウントキューブを当ててから、「プレイヤー」が点滅している状態でオブジェクトを持った場合は
				// 破壊優先度が-1なので誤爆をしてしまうので、最大チャージならその処理を行わないように修正しました.
				if( !cCube.IsMaxChargePushState() )
				{
					// 破壊優先度が高いので、相手を消して続行.
					cCube.DestroyCube( true );
				}
			}
			else if( m_cSelfCubeData.destroy_priority == cCube.GetSelfCubeInfo ().destroy_priority )
			{
				// 破壊優先度が同じ場合は、相手を消して止まる(Normalへ)
				if( !cCube.IsMaxChargePushState() )
				{
					// Equal priority: the other block is destroyed unless it is at maximum charge,
					// and this block stops by returning true. Higher priority in the branch above
					// destroys the other block under the same condition and falls through to
					// return false, while lower priority returns true.
					cCube.DestroyCube( true );
				}
				return true;
			}
			else
			{
				// 相手の優先度が上なので止まる.
				return true;
			}
		}
		else 
		{
			// 対象が、耐久だった場合はダメージを与える.
			if(cCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
			{
				// At maximum charge an endurance target is force-flagged so the DestroyCube below
				// really removes it.
				MyBlock cEndurance = cCube as MyBlock;
				cEndurance.SetForceDestroy();
			}

			// どちらかが最大チャージ状態だったら、両者消失する
			if(cCube.IsMaxChargePushState())
			{
				// The target is destroyed either way; true is returned only if the target was also
				// at maximum charge.
				cCube.DestroyCube( true );
				return true;
			}
			else
			{
				cCube.DestroyCube( true );
				return false;
			}
		}

		
		// Reached from the count-cube and higher-priority cases of the non-maximum-charge branch.
		return false;
	}

	/// <summary>
	/// 移動中のキューブの当たり判定チェック
	/// </summary>
	protected override void CheckMoveCubeHit()
	{

		if (IsHitStop() == true)
		{
			return;
		}

		// 当たったかどうか.
		bool bHit = false;
		// Search radius for cube lookups, 0.09 units around each sample point.
		float fCheckDist = (0.5f - 0.41f);
		Vector3 vCheckDir = GlobalParam.vZero;
		BattleUtility.GetDirectionVector( ref vCheckDir, m_eMoveDir );

		// (1.0m / 1.666667cm) / 2m で、減らした数分当たっていない.
		Vector3 vNowPosition = m_cSelfTransform.localPosition;

		bool bBreak = false;
		Vector3 vCheckPos = GlobalParam.vZero;
		// The segment from the last checked position to the current one is sampled in 0.1 steps so
		// a fast move does not skip a cell between frames; it stops on a hit or when the callee
		// sets bBreak.
		for(float i = 0; i <= 1; i+= 0.1f)
		{
			vCheckPos = Vector3.Lerp(m_vPrevCheckMoveHitPosition, vNowPosition, i);
			if( CheckHitObject( ref vNowPosition, ref vCheckPos, ref vCheckDir, fCheckDist, ref bBreak ) )
			{
				bHit = true;
				break;
			}
			else if( bBreak )
			{
				break;
			}
		}

		// ループを破壊したが、当たっていない場合の連絡座標のチェック.
		if ( bHit == false && bBreak == false )
		{
			// If the sweep ends with no hit and no break, one more point 0.4 units ahead is
			// checked; for example, at x 2 moving (1,0,0) it checks x 2.4.
			vCheckPos = vNowPosition + vCheckDir * ( 0.5f - 0.10f );

			if( CheckHitObject( ref vNowPosition, ref vCheckPos, ref vCheckDir, fCheckDist, ref bBreak ) )
			{
				bHit = true;
			}
		}

		// Stored so the next sweep starts where this one ended.
		m_vPrevCheckMoveHitPosition = vNowPosition;

		// 1つでも当たっている判定のデータが合ったら、ダメージ通知をして&最大チャージなら 手前の自分たちも消す
		if (bHit)
		{
			// A hit under maximum charge destroys this block outright; otherwise it costs one
			// point of damage, which may still destroy it through DamageNotify.
			if(m_bMaxChargePushState)
			{
				SetForceDestroy();
				DestroyCube(false);
			}
			else
			{
				// ダメージ.
				DamageNotify();
			}
		}
	}

	/// <summary>
	/// キューブ押し操作のチェック
	/// </summary>
	public override bool IsPushCube(Character cChara, InputAction_Push.ECHARGE_MODE eMode)
	{
		// プレイヤーの持ち物なら押せるようにしていたが、オブジェクト破棄が生じるタイミングがあったので、
		// 自分のオブジェクトだとしても押し出しよりもオブジェクト破棄を先行するように修正しました.
		if ( m_ePlayerNo == cChara.m_ePlayerNo )
		{
			// Blocks owned by the pushing character can be pushed and take no damage.
			return true;
		}

		// ここに処理が来ている場合、CheckHitもしくは CheckHitを抜けない為、自分のブロックの上を通過する状態になっている.
		// 元の処理は、最大だとしても減らない矛盾を解消します.

		// マジバスがヒットしているならば、最大チャージは関係なくダメージ数だけ減らすのではなく破壊する.
		if ( eMode == InputAction_Push.ECHARGE_MODE.eCHARGE_FINISH )
		{
			SetForceDestroy();
			DestroyCube(false);
			return false;
		}

		// ダメージ.
		DamageNotify();
		return false;
	}

	/// <summary>
	/// ダメージを伝える
	/// </summary>
	public bool DamageNotify()
	{
		// With params_int[0] of 3, the first two calls return false and the third sets the flag,
		// destroys the block and returns true; HitNormalCube uses that result to decide whether to
		// stop.
		m_nCurrentDamage++;
		
		if( m_nCurrentDamage >= m_cCubeInfo.params_int[ 0 ] )
		{
			m_bDestroyFlag = true;
			DestroyCube(false);
			return true;
		}

		return false;
	}

	public override void Reset()
	{
		base.Reset();

		// The damage state is not reset here; the next Update's CalcDamage maps the cleared count
		// back to eONE.
		m_bDestroyFlag = false;
		m_nCurrentDamage = 0;
	}

	/// <summary>
	/// ダメージに関係なく、強制に消すフラグを立てる.
	/// </summary>
	public void SetForceDestroy()
	{
		m_bDestroyFlag = true;
	}

	//------------------------------------------
	//オーバーライド
	//------------------------------------------
	/// <summary>
	/// フィールド外に行ったかどうか
	/// </summary>
	protected override bool CheckFieldOutPosition(ref Vector3 vSelfPos)
	{
		bool bResult = false;
		
		// Only the first bound crossed is handled. For example, with s_TileNum_X of 10, an x of
		// 9.6 is clamped to 9; on the low side, x at or below -0.5 is clamped to 0, and z follows
		// the same rule.
		if((TileManager.s_TileNum_X - 0.5f) <= vSelfPos.x)
		{
			m_cSelfTransform.localPosition = new Vector3(TileManager.s_TileNum_X - 1.0f, vSelfPos.y, vSelfPos.z);
			bResult = true;
		}
		else if(vSelfPos.x <= -0.5f)
		{
			m_cSelfTransform.localPosition = new Vector3(0, vSelfPos.y, vSelfPos.z);
			bResult = true;
		}
		else if((TileManager.s_TileNum_Z - 0.5f) <= vSelfPos.z)
		{
			m_cSelfTransform.localPosition = new Vector3(vSelfPos.x, vSelfPos.y, TileManager.s_TileNum_Z  - 1.0f);
			bResult = true;
		}
		else if(vSelfPos.z <= -0.5f)
		{
			m_cSelfTransform.localPosition = new Vector3(vSelfPos.x, vSelfPos.y, 0);
			bResult = true;
		}
		
		// フィールド外なら消す.
		if(bResult == true)
		{
			// Leaving the field costs one point of damage, then the no-argument SpecialBlock
			// version stops the move; true is returned only when that call reports maximum charge.
			DamageNotify();
			
			if(HitMetalAndResponseBox() == true)
			{
				return true;
			}
		}
		return false;
	}

}
