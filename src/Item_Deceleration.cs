/*
 * Implements a slowdown panel. On contact it asks ItemManager to slow the object's
 * Object_Move_Action by a scale and duration set from item_params in OnItemCreate. Characters
 * using their special, already in a slowdown action or invincible are let through, as are objects
 * already slowed. Invoke returns false only for an object without a move component.
 */
using UnityEngine;

/// <summary>
/// 名前:減速板
/// 接触したキューブ（完全落下済みを除く）の動きを指定倍率減速させる一定時間の中で効果を継続する
/// </summary>

public class Item_Deceleration : ItemObject
{
    #region フィールド
    // 倍率
    private float m_fTimeScale;
    // 効果時間
    private float m_fEffectTime;
    #endregion
    
    // 未使用処理
    public override void Initialize() { }

    /// <summary>
    /// 生成時に呼ばれる。
    /// </summary>
    protected override void DoAwake()
    {
        // タイプ設定
        m_eType = EITEM_TYPE.eDECELERATION;
        m_eItemID = Item.EITEM_ID.eID_DECELERATION_PANEL;
    }

    /// <summary>
    /// 発動エフェクトを返す。
    /// </summary>
    /// <returns></returns>
    protected override Effect.EEFFECTID GetInvokeEffectType()
    {
        return Effect.EEFFECTID.eID_NULL;
    }

    /// <summary>
    /// 設置エフェクトを返す。
    /// </summary>
    /// <returns></returns>
    protected override Effect.EEFFECTID GetSetEffectType()
    {
        // Uses the same placement effect as the arrow panel.
        return Effect.EEFFECTID.eID_ITEM_SET_ARROW;
    }

    /// <summary>
    ///  アイテムパネルにオブジェクトが来た時処理
    /// </summary>
    /// <param name="cObj"></param>
    /// <returns></returns>
    public	override bool Invoke(ref BaseObject cObj)
    {
        // This SE plays on every contact, and again below when a slowdown starts.
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_PANEL_DECELERATION, 0.0f);
        NormalCube       cTargetCube = null;

        Character cTargetChara      = null;
        
        // 当たったオブジェクトのタイプに応じて処理を変える
        ELAYER eLayer = (ELAYER)cObj.gameObject.layer;

        // キューブだった場合
        if (eLayer == ELAYER.eNORMALCUBE)
        {
            cTargetCube = cObj.GetComponent<NormalCube>();
        }
        

        // 動作させるコンポーネントを取得
        Object_Move_Action cTarget = cObj.GetComponent<Object_Move_Action>();

        // コンポーネントが取得できなかった場合は処理を行わない
        if(cTarget == null)
        {
            return false;
        }

        // キャラクタだった場合かつ右スティック必殺技を発動している場合はキューブ減速を行わない
        cTargetChara = cObj.GetComponent<Character>();
        // These character states return true without slowing anything.
        if( cTargetChara != null )
        {
            // 必殺発動フラグが立っている場合
            if(cTargetChara.m_bUltimateFlag == true)
            {
                return true;
            }
            // 減速アクション再生中
            if(cTargetChara.IsDecActionPlaying() == true )
            {
                return true;
            }
            // 無敵中は減速処理を行わない
            if(cTargetChara.m_bInvincibleFlag == true )
            {
                return true;
            }
        }

        // 既に減速中の場合は終了
        if (ItemManager.IsInvokeDeceleration(cTarget) == true)
        {
            // An object already slowed is not slowed again.
            return true;
        }

        // アイテム発動
        ItemManager.InvokeDeceleration(cTarget,m_fTimeScale,m_fEffectTime);

        // 発動エフェクト再生
        PlayInvokeEffect();

        // SE再生
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_PANEL_DECELERATION, 0.0f);
        
        return true;
    }

    /// <summary>
    /// 生成時処理
    /// </summary>
    /// <param name="cObject"></param>
    public override void OnItemCreate(BaseObject cObject)
    {
        base.OnItemCreate(cObject);
        // item_params[0] is a percentage, so 40 gives a scale of 0.4. Both values stay 0 until
        // this runs.
        m_fTimeScale  =  m_cItemInfo.item_params[0]    / 100.0f;
        m_fEffectTime =  m_cItemInfo.item_params[1];
    }

    protected override void Death()
    {
        base.Death();

        // Removed from TileManager's item list after the base death handling.
        TileManager.RemoveItemObject(this);
    }
}
