/*
 * Models one field tile: its grid address, a tile type that can be saved and restored, the
 * fall-marker renderer, and one flash effect shared by several requesters. PlayFlashEffect either
 * queues a request while an effect is already playing, or, with override, pushes the current owner
 * and color onto the list and takes over. StopFlashEffect removes a queued request, or, when the
 * caller owns the current effect, stops it and replays the most recent queued request as a steady
 * light. The list thus acts as a stack of requests waiting to show, and m_cCurrentColor keeps the
 * shown color so a displaced owner can be restored.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileObject : BaseObject
{
	/// <summary>
	/// エフェクトのリクエストをしているオブジェクトの種類.
	/// </summary>
	public enum EREQUEST_ID
	{
		eNONE,

		eCUBE,
		ePLAYER,
		eBOSS,
	}
	
	//==============================================================
	//定数
	//==============================================================
	[SerializeField]private MeshRenderer m_cFallDistRenderer = null;
	/// <summary>
	/// Set on the first Initialize; the guarded block contains nothing else.
	/// </summary>
	private bool m_bSetup = false;
	

	//==============================================================
	//クラス
	//==============================================================
	public FieldAddress m_cFieldAddress = new FieldAddress();

	public ETILE_TYPE m_eTileType = ETILE_TYPE.eNORMAL;

	/// <summary>
	/// タイルの特殊状態
	/// </summary>
	public enum ETILE_TYPE
	{
		/// <summary>
		/// 何もしない.
		/// </summary>
		eNORMAL,

		/// <summary>
		/// キューブの落下不可能.
		/// </summary>
		eNOT_CUBE_FALL,

		/// <summary>
		/// 隕石巨大キューブ落下可能箇所.
		/// </summary>
		eMETEORJUNK_FALL,
	};

	/// <summary>
	/// リクエストの情報.
	/// </summary>
	private class RequestData
	{
		//--------------------------
		// データ.
		//--------------------------
		public EREQUEST_ID m_eRequestID;

		public Color m_cColor = GlobalParam.cColorWhite;	
	};

	/// <summary>
	/// Handle of the tile's flash effect; PlayFlashEffect treats any value other than ERROR_HANDLE
	/// as an effect already playing.
	/// </summary>
	private int m_nFlashEffectHandle = -1;
	
	private ETILE_TYPE m_eBeforeType = ETILE_TYPE.eNORMAL;
	private Color m_cCurrentColor = GlobalParam.cColorWhite;
	
	/// <summary>
	/// Requests waiting to show; the last element is replayed first by StopFlashEffect.
	/// </summary>
	private List<RequestData> m_lstRequestList = new List<RequestData>();
	/// <summary>
	/// Requester whose effect is currently shown, or eNONE when none; PlayFlashEffect_Inner uses it
	/// to pick the boss warning effect.
	/// </summary>
	private EREQUEST_ID m_eCurrentEffectOwnerID = EREQUEST_ID.eNONE;

	//==============================================================
	//メソッド
	//==============================================================
	public override void Initialize()
	{
		// Hides the fall marker and resets the type, but leaves the saved type from
		// SetBeforeTileType as it is.
		m_cFallDistRenderer.enabled = false;

		m_eTileType = TileObject.ETILE_TYPE.eNORMAL;

		if(!m_bSetup)
		{

			m_bSetup = true;
		}
	}

	/// <summary>
	/// フィールド上のアドレスをセットする
	/// </summary>
	public void SetFieldAddress(int X, int Z)
	{
		m_cFieldAddress.x = X;
		// The Z coordinate is stored in the address's y field.
		m_cFieldAddress.y = Z;
	}
	
	/// <summary>
	/// フィールド上のアドレスをゲットする
	/// </summary>
	public void GetFieldAddress(ref FieldAddress cAddress)
	{
		cAddress = m_cFieldAddress;
	}

	/// <summary>
	/// リセット
	/// </summary>
	public override void Reset()
	{
		m_cFallDistRenderer.enabled = false;
	}
	
	/// <summary>
	/// 落下予測地点のレンダラーの取得
	/// </summary>
	/// <returns></returns>
	public MeshRenderer GetFallDistRenderer()
	{
		return m_cFallDistRenderer;
	}

	/// <summary>
	/// タイルの種類をセットする
	/// </summary>
	public void SetTileType(ETILE_TYPE eType)
	{
		m_eTileType = eType;
    }

	/// <summary>
	/// タイルの種類を取得する
	/// </summary>
	public ETILE_TYPE GetTileType()
	{
		return m_eTileType;
	}

	/// <summary>
	/// タイルの種類をセットする
	/// </summary>
	/// <param name="eType"></param>
	public void SetBeforeTileType( ETILE_TYPE eType )
	{
		m_eBeforeType = eType;
	}
	
	/// <summary>
	/// タイルの種類を設定に戻す.
	/// </summary>
	public void ResetTileType()
	{
		// Restores the type saved by SetBeforeTileType, which is eNORMAL if none was saved.
		m_eTileType = m_eBeforeType;
	}

	/// <summary>
	/// エフェクトを止める.
	/// </summary>
	public void StopFlashEffect( EREQUEST_ID eRequestID )
	{
		if ( eRequestID == EREQUEST_ID.eNONE )
		{
			// eNONE drops every queued request and stops the current effect, leaving nothing to
			// replay.
			m_lstRequestList.Clear();
		}
		else
		{
			for ( int i = 0; i < m_lstRequestList.Count; ++i )
			{
				// Only the first queued match is removed, and the shown effect is left as it is,
				// even if this ID also owns it.
				if ( m_lstRequestList[ i ].m_eRequestID == eRequestID )
				{
					// 元のエフェクト状態の要求だったのでリストから削除して戻る.
					m_lstRequestList.RemoveAt( i );
					return;
				}
			}

			// 現在のエフェクトの状態じゃなければ終了.
			if ( m_eCurrentEffectOwnerID != eRequestID ) return;
		}

		// エフェクトをストップし、エフェクトID状態も消す.
		m_eCurrentEffectOwnerID = EREQUEST_ID.eNONE;
		bool bIsStop = EffectManager.StopEffect( ref m_nFlashEffectHandle );
		if ( bIsStop == false )
		{
			m_nFlashEffectHandle = EffectManager.ERROR_HANDLE;
		}


		// リクエストデータを取得し（配列から外す）エフェクトの再生をする.
		int nLastIndex = m_lstRequestList.Count - 1;
		// With the list empty the tile stays dark. Otherwise the newest entry is replayed without
		// flashing; for example, a list of CUBE red then PLAYER blue, after the current owner
		// stops, shows a steady blue light and leaves CUBE red queued.
		if ( nLastIndex < 0 ) return;

		RequestData cLastData = m_lstRequestList[ nLastIndex ];
		m_eCurrentEffectOwnerID = cLastData.m_eRequestID; // エフェクトIDを保存.
		Color cEffectColor = cLastData.m_cColor;
		PlayFlashEffect_Inner( ref cEffectColor, false );
		m_lstRequestList.RemoveAt( nLastIndex );
	}

	/// <summary>
	/// 点滅エフェクトを再生
	/// </summary>
	public void PlayFlashEffect( EREQUEST_ID eRequestID, ref Color cColor, bool bFlash = true, bool bOverride = false )
	{
		if (bOverride == false)
		{
			// Without override, a request made while an effect is playing is only queued and waits
			// for StopFlashEffect to promote it.
			if ( m_nFlashEffectHandle != EffectManager.ERROR_HANDLE )
			{
				// ただの要求だけならば追加だけする.
				m_lstRequestList.Add( new RequestData() { m_cColor = cColor, m_eRequestID = eRequestID } );
				return;
			}
		}
		else
		{
			// 今のエフェクトの状態を保持しているデータを追加して元データを消す.
			if ( m_eCurrentEffectOwnerID != EREQUEST_ID.eNONE )
			{
                // 優先表示させたIDは表示させないようにする為
                // Override表示をさせた後に押し戻しのキューブがランディングタイルに入ってくタイミングでOverrideの表示色が入ってしまう.
				m_lstRequestList.Add( new RequestData() { m_cColor = m_cCurrentColor, m_eRequestID = m_eCurrentEffectOwnerID } );
			}
		}

		// エフェクトを出して色を保存する.
		m_eCurrentEffectOwnerID = eRequestID;
		// The owner is set before the inner call because that call chooses the boss effect from
		// it.
		PlayFlashEffect_Inner( ref cColor, bFlash );
	}

	private void PlayFlashEffect_Inner( ref Color cColor, bool bFlash )
	{
		//古いエフェクトを止める.
		bool bIsStop = EffectManager.StopEffect(ref m_nFlashEffectHandle);
		if (bIsStop == false)
		{
			m_nFlashEffectHandle = EffectManager.ERROR_HANDLE;
		}

		Vector3 vPos = m_cSelfTransform.position;
		// Height is fixed at 0.97 object sizes below zero whatever the tile's own y.
		vPos.y = -GlobalParam.s_fOBJECT_SIZE * 0.97f;
		
		// エフェクトを発動.
		if ( m_eCurrentEffectOwnerID == EREQUEST_ID.eBOSS )
		{
			// 予告ビームは別のエフェクトを表示する.
			m_nFlashEffectHandle = EffectManager.PlayEffect( Effect.EEFFECTID.eID_BOSS_ATTACK_TILE_WARNING, ref vPos, true, true );
		}
		else if ( bFlash )
		{
			m_nFlashEffectHandle = EffectManager.PlayEffect( Effect.EEFFECTID.eID_TILE_FLASH, ref vPos, true, true );
		}
		else
		{
			m_nFlashEffectHandle = EffectManager.PlayEffect( Effect.EEFFECTID.eID_TILE_LIGHT, ref vPos, true, true );
		}

		// エフェクトデータを取得して、色を変更する.
		EffectManager.EffectData cEffectData = EffectManager.GetEffectData( ref m_nFlashEffectHandle );
		// The color is recorded only when effect data is found; otherwise m_cCurrentColor keeps
		// the previous color.
		if ( cEffectData != null )
		{
            // 色を変更する.
            m_cCurrentColor = cColor;
			cEffectData.m_cRoot.SetStartColor( ref m_cCurrentColor );
		}
	}

	/// <summary>
	/// 現在のリクエストIDを取得.
	/// </summary>
	public EREQUEST_ID GetCurrentEffectRequestID()
	{
		return m_eCurrentEffectOwnerID;
	}
	
}
