/*
 * Drops a cube from above a field tile and lands it at Y 0, clearing out whatever it meets on that
 * tile. StartFallReady comes first: it stores the tile address and calls Initialize, which loads
 * the cube info and enables the component. StartFall then places the cube at height 30 and starts
 * the fall that Update drives each frame. Just above the ground the cube kills the tile's
 * characters, breaks a low block there and notifies an item shop, then lands. DestroyCube spawns
 * junk from the cube info and calls Reset, which parks the cube and restores the 99999 address.
 */
using SelroZa;
using System.Collections.Generic;
using UnityEngine;

//****************************************************
// メテオオブジェクト.
//****************************************************
[RequireComponent(typeof(BoxCollider))]
public class MetalObject : BaseObject
{
	bool				m_bFall;					// 落下中フラグ.
	float				m_fVelocityY;				// Y速度.
	/// <summary>
	/// 99999 in both parts marks an unset address, and Reset writes it back; x holds the tile X and
	/// y holds the tile Z.
	/// </summary>
	public FieldAddress m_cFieldAddress = new FieldAddress(99999,99999);			// 落下場所.
	CubeInfo			m_cCubeInfo;				// キューブ情報
	BoxCollider         m_cCollider;                // 当たり判定
	MeshRenderer        m_cMeshRenderer;            // メッシュレンダラー.
	Material			m_cDefaultMaterial;			// 初期マテリアル
	/// <summary>
	/// Set by StartFallReady and cleared by StartFall and Reset, so IsFall reports a cube that is
	/// armed but not yet dropping.
	/// </summary>
	bool				m_bFallWait;				// 落下待機中
	//========================================
	// [処理]初期化.
	//========================================
	protected override void Create()
	{
		// The component and collider are switched off below, so Update does not run until
		// Initialize is called.
		base.Create();
		//----------------------------------------
		// 各種取得.
		//----------------------------------------
		m_cCollider     = GetComponent<BoxCollider>();
        m_cMeshRenderer = GetComponent<MeshRenderer>();
		// Kept so SetMaterial(null) can put back the mesh's starting material.
		m_cDefaultMaterial = m_cMeshRenderer.sharedMaterial;
		//----------------------------------------
		// 無効時指定をしておく.
		//----------------------------------------
		enabled					= false;
        m_cCollider.enabled     = false;
        //----------------------------------------
		// 管理用.
		//----------------------------------------
		m_bIsAliveFlag		    = false;
	}
	//========================================
	// [処理]初期設定.
	//========================================
	public override void Initialize()
	{
		//----------------------------------------
		// キューブ情報設定.
		// ブロック間をブロック破壊の為メテオ専用IDを使用
		//----------------------------------------
		if( ScrapRushManager.IsRushMode() == true ){
			// Rush mode uses different cube data, and that data sets both the fall speed in Update
			// and the junk spawned in DestroyCube.
			m_cCubeInfo = StageManager.GetCubeData( Stage.ECUBE_ID.eID_METAL_CUBE_RUSH );
		}else{
			m_cCubeInfo = StageManager.GetCubeData( Stage.ECUBE_ID.eID_METAL_CUBE );
		}
        //----------------------------------------
        // 各ステータスをON.
        //----------------------------------------
		enabled					= true;
		m_cCollider.enabled		= true;
		m_bIsAliveFlag			= true;
	}
	//========================================
	// [処理]マテリアルの変更.
	//========================================
	public void SetMaterial( Material cMat )
	{
		if( cMat != null ){
			// Null is taken to mean the default material saved in Create.
			m_cMeshRenderer.sharedMaterial = cMat;
		}else{
			m_cMeshRenderer.sharedMaterial = m_cDefaultMaterial;
		}
	}
	//========================================
	// [処理]フィールドアドレスの設定.
	//========================================
	public void SetFieldAddress( int nPosX , int nPosZ )
	{
		m_cFieldAddress.x	= nPosX;
		// The Z coordinate goes into the y member, which StartFall reads back as the Z position.
		m_cFieldAddress.y	= nPosZ;
	}
	//========================================
	// [処理]落下開始(落下待機設定のみ).
	//========================================
	public void StartFallReady( int nAddressX , int nAddressZ )
	{
		m_bFallWait			= true;
		m_bIsAliveFlag		= true;
		SetFieldAddress( nAddressX , nAddressZ );
		// Initialize switches the collider on here, and StartFall switches it off again for the
		// drop.
		Initialize();
	}
	//========================================
	// [処理]落下開始.
	//========================================
	public void StartFall()
	{
		// Starts 30 units above the tile, at integer X/Z taken from the field address.
		m_cSelfTransform.localPosition = new Vector3( (float)m_cFieldAddress.x , 30.0f , (float)m_cFieldAddress.y );
		m_bFall				= true;
		m_fVelocityY		= 0.0f;
		// The collider stays off for the whole fall and comes back on when the cube lands.
		m_cCollider.enabled	= false;
		m_bFallWait			= false;
	}
	//========================================
	// [処理]更新.
	//========================================
	void Update()
	{
		if( m_bFall == true ){
			bool bIsCollision = false;		// 当たり判定を取るか

			// Position before this frame's move, so every height check below works on the old
			// height, not the moved one.
			Vector3 vPos = m_cSelfTransform.localPosition;
			//----------------------------------------
			// 速度を設定.
			//----------------------------------------
			float fFallSpeed = Mathf.Lerp( 3.0f , 30.0f , m_cCubeInfo.fall_speed / 100.0f );

			// fall_speed is a percentage mapped onto 3 to 30, and Mathf.Lerp clamps it; for
			// example, 50 gives 3 + 27 × 0.5 = 16.5, which is added to the velocity per second.
			m_fVelocityY += fFallSpeed * GlobalParam.s_DeltaTime;
			if( vPos.y < 3.0f ){
				// Below Y 3 the velocity grows by 10% per frame rather than per second, so how
				// fast the final approach speeds up depends on the frame rate.
				m_fVelocityY *= 1.1f;
			}
			
			// Moves along negative vUp by velocity × delta time, giving a fall that speeds up over
			// time.
			Vector3 vMove = -GlobalParam.vUp * m_fVelocityY * GlobalParam.s_DeltaTime;
			m_cSelfTransform.localPosition += vMove;
			//----------------------------------------
			// 落下位置に居る場合の処理.
			//----------------------------------------
			if( vPos.y <= 1.0f ){
				//----------------------------------------
				// 隕石は生存してる者を殺す (プレイヤーが居た場合は最後に落とす).
				//----------------------------------------
				List<Character> cCharacterList = TileManager.GetCharacters( m_cFieldAddress.x , m_cFieldAddress.y );
				// Two passes, so every non-player on the tile dies before any player does.
				for( int i = 0 ; i < cCharacterList.Count ; i++ ){
					if( cCharacterList[i].IsPlayer() == false ){
						cCharacterList[i].DeathFunc();
					}
				}
				for( int i = 0 ; i < cCharacterList.Count ; i++ ){
					if( cCharacterList[i].IsPlayer() == true ){
						cCharacterList[i].DeathFunc();
					}
				}
				//----------------------------------------
				// 隕石は生存してる者以外破壊可能
				//----------------------------------------
		        NormalCube cNormalCube = TileManager.GetNormalCube( m_cFieldAddress.x , m_cFieldAddress.y );
		        if( cNormalCube != null ){
		            // Only a block that has sunk below Y 1 is destroyed.
		            if( cNormalCube.GetSelfTrans().localPosition.y < 1.0f ){

                        // 耐久ブロックだったら強制破壊.
                        if (cNormalCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
                        {
                            // An endurance block is flagged for forced destruction before
                            // DestroyCube is called on it.
                            MyBlock my = cNormalCube as MyBlock;
                            my.SetForceDestroy();
                        }

						// ブロック破壊.
						cNormalCube.DestroyCube(true);
		            }
		        }
				//----------------------------------------
				// アイテム・ステータスの空箱は隕石の落下位置にあれば破壊
				//----------------------------------------
				ItemShop cItemShop = TileManager.GetItemShop( m_cFieldAddress.x , m_cFieldAddress.y );
				if( cItemShop != null ){
					cItemShop.OnHitMetalCube( this );
				}
			}
			//----------------------------------------
			// 地面に着弾時(本来、Y 1に到達した際に 0にするが表現的に面白くないのでこの位置に変更).
			//----------------------------------------
			if( vPos.y <= 0.0f ){
				// Landing is judged on the old height, so the cube can dip below 0 for one frame
				// before it is snapped back.
				bIsCollision = true;
			}

			if( ScrapRushManager.IsRushMode() == true ){
				//----------------------------------------
				// 俺流中Activeになっているかを判定.
				//----------------------------------------
				if( ScrapRushManager.IsPlayerHissatsuPlaying() == true ){
					HissatsuBlock cHissatsuBlock = TileManager.GetHissatsuBlock();
					//----------------------------------------
					// 俺流を阻害している場所の場合即時破壊 (処理の後半に処理を行うと
					// 俺流のブロック上昇中等に効果がついてない為、明示的にこの場で実装).
					//----------------------------------------
					if( cHissatsuBlock.IsHit( m_cFieldAddress.x , m_cFieldAddress.y , vPos.y ) == true ){
						DestroyCube();
						return;
					}
				}
			}
			//----------------------------------------
			// 着弾した場合.
			//----------------------------------------
			if( bIsCollision == true ){
				//----------------------------------------
				// 落下位置に落ちているアイテム、ステータスを全て弾く.
				//----------------------------------------
				List<ItemObject> cItemStatusObject = null;
				// Every item or status object on the tile is reset.
				cItemStatusObject = TileManager.GetItemStatusObject( m_cFieldAddress.x , m_cFieldAddress.y );
				for( int i = 0 ; i < cItemStatusObject.Count ; i++ ){
					cItemStatusObject[i].Reset();
				}
				//----------------------------------------
				// 着弾SEを再生
				//----------------------------------------
				SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_LANDING , 0.0f );
				//----------------------------------------
				// 着弾後調整.
				//----------------------------------------
				m_cSelfTransform.localPosition	= new Vector3( vPos.x , 0.0f , vPos.z );
				// The cube is snapped to Y 0 and becomes solid, and the fall ends so Update does
				// nothing more.
				m_cCollider.enabled				= true;
				m_bFall							= false;
			}
		}
	}
	//========================================
	// [処理]破壊.
	//========================================
	public void DestroyCube()
	{
		// Guards against destroying twice, since Reset clears the alive flag.
		if( m_bIsAliveFlag == false ){
			return;
		}
		//----------------------------------------
		//ジャンクを作る
		//----------------------------------------
		Vector3 vCreatePos = m_cSelfTransform.localPosition;
		// 生成個数
		int nCreateMax = JunkManager.GetCreateJunkNum(m_cCubeInfo);
		// The junk count comes from the cube info, and each piece's type is drawn separately for
		// the same position.
		for (int i = 0; i < nCreateMax; i++)
		{
			// 出現対象
			EOBJECT_TYPE objType = JunkManager.GetLotteryJunkObjectType(m_cCubeInfo, null);

			//ジャンクを生成
			JunkManager.CreateJunk(
				objType
				, ref vCreatePos
				, m_cCubeInfo.junk_min_power
				, m_cCubeInfo.junk_max_power
				, m_cCubeInfo.junk_up_min_power
				, m_cCubeInfo.junk_up_max_power
				);
		}
		//----------------------------------------
		// リセット.
		//----------------------------------------
		Reset();
	}
	//========================================
	// [処理]落下中判定.
	//========================================
	public bool IsFall()
	{
		// True from StartFallReady until the cube lands, is stopped or is reset.
		return m_bFall || m_bFallWait;
	}
	//========================================
	// [処理]落下停止.
	//========================================
	public void StopFall()
	{
		// Only halts movement; position, collider and the wait flag stay as they are.
		m_bFall = false;
	}
	//========================================
	// [処理]リセット.
	//========================================
	public override void Reset()
	{
		base.Reset();
		//----------------------------------------
		// 各種フラグOFF.
		//----------------------------------------
		m_bFallWait				= false;
		m_bIsAliveFlag			= false;
		m_bFall					= false;
		// The collider is left enabled after a reset; StartFall is what turns it off again.
		m_cCollider.enabled		= true;
		//----------------------------------------
		// 座標情報消去.
		//----------------------------------------
		m_cSelfTransform.localPosition	= GlobalParam.s_vDisablePos3;
		m_fVelocityY					= 0.0f;
		m_cFieldAddress.x				= 99999;
		m_cFieldAddress.y				= 99999;
	}
}
