/*
 * Implements an item placed on the tile of the object given to OnItemCreate and taken by the first
 * character that touches it. OnItemCreate places it, or destroys it on a metal-cube tile or when
 * no tile can be found, then starts its loop animation and appeal effect. Invoke gives the item ID
 * to the character through OnItemChangeBlock and starts an absorb motion, which Update runs for
 * one second before Death. SetVisible and Reset stop or restart the animation and effect to match.
 */
using UnityEngine;

/// <summary>
/// 名前:新アイテム
/// 配置したキューブを破壊したプレイヤーのブロスタが新アイテムに変化
/// </summary>
public class Item_ChangeBlock : ItemObject
{
    #region フィールド
    bool        m_bUserItem;            //アイテムを使う処理が満たされているかどうか
    float       m_fStartTime;           //show_item発動から毎フレーム記録する処理の開始時間
    /// <summary>
    /// Upward speed of the absorb motion; Invoke sets it to 20, and Update lowers it by 20 per
    /// second.
    /// </summary>
    float       m_fVelocityY;
    Character   m_cTargetChara;         // 吸い込まれるキャラクター
    Animation   m_cAnimation = null;    // キャッシュ
    int         m_nEffectHandle = -1;   // 再生中エフェクトハンドル
    #endregion

    /// <summary>
    /// 未使用
    /// </summary>
    public override void Initialize()
    {
    }

    /// <summary>
    /// 生成時に呼ばれる。
    /// </summary>
    protected override void DoAwake()
    {
        // コンポーネントをキャッシュ
        m_cAnimation = GetComponent<Animation>();
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected override void Update()
    {
        base.Update();
        // The absorb motion moves the item toward the target at 10 units per second while rising
        // with a falling speed and shrinking. At 0.5 s the speed is 10 and the scale 0.65. At 1 s
        // the speed reaches 0, the scale is 0.3 and Death runs.
        if(m_bUserItem)
        {
            m_fVelocityY -= 20.0f * GlobalParam.s_DeltaTime;
            Vector3 moveVector = (this.m_cTargetChara.transform.localPosition - this.transform.localPosition).normalized;
            transform.localPosition += m_fVelocityY * GlobalParam.vUp * GlobalParam.s_DeltaTime;
            transform.localPosition += moveVector * 10.0f * GlobalParam.s_DeltaTime;
            float fEndTime = (GlobalParam.s_Time - m_fStartTime) / 1.0f;
            //縮小する
            transform.localScale = Vector3.Lerp(GlobalParam.vOne, new Vector3(0.3f, 0.3f, 0.3f), fEndTime);
            if (fEndTime >= 1.0f)
            {
                // The flag and target are cleared after Death so Update stops moving the item.
                Death();
                m_bUserItem = false;
                m_cTargetChara = null;
                //消滅
            }
        }
    }

    /// <summary>
    /// アイテムが使用されたフラグをリセット
    /// 重要素材なのでオーバーライドし処理内容変更を行う
    /// </summary>
    protected override void UsedItem()
    {
        //ここに本来入る処理がないのでオーバーライドして処理をなくす
    }

    /// <summary>
    ///  パネルにオブジェクトが来た時処理
    /// </summary>
    /// <param name="cObj">当たったオブジェクト</param>
    /// <returns></returns>
    public	override bool Invoke(ref BaseObject cObj)
    {
        //既に使用されていたら
        if(m_bUserItem == true)
        {
            // An item already being absorbed cannot be taken by a second character.
            return false;
        }

        //キャラがアイテムに当たったかどうかを確認する。
        ELAYER chara = ( ELAYER )cObj.gameObject.layer;
        // Only the character and evolved-character layers can take the item; any other layer
        // returns false.
        if ( chara == ELAYER.eCHARA || chara == ELAYER.eCHARAEVOLUTION)
        {
            // アイテムを使うプレイヤーのキャラクターを取得
            Character cCharacter = cObj.GetComponent<Character>();
            if (cCharacter == null)
            {
                return false;
            }
            cCharacter.OnItemChangeBlock( GetItemID() );

            // エフェクト再生停止
            EffectManager.StopEffect(ref m_nEffectHandle);
            
            // Starts the absorb state: the timer from now, an upward speed of 20, and cCharacter
            // as the target Update moves toward.
            m_bUserItem = true;
            m_fStartTime = GlobalParam.s_Time;
            m_fVelocityY = 20.0f;
            m_cTargetChara = cCharacter;
            // ブロスタアニメーション停止
            m_cAnimation.Stop();

            return true;
        }
        return false;
    }

    /// <summary>
    ///  アイテムの生成時に呼ばれる設定
    /// </summary>
    /// <param name="cObject">ベースとなったオブジェクトを渡す</param>
    public override void OnItemCreate(BaseObject cObject)
    {
        //鉱石の場合は移動方法を一致させる必要性がある
        base.OnItemCreate(cObject);

        // The target tile comes from the source object's world position; a metal cube there
        // destroys this item at once.
        int nX = BattleUtility.RoundToInt(cObject.transform.position.x);
        int nY = BattleUtility.RoundToInt(cObject.transform.position.z);

        if (TileManager.ExistMetalCubeObject(nX, nY) == true)
        {
            Death();
            return;
        }

        FieldAddress cAddress = new FieldAddress(cObject.transform.localPosition.x, cObject.transform.localPosition.z);

        // 自身の設定されているフィールド番号がフィールド外ならば移動方向から配置場所を設定する
        if (BattleUtility.IsFieldOutPosition(ref cAddress) == true)
        {
            NormalCube cCube = (cObject as NormalCube);
            if (cCube != null)
            {
                switch (cCube.GetMoveDir())
                {
                    case EMOVE_DIRECTION.eMIN: --nX; break;
                    case EMOVE_DIRECTION.eLEFT: ++nX; break;
                    case EMOVE_DIRECTION.eTOP: --nY; break;
                    case EMOVE_DIRECTION.eBOTTOM: ++nY; break;
                }
            }
            else
            {
                Death();
                return;
            }
        }

        // フィールド番号設定
        SetFieldAddress( nX, nY );

        // 座標設定
        Vector3 vPos = new Vector3(nX, 0.1f, nY);
        // Scale is set to one, the start value of Update's shrink.
        transform.localPosition = vPos;
        transform.localScale = GlobalParam.vOne;

        // 状態設定
        SetState(EITEM_STATE.eOPARATE);

        // アクション設定
        m_cAnimation.PlayQueued("objmt_item_power_up_lp", QueueMode.PlayNow);

        // エフェクト再生
        m_nEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_APPEAL_ITEM_BOX, ref vPos, true, true);
    }
    
    /// <summary>
    ///  可視状態の設定
    /// </summary>
    /// <param name="bVisible"></param>
    public override void SetVisible(bool bVisible)
    {
        base.SetVisible(bVisible);
        // Showing the item restarts its appeal effect and loop animation at the current position;
        // hiding it stops both.
        if(bVisible == true)
        {
            //可視状態になったらエフェクトを再度再生する
            Vector3 pos = transform.localPosition;
            m_nEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_APPEAL_ITEM_BOX, ref pos, true, true);
            //モーションを再び設定する
            m_cAnimation.PlayQueued("objmt_item_power_up_lp", QueueMode.PlayNow);
        }else
        {
            //可視状態ではない＝アニメーション再生中なのでアニメーションを止める
            m_cAnimation.Stop();
            //エフェクトを消す
            EffectManager.StopEffect(ref m_nEffectHandle);
        }
    }

    /// <summary>
    ///  更新処理中に消去されたら
    /// </summary>
    protected override void Death()
    {
        base.Death();
        // Removed from TileManager's item-status list after the base death handling.
        TileManager.RemoveItemStatusObject(this);
    }

    /// <summary>
    ///  リセット開始時に呼ばれる
    /// </summary>
    public override void Reset()
    {
        // Clears the absorb state and stops the animation and effect, so a reused item starts
        // idle.
        base.Reset();
        // ステータスの初期化
        m_cAnimation.Stop();
        EffectManager.StopEffect( ref m_nEffectHandle );
        m_bUserItem = false;
        m_cTargetChara = null;

    }
}
