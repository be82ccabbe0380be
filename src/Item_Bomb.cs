/*
 * Implements a bomb panel that, when invoked, destroys what stands in the 3x3 block of tiles
 * centred on itself. Invoke plays the blast effect, then for each of the nine tiles calls
 * Death_Mine on normal cubes, the item shop, and any player or enemy there. It spares the rush
 * special cube, falling or hit-stopped cubes, and characters in cube hit stop. It always returns
 * true.
 */
using UnityEngine;
using System.Collections.Generic;

public class Item_Bomb : ItemObject
{
    // 未使用処理
    public override void Initialize() { }

    /// <summary>
    /// 生成時に呼ばれる。
    /// </summary>
    protected override void DoAwake()
    {
        // Raises the item's effect position by 0.3 on y.
        m_vEffectFixPos = new Vector3(0.0f, 0.3f, 0.0f);
        m_eItemID = Item.EITEM_ID.eID_BOMB_PANEL;
        
    }

    /// <summary>
    ///  パネルにオブジェクトが来た時処理
    /// </summary>
    /// <param name="cObj">当たったオブジェクト</param>
    /// <returns></returns>
    public override bool Invoke(ref BaseObject cObj)
    {
        // The player and enemy arrays are fetched once and reused for all nine tiles.
        PlayerManager.PlayerCharacterData[] aCharaArray = PlayerManager.GetCharacters();
        EnemyManager.EnemyCharacterData[] aEnemyArray = EnemyManager.GetCharacters();
        
        // エフェクト再生
        Vector3 vEffPos = new Vector3((float)m_cFieldAddress.x, 0.0f, (float)m_cFieldAddress.y);
        EffectManager.PlayEffect(Effect.EEFFECTID.eID_PANEL_AND_BLOCK_BOMB, ref vEffPos, true, true);

        // 自身を中心に3x3マス分を対象に死亡処理を行う
        for (int x = -1; x < 2; ++x )
        {
            // Offsets run −1..1 on both axes, so a bomb at (4,7) covers x 3–5 and y 6–8.
            for( int y = -1; y < 2; ++y)
            {
                // 対象タイル
                int nX = m_cFieldAddress.x + x;
                int nY = m_cFieldAddress.y + y;

                // キューブ死亡処理
                List<NormalCube> cubes = TileManager.GetNormalCubes(nX, nY);
                for(int i = 0; i < cubes.Count; ++i)
                {
                    NormalCube cube = cubes[i];
                    // The rush special cube is never destroyed; other cubes are destroyed only
                    // when not falling and not in hit stop.
                    if(cube.GetCreateCubeID() == Stage.ECUBE_ID.eID_RUSH_HISSATSU )
                    {
                        continue;
                    }

                    if (cube.m_bFallFlag == false && cube.IsHitStop() == false)
                    {
                        cube.Death_Mine();
                    }
                }

                // アイテムショップ死亡処理
                ItemShop cItemShop = TileManager.GetItemShop(nX,nY);
                // An item shop on a covered tile is destroyed too.
                if(cItemShop != null )
                {
                    cItemShop.Death_Mine();
                }

                // キャラクターが居た場合は死亡処理
                for (int i = 0; i < aCharaArray.Length; ++i )
                {
                    if(aCharaArray[i].m_bNullCharacter == true )
                    {
                        continue;
                    }
                    if( aCharaArray[i].m_bIsAlive == false )
                    {
                        continue;
                    }

                    // A character's tile comes from its transform position passed through
                    // BattleUtility.RoundToInt, not from a stored address. Empty slots and
                    // characters already dead are skipped first.
                    Vector3 vCharaVec = aCharaArray[i].m_cCharacter.GetSelfTrans().localPosition;
                    int nCharX = BattleUtility.RoundToInt(vCharaVec.x);
                    int nCharY = BattleUtility.RoundToInt(vCharaVec.z);

                    if (nCharX == nX && nCharY == nY)
                    {
                        // Characters in cube hit stop are spared.
                        if(aCharaArray[i].m_cCharacter.IsCubeHitStopPlaying() == true)
                        {
                            continue;
                        }
                        aCharaArray[i].m_cCharacter.Death_Mine();
                    }
                }

                // エネミーが居た場合は死亡処理
                for (int i = 0; i < aEnemyArray.Length; ++i)
                {
                    if (aEnemyArray[i].m_bNullCharacter == true)
                    {
                        continue;
                    }
                    if (aEnemyArray[i].m_bIsAlive == false)
                    {
                        continue;
                    }

                    // Enemies are matched by the same position rule and hit-stop exemption as
                    // players.
                    Vector3 vCharaVec = aEnemyArray[i].m_cCharacter.GetSelfTrans().localPosition;
                    int nCharX = BattleUtility.RoundToInt(vCharaVec.x);
                    int nCharY = BattleUtility.RoundToInt(vCharaVec.z);

                    if (nCharX == nX && nCharY == nY)
                    {
                        if (aEnemyArray[i].m_cCharacter.IsCubeHitStopPlaying() == true)
                        {
                            continue;
                        }
                        aEnemyArray[i].m_cCharacter.Death_Mine();
                    }
                }
            }
        }
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_PANEL_BOMB, 0.0f);
        return true;
    }

    protected override void Death()
    {
        base.Death();
        // Removed from TileManager's item list, not the item-status list the arrow uses.
        TileManager.RemoveItemObject(this);
    }

    /// <summary>
    /// 所持しているアイテムに対応した発動エフェクト取得
    /// </summary>
    /// <returns></returns>
    protected override Effect.EEFFECTID GetInvokeEffectType()
    {
        return Effect.EEFFECTID.eID_PANEL_BOMB;
    }

    /// <summary>
    /// 配置時のエフェクトを返す。
    /// </summary>
    /// <returns></returns>
    protected override Effect.EEFFECTID GetSetEffectType()
    {
        return Effect.EEFFECTID.eID_ITEM_SET_BOMB;
    }
}
