/*
 * Classifies grid cells for AI path searches, then uses that to scan straight lines and to run
 * bounded A* searches. SetSearchType turns what TileManager reports at a cell into an
 * Astar.ESAERCH_OBJECT category, chosen per AstarManager.ESTATE. IsMoveType then decides whether
 * that category can be passed under a state, and the line scans pair these two calls at every
 * step. Directions step as eMIN +X, eLEFT −X, eTOP +Z and eBOTTOM −Z. The three path searches
 * share one static AstarManager and one static result buffer: each sets up, expands at most 100
 * times and resets, so searches must run one at a time.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------
//【AI共通関数ライブラリ】
//------------------------------------------------------------
public static class AI_Utility
{
    //配列容量初期化
    private const int   CAPASITY_SIZE = 256; //配列の初期容量

    //マップの範囲外かどうか
    public static bool IsOutOfScreen( int nX , int nZ )
    {
        // Returns true for any cell whose column or row lies outside 0..s_TileNum_X−1 or
        // 0..s_TileNum_Z−1. For example, with s_TileNum_X of 10 an nX of 10 is already outside,
        // because the columns run 0 to 9.
        if( nX < 0 || nZ < 0 )
        {
            return true;
        }
        if( nX >= TileManager.s_TileNum_X || nZ >= TileManager.s_TileNum_Z )
        {
            return true;
        }
        return false;
    }

    //場所指定
    public static int GetID( int nX , int nZ )
    {
        // Row-major index with rows s_TileNum_X wide, so with s_TileNum_X of 10 the cell (3,2)
        // gets 2*10+3 = 23. No range check is made, so an off-map coordinate still yields a number
        // that can equal another cell's: (12,0) gives 12, the same as (2,1).
        int nID = 0;
        nID = ( nZ * TileManager.s_TileNum_X ) + nX;
        return nID;
    }

    //移動可能
    public static void SetSearchType( ref Astar.ESAERCH_OBJECT eType , int nX , int nZ , AstarManager.ESTATE eSearchType = AstarManager.ESTATE.eNORMAL )
    {
        // Writes the category of cell (nX,nZ) into eType. Each search state remaps some tile kinds
        // so that later IsMoveType checks treat them as open floor (eTILE) or as blockers. Some
        // branches assign nothing: an ESTATE value not listed here, and a gimmick panel that
        // IsInvokeGimmickPanel reports as false. In those cases eType keeps the value it had on
        // entry, which in the line scans below is the previous cell's category, or eNONE on the
        // first step.
        switch( eSearchType )
        {
            //通常
            case AstarManager.ESTATE.eNORMAL:
            case AstarManager.ESTATE.eINVINCIBLE:
                // eNORMAL and eINVINCIBLE share this mapping. Metal cubes and respawn boxes both
                // become eMETALCUBE, every character kind becomes eOTHER_PLAYER, and a warning
                // tile becomes eNOT_OBJECT, which no IsMoveType state accepts.
                switch( TileManager.GetSearchObjectID( nX , nZ ) )
                {
                    case ESEARCH_OBJECT_ID.eNORMALCUBE:
                        eType = Astar.ESAERCH_OBJECT.eNORMALCUBE;
                        break;

                    case ESEARCH_OBJECT_ID.eMETALCUBE:
                    case ESEARCH_OBJECT_ID.eRESPAWN_BOX:
                        eType = Astar.ESAERCH_OBJECT.eMETALCUBE;
                        break;

                    case ESEARCH_OBJECT_ID.eITEM:
                        eType = Astar.ESAERCH_OBJECT.eITEM;
                        break;

                    case ESEARCH_OBJECT_ID.eSHOP:
                        eType = Astar.ESAERCH_OBJECT.eSHOP;
                        break;

                    case ESEARCH_OBJECT_ID.eARROW_PANEL:
                        eType = Astar.ESAERCH_OBJECT.eARROW_PANEL;
                        break;

                    case ESEARCH_OBJECT_ID.eTELEPORT_PANEL:
                        eType = Astar.ESAERCH_OBJECT.eTELEPORT_PANEL;
                        break;

                    case ESEARCH_OBJECT_ID.eLOST_PANEL:
                    case ESEARCH_OBJECT_ID.eBOMB_PANEL:
                    case ESEARCH_OBJECT_ID.eDEC_PANEL:
                        // eLOST_PANEL, eBOMB_PANEL and eDEC_PANEL become eGIMMICK_PANEL only while
                        // IsInvokeGimmickPanel is true; otherwise eType is left as it was. In this
                        // state teleport panels keep their own category instead of joining this
                        // group.
                        if( TileManager.IsInvokeGimmickPanel( nX , nZ ) )
                        {
                            eType = Astar.ESAERCH_OBJECT.eGIMMICK_PANEL;
                            break;
                        }
                        break;

                    case ESEARCH_OBJECT_ID.ePLAYER:
                    case ESEARCH_OBJECT_ID.eENEMY:
                    case ESEARCH_OBJECT_ID.eEVENT_CHARA:
                        eType = Astar.ESAERCH_OBJECT.eOTHER_PLAYER;
                        break;

                    case ESEARCH_OBJECT_ID.eTILE:
                        eType = Astar.ESAERCH_OBJECT.eTILE;
                        break;

                    case ESEARCH_OBJECT_ID.eTILE_WARNING:
                        eType = Astar.ESAERCH_OBJECT.eNOT_OBJECT;
                        break;

                    // Any id not listed above becomes eNOT_OBJECT and therefore blocks under every
                    // state.
                    default:
                        eType = Astar.ESAERCH_OBJECT.eNOT_OBJECT;
                        break;
                }
                break;

            //通常のブロックを無視した探索範囲
            case AstarManager.ESTATE.eIGNORE_NORMAL_TILE:
                // Here a normal cube is reported as eTILE, so IsMoveType treats it as walkable. A
                // warning tile also becomes eTILE instead of eNOT_OBJECT, and teleport panels join
                // the conditional gimmick-panel group.
                switch( TileManager.GetSearchObjectID( nX , nZ ) )
                {
                    case ESEARCH_OBJECT_ID.eNORMALCUBE:
                        eType = Astar.ESAERCH_OBJECT.eTILE;
                        break;

                    case ESEARCH_OBJECT_ID.eMETALCUBE:
                    case ESEARCH_OBJECT_ID.eRESPAWN_BOX:
                        eType = Astar.ESAERCH_OBJECT.eMETALCUBE;
                        break;

                    case ESEARCH_OBJECT_ID.eITEM:
                        eType = Astar.ESAERCH_OBJECT.eITEM;
                        break;

                    case ESEARCH_OBJECT_ID.eSHOP:
                        eType = Astar.ESAERCH_OBJECT.eSHOP;
                        break;

                    case ESEARCH_OBJECT_ID.eARROW_PANEL:
                        eType = Astar.ESAERCH_OBJECT.eARROW_PANEL;
                        break;

                    case ESEARCH_OBJECT_ID.eLOST_PANEL:
                    case ESEARCH_OBJECT_ID.eBOMB_PANEL:
                    case ESEARCH_OBJECT_ID.eTELEPORT_PANEL:
                    case ESEARCH_OBJECT_ID.eDEC_PANEL:
                        if( TileManager.IsInvokeGimmickPanel( nX , nZ ) )
                        {
                            eType = Astar.ESAERCH_OBJECT.eGIMMICK_PANEL;
                            break;
                        }
                        break;

                    case ESEARCH_OBJECT_ID.ePLAYER:
                    case ESEARCH_OBJECT_ID.eENEMY:
                    case ESEARCH_OBJECT_ID.eEVENT_CHARA:
                        eType = Astar.ESAERCH_OBJECT.eOTHER_PLAYER;
                        break;

                    case ESEARCH_OBJECT_ID.eTILE:
                    case ESEARCH_OBJECT_ID.eTILE_WARNING:
                        eType = Astar.ESAERCH_OBJECT.eTILE;
                        break;

                    default:
                        eType = Astar.ESAERCH_OBJECT.eNOT_OBJECT;
                        break;
                }
                break;

            //隕石ブロックを無視した探索範囲
            case AstarManager.ESTATE.eMETEOR_CUBE_IGNORE_TILE:
                // Same as eIGNORE_NORMAL_TILE except that normal cubes stay eNORMALCUBE. Against
                // eNORMAL this state therefore differs only in letting warning tiles through as
                // eTILE and in grouping teleport panels with the gimmick panels.
                switch( TileManager.GetSearchObjectID( nX , nZ ) )
                {
                    case ESEARCH_OBJECT_ID.eNORMALCUBE:
                        eType = Astar.ESAERCH_OBJECT.eNORMALCUBE;
                        break;

                    case ESEARCH_OBJECT_ID.eMETALCUBE:
                    case ESEARCH_OBJECT_ID.eRESPAWN_BOX:
                        eType = Astar.ESAERCH_OBJECT.eMETALCUBE;
                        break;

                    case ESEARCH_OBJECT_ID.eITEM:
                        eType = Astar.ESAERCH_OBJECT.eITEM;
                        break;

                    case ESEARCH_OBJECT_ID.eSHOP:
                        eType = Astar.ESAERCH_OBJECT.eSHOP;
                        break;

                    case ESEARCH_OBJECT_ID.eARROW_PANEL:
                        eType = Astar.ESAERCH_OBJECT.eARROW_PANEL;
                        break;

                    case ESEARCH_OBJECT_ID.eLOST_PANEL:
                    case ESEARCH_OBJECT_ID.eBOMB_PANEL:
                    case ESEARCH_OBJECT_ID.eTELEPORT_PANEL:
                    case ESEARCH_OBJECT_ID.eDEC_PANEL:
                        if( TileManager.IsInvokeGimmickPanel( nX , nZ ) )
                        {
                            eType = Astar.ESAERCH_OBJECT.eGIMMICK_PANEL;
                            break;
                        }
                        break;

                    case ESEARCH_OBJECT_ID.ePLAYER:
                    case ESEARCH_OBJECT_ID.eENEMY:
                    case ESEARCH_OBJECT_ID.eEVENT_CHARA:
                        eType = Astar.ESAERCH_OBJECT.eOTHER_PLAYER;
                        break;

                    case ESEARCH_OBJECT_ID.eTILE:
                    case ESEARCH_OBJECT_ID.eTILE_WARNING:
                        eType = Astar.ESAERCH_OBJECT.eTILE;
                        break;

                    default:
                        eType = Astar.ESAERCH_OBJECT.eNOT_OBJECT;
                        break;
                }
                break;

            //ギミックパネルを無視した探索範囲
            case AstarManager.ESTATE.eIGNORE_GIMMICK_PANEL:
                // Lost, bomb, teleport and dec panels are mapped to eTILE whether or not they are
                // invoked, so scans and searches in this state pass over them. Warning tiles still
                // become eNOT_OBJECT.
                switch( TileManager.GetSearchObjectID( nX , nZ ) )
                {
                    case ESEARCH_OBJECT_ID.eNORMALCUBE:
                        eType = Astar.ESAERCH_OBJECT.eNORMALCUBE;
                        break;

                    case ESEARCH_OBJECT_ID.eMETALCUBE:
                    case ESEARCH_OBJECT_ID.eRESPAWN_BOX:
                        eType = Astar.ESAERCH_OBJECT.eMETALCUBE;
                        break;

                    case ESEARCH_OBJECT_ID.eITEM:
                        eType = Astar.ESAERCH_OBJECT.eITEM;
                        break;

                    case ESEARCH_OBJECT_ID.eSHOP:
                        eType = Astar.ESAERCH_OBJECT.eSHOP;
                        break;

                    case ESEARCH_OBJECT_ID.eARROW_PANEL:
                        eType = Astar.ESAERCH_OBJECT.eARROW_PANEL;
                        break;

                    case ESEARCH_OBJECT_ID.eLOST_PANEL:
                    case ESEARCH_OBJECT_ID.eBOMB_PANEL:
                    case ESEARCH_OBJECT_ID.eTELEPORT_PANEL:
                    case ESEARCH_OBJECT_ID.eDEC_PANEL:
                        eType = Astar.ESAERCH_OBJECT.eTILE;
                        break;

                    case ESEARCH_OBJECT_ID.ePLAYER:
                    case ESEARCH_OBJECT_ID.eENEMY:
                    case ESEARCH_OBJECT_ID.eEVENT_CHARA:
                        eType = Astar.ESAERCH_OBJECT.eOTHER_PLAYER;
                        break;

                    case ESEARCH_OBJECT_ID.eTILE:
                        eType = Astar.ESAERCH_OBJECT.eTILE;
                        break;

                    case ESEARCH_OBJECT_ID.eTILE_WARNING:
                        eType = Astar.ESAERCH_OBJECT.eNOT_OBJECT;
                        break;

                    default:
                        eType = Astar.ESAERCH_OBJECT.eNOT_OBJECT;
                        break;
                }
                break;

            //キャラクターが積んだブロックを無視した探索範囲
            case AstarManager.ESTATE.eIGNORE_CHARACTER_CUBE:
                // Characters of every kind are reported as eTILE in this state, so a standing
                // character no longer blocks. IsMoveType for this state also accepts eNORMALCUBE.
                switch( TileManager.GetSearchObjectID( nX , nZ ) )
                {
                    case ESEARCH_OBJECT_ID.eNORMALCUBE:
                        eType = Astar.ESAERCH_OBJECT.eNORMALCUBE;
                        break;

                    case ESEARCH_OBJECT_ID.eMETALCUBE:
                    case ESEARCH_OBJECT_ID.eRESPAWN_BOX:
                        eType = Astar.ESAERCH_OBJECT.eMETALCUBE;
                        break;

                    case ESEARCH_OBJECT_ID.eITEM:
                        eType = Astar.ESAERCH_OBJECT.eITEM;
                        break;

                    case ESEARCH_OBJECT_ID.eSHOP:
                        eType = Astar.ESAERCH_OBJECT.eSHOP;
                        break;

                    case ESEARCH_OBJECT_ID.eARROW_PANEL:
                        eType = Astar.ESAERCH_OBJECT.eARROW_PANEL;
                        break;

                    case ESEARCH_OBJECT_ID.eTELEPORT_PANEL:
                        eType = Astar.ESAERCH_OBJECT.eTELEPORT_PANEL;
                        break;

                    case ESEARCH_OBJECT_ID.eLOST_PANEL:
                    case ESEARCH_OBJECT_ID.eBOMB_PANEL:
                    case ESEARCH_OBJECT_ID.eDEC_PANEL:
                        if( TileManager.IsInvokeGimmickPanel( nX , nZ ) )
                        {
                            eType = Astar.ESAERCH_OBJECT.eGIMMICK_PANEL;
                            break;
                        }
                        break;

                    case ESEARCH_OBJECT_ID.ePLAYER:
                    case ESEARCH_OBJECT_ID.eENEMY:
                    case ESEARCH_OBJECT_ID.eEVENT_CHARA:
                        eType = Astar.ESAERCH_OBJECT.eTILE;
                        break;

                    case ESEARCH_OBJECT_ID.eTILE:
                        eType = Astar.ESAERCH_OBJECT.eTILE;
                        break;

                    case ESEARCH_OBJECT_ID.eTILE_WARNING:
                        eType = Astar.ESAERCH_OBJECT.eNOT_OBJECT;
                        break;

                    default:
                        eType = Astar.ESAERCH_OBJECT.eNOT_OBJECT;
                        break;
                }
                break;

            //エネミープレーヤーが積んだブロックを無視した探索範囲
            case AstarManager.ESTATE.eIGNORE_ENEMY_PLAYER_CUBE:
                // Only ePLAYER keeps eOTHER_PLAYER, which IsMoveType rejects in this state. eENEMY
                // and eEVENT_CHARA become eTILE and are passed through.
                switch( TileManager.GetSearchObjectID( nX , nZ ) )
                {
                    case ESEARCH_OBJECT_ID.eNORMALCUBE:
                        eType = Astar.ESAERCH_OBJECT.eNORMALCUBE;
                        break;

                    case ESEARCH_OBJECT_ID.eMETALCUBE:
                    case ESEARCH_OBJECT_ID.eRESPAWN_BOX:
                        eType = Astar.ESAERCH_OBJECT.eMETALCUBE;
                        break;

                    case ESEARCH_OBJECT_ID.eITEM:
                        eType = Astar.ESAERCH_OBJECT.eITEM;
                        break;

                    case ESEARCH_OBJECT_ID.eSHOP:
                        eType = Astar.ESAERCH_OBJECT.eSHOP;
                        break;

                    case ESEARCH_OBJECT_ID.eARROW_PANEL:
                        eType = Astar.ESAERCH_OBJECT.eARROW_PANEL;
                        break;

                    case ESEARCH_OBJECT_ID.eTELEPORT_PANEL:
                        eType = Astar.ESAERCH_OBJECT.eTELEPORT_PANEL;
                        break;

                    case ESEARCH_OBJECT_ID.eLOST_PANEL:
                    case ESEARCH_OBJECT_ID.eBOMB_PANEL:
                    case ESEARCH_OBJECT_ID.eDEC_PANEL:
                        if( TileManager.IsInvokeGimmickPanel( nX , nZ ) )
                        {
                            eType = Astar.ESAERCH_OBJECT.eGIMMICK_PANEL;
                            break;
                        }
                        break;

                    case ESEARCH_OBJECT_ID.ePLAYER:
                        eType = Astar.ESAERCH_OBJECT.eOTHER_PLAYER;
                        break;

                    case ESEARCH_OBJECT_ID.eENEMY:
                    case ESEARCH_OBJECT_ID.eEVENT_CHARA:
                        eType = Astar.ESAERCH_OBJECT.eTILE;
                        break;

                    case ESEARCH_OBJECT_ID.eTILE:
                        eType = Astar.ESAERCH_OBJECT.eTILE;
                        break;

                    case ESEARCH_OBJECT_ID.eTILE_WARNING:
                        eType = Astar.ESAERCH_OBJECT.eNOT_OBJECT;
                        break;

                    default:
                        eType = Astar.ESAERCH_OBJECT.eNOT_OBJECT;
                        break;
                }
                break;

            // Unlisted states leave eType untouched.
            default:
                break;
        }
    }

    //指定方向で動ける数値を返す
    public static void GetMoveTileNum( EMOVE_DIRECTION eDir , ref int nValueX , ref int nValueZ , int nPosX , int nPosZ , AstarManager.ESTATE eState )
    {
        // Walks outward from (nPosX,nPosZ) in eDir, one cell per pass. After each cell allowed by
        // both IsBossMoveHere and IsMoveType, it writes that cell into nValueX/nValueZ, so the
        // outputs end on the farthest passable cell before the first blocker. Example: from (2,3)
        // toward eTOP, with (2,4) and (2,5) passable and (2,6) blocked, the outputs end at (2,5).
        // The loop has no step limit and ends only when a refused cell is met.
        int nDirX = 0;
        int nDirZ = 0;
        Astar.ESAERCH_OBJECT eType = Astar.ESAERCH_OBJECT.eNONE;
        while( true )
        {
            switch( eDir )
            {
                case EMOVE_DIRECTION.eMIN:
                    nDirX += 1;
                    break;

                case EMOVE_DIRECTION.eLEFT:
                    nDirX -= 1;
                    break;

                case EMOVE_DIRECTION.eTOP:
                    nDirZ += 1;
                    break;

                case EMOVE_DIRECTION.eBOTTOM:
                    nDirZ -= 1;
                    break;

                default:
                    break;
            }

            // Classification here uses the caller's eState, unlike the IsLine scans, which always
            // classify with eNORMAL.
            SetSearchType( ref eType , nPosX + nDirX , nPosZ + nDirZ , eState );
            // During a boss battle, a cell with Z above 5 ends the walk even when the tile itself
            // is passable.
            if( IsBossMoveHere( nPosX + nDirX , nPosZ + nDirZ ) )
            {
                if( !IsMoveType( ref eType , eState ) )
                {
                    // A distance of 1 means no cell has been accepted yet, so the start position
                    // is reported. For longer walks the outputs already hold the last accepted
                    // cell and are left alone.
                    if( Mathf.Abs( nDirX ) + Mathf.Abs( nDirZ ) == 1 )
                    {
                        nValueX = nPosX;
                        nValueZ = nPosZ;
                    }
                    break;
                }
            }
            else
            {
                // Same rule when the boss-area check refuses the cell: a refusal on the first step
                // reports the start cell.
                if( Mathf.Abs( nDirX ) + Mathf.Abs( nDirZ ) == 1 )
                {
                    nValueX = nPosX;
                    nValueZ = nPosZ;
                }
                break;
            }

            // Reached only for accepted cells; overwriting the outputs on each pass is what makes
            // them track the farthest reachable cell.
            nValueX = nPosX + nDirX;
            nValueZ = nPosZ + nDirZ;
        }
    }

    //引数の方向に引数の数分打てるなら、打てるプレイヤーがいるかどうか
    public static bool IsLinePlayer( EMOVE_DIRECTION eDir , int nX , int nZ , int nPower , ref Character cTargetChara , AstarManager.ESTATE eState = AstarManager.ESTATE.eNORMAL )
    {
        // Looks up to nPower cells away in eDir for a character that is alive and not invincible,
        // and returns it through cTargetChara. Cells are always classified with eNORMAL, but
        // whether to keep scanning past a cell is decided by IsMoveType under eState. cTargetChara
        // is assigned only when true is returned. Example: nPower 3 checks distances 1, 2 and 3,
        // but a metal cube at distance 2 ends the scan before distance 3.
        int nDirX = 0;
        int nDirZ = 0;
        Astar.ESAERCH_OBJECT eType = Astar.ESAERCH_OBJECT.eNONE;

        // The offset grows by one cell per pass, so pass k examines the cell k away; the start
        // cell itself is never examined.
        for( int nCnt = 0 ; nCnt < nPower ; nCnt++ )
        {
            switch( eDir )
            {
                case EMOVE_DIRECTION.eMIN:
                    nDirX += 1;
                    break;

                case EMOVE_DIRECTION.eLEFT:
                    nDirX -= 1;
                    break;

                case EMOVE_DIRECTION.eTOP:
                    nDirZ += 1;
                    break;

                case EMOVE_DIRECTION.eBOTTOM:
                    nDirZ -= 1;
                    break;

                default:
                    break;
            }

            //maptile取得
            SetSearchType( ref eType , nX + nDirX , nZ + nDirZ , AstarManager.ESTATE.eNORMAL );

            //攻撃相手判定
            if( eType == Astar.ESAERCH_OBJECT.eOTHER_PLAYER )
            {
                // Only one axis changes per step, so for the four directions this is true only on
                // the first step. A character in the adjacent cell therefore makes the whole call
                // return false rather than being targeted, and farther cells are not examined.
                if( nDirX == 1 || nDirZ == 1 || nDirX == -1 || nDirZ == -1 )
                {
                    return false;
                }
                // Several characters can share a cell; the first in list order that is alive and
                // not invincible is chosen. If none qualifies, control falls to the passability
                // check, where eOTHER_PLAYER lets the scan continue only under
                // eIGNORE_GIMMICK_PANEL or eIGNORE_CHARACTER_CUBE.
                List<Character> lstChara = PlayerManager.GetCharacter( nX + nDirX , nZ + nDirZ );
                for( int nCnt2 = 0 ; nCnt2 < lstChara.Count ; nCnt2++ )
                {
                    if( !lstChara[ nCnt2 ].m_bInvincibleFlag && lstChara[ nCnt2 ].m_bIsAliveFlag )
                    {
                        cTargetChara = lstChara[ nCnt2 ];
                        return true;
                    }
                }
            }
            //その場所に行けるかどうか
            if( !IsMoveType( ref eType , eState ) )
            {
                break;
            }
        }
        // Reached when nPower cells were scanned without a target, when a blocking cell ended the
        // scan, or at once when nPower is 0 or negative.
        return false;
    }

    //引数の方向に引数の数分打てるなら、打てるキューブがあるかどうか
    public static bool IsLineCube( EMOVE_DIRECTION eDir , int nX , int nZ , int nPower , ref NormalCube cTargetCube , AstarManager.ESTATE eState = AstarManager.ESTATE.eNORMAL )
    {
        // Same scan as IsLinePlayer, but it looks for a normal cube whose GetState() is eDEFAULT.
        // With no first-step exclusion, an adjacent cube can be chosen. A cube in any other state
        // is not a target, and unless eState is eINVINCIBLE, eIGNORE_CHARACTER_CUBE or
        // eIGNORE_ENEMY_PLAYER_CUBE, it also ends the scan, since IsMoveType rejects eNORMALCUBE.
        int nDirX = 0;
        int nDirZ = 0;
        Astar.ESAERCH_OBJECT eType = Astar.ESAERCH_OBJECT.eNONE;

        for( int nCnt = 0 ; nCnt < nPower ; nCnt++ )
        {
            switch( eDir )
            {
                case EMOVE_DIRECTION.eMIN:
                    nDirX += 1;
                    break;

                case EMOVE_DIRECTION.eLEFT:
                    nDirX -= 1;
                    break;

                case EMOVE_DIRECTION.eTOP:
                    nDirZ += 1;
                    break;

                case EMOVE_DIRECTION.eBOTTOM:
                    nDirZ -= 1;
                    break;

                default:
                    break;
            }

            // Classifying with eNORMAL keeps cubes as eNORMALCUBE even when eState, such as
            // eIGNORE_NORMAL_TILE, would have remapped them to eTILE. Only the continue-or-stop
            // decision uses eState.
            SetSearchType( ref eType , nX + nDirX , nZ + nDirZ , AstarManager.ESTATE.eNORMAL );

            //攻撃相手判定
            if( eType == Astar.ESAERCH_OBJECT.eNORMALCUBE )
            {
                NormalCube cTempCube = TileManager.GetNormalCube( nX + nDirX , nZ + nDirZ );
                if( cTempCube.GetState() == NormalCube.ESTATE.eDEFAULT )
                {
                    cTargetCube = cTempCube;
                    return true;
                }
            }
            //その場所に行けるかどうか
            if( !IsMoveType( ref eType , eState ) )
            {
                break;
            }
        }
        return false;
    }

    //引数の方向に引数の数分打てるなら、矢印があるかどうか
    public static bool IsLineArrow( EMOVE_DIRECTION eDir , int nX , int nZ , int nPower , ref Item_Arrow cTargetArrow , AstarManager.ESTATE eState = AstarManager.ESTATE.eNORMAL )
    {
        // Returns the first arrow panel within nPower cells, as the object TileManager holds at
        // that cell, without checking its state. Because an eARROW_PANEL cell returns at once, how
        // eState treats arrow panels never matters for this scan; only the cells before it must be
        // passable.
        int nDirX = 0;
        int nDirZ = 0;
        Astar.ESAERCH_OBJECT eType = Astar.ESAERCH_OBJECT.eNONE;

        for( int nCnt = 0 ; nCnt < nPower ; nCnt++ )
        {
            switch( eDir )
            {
                case EMOVE_DIRECTION.eMIN:
                    nDirX += 1;
                    break;

                case EMOVE_DIRECTION.eLEFT:
                    nDirX -= 1;
                    break;

                case EMOVE_DIRECTION.eTOP:
                    nDirZ += 1;
                    break;

                case EMOVE_DIRECTION.eBOTTOM:
                    nDirZ -= 1;
                    break;

                default:
                    break;
            }

            SetSearchType( ref eType , nX + nDirX , nZ + nDirZ , AstarManager.ESTATE.eNORMAL );

            //攻撃相手判定
            if( eType == Astar.ESAERCH_OBJECT.eARROW_PANEL )
            {
                Item_Arrow cTempArrow = TileManager.GetArrowPanelObject( nX + nDirX , nZ + nDirZ );
                cTargetArrow = cTempArrow;
                return true;
            }
            //その場所に行けるかどうか
            if( !IsMoveType( ref eType , eState ) )
            {
                break;
            }
        }
        return false;
    }

    //移動可能なステージかどうか
    public static bool IsMoveType( ref Astar.ESAERCH_OBJECT eType , AstarManager.ESTATE eSearchType = AstarManager.ESTATE.eNORMAL )
    {
        // Decides whether a cell category can be walked or shot through under the search state.
        // Every state accepts eTILE, eSHOP and eITEM, and the states differ only in what they add
        // to that base set. eType is passed by ref but never written. eIGNORE_NORMAL_TILE and
        // eMETEOR_CUBE_IGNORE_TILE accept the same set as eNORMAL, so their different behaviour
        // comes entirely from the remapping in SetSearchType.
        switch( eSearchType )
        {
            case AstarManager.ESTATE.eNORMAL:
                if( eType == Astar.ESAERCH_OBJECT.eTILE || eType == Astar.ESAERCH_OBJECT.eSHOP || eType == Astar.ESAERCH_OBJECT.eITEM )
                {
                    return true;
                }
                break;

            case AstarManager.ESTATE.eINVINCIBLE:
                // Invincible searches may also pass through normal cubes.
                if( eType == Astar.ESAERCH_OBJECT.eTILE || eType == Astar.ESAERCH_OBJECT.eSHOP || eType == Astar.ESAERCH_OBJECT.eITEM || eType == Astar.ESAERCH_OBJECT.eNORMALCUBE )
                {
                    return true;
                }
                break;

            case AstarManager.ESTATE.eIGNORE_NORMAL_TILE:
                if( eType == Astar.ESAERCH_OBJECT.eTILE || eType == Astar.ESAERCH_OBJECT.eSHOP || eType == Astar.ESAERCH_OBJECT.eITEM )
                {
                    return true;
                }
                break;

            case AstarManager.ESTATE.eMETEOR_CUBE_IGNORE_TILE:
                if( eType == Astar.ESAERCH_OBJECT.eTILE || eType == Astar.ESAERCH_OBJECT.eSHOP || eType == Astar.ESAERCH_OBJECT.eITEM )
                {
                    return true;
                }
                break;

            case AstarManager.ESTATE.eIGNORE_GIMMICK_PANEL:
                // Broadest set: gimmick, arrow and teleport panels and other characters are all
                // passable here.
                if( eType == Astar.ESAERCH_OBJECT.eTILE || eType == Astar.ESAERCH_OBJECT.eSHOP || eType == Astar.ESAERCH_OBJECT.eITEM || eType == Astar.ESAERCH_OBJECT.eGIMMICK_PANEL || eType == Astar.ESAERCH_OBJECT.eARROW_PANEL || eType == Astar.ESAERCH_OBJECT.eTELEPORT_PANEL || eType == Astar.ESAERCH_OBJECT.eOTHER_PLAYER )
                {
                    return true;
                }
                break;

            case AstarManager.ESTATE.eIGNORE_CHARACTER_CUBE:
                // Accepts other characters and normal cubes. SetSearchType already turns
                // characters into eTILE for this state, so accepting eOTHER_PLAYER matters when
                // the category came from another state's mapping, as in the IsLine scans that
                // classify with eNORMAL.
                if( eType == Astar.ESAERCH_OBJECT.eTILE || eType == Astar.ESAERCH_OBJECT.eSHOP || eType == Astar.ESAERCH_OBJECT.eITEM || eType == Astar.ESAERCH_OBJECT.eOTHER_PLAYER || eType == Astar.ESAERCH_OBJECT.eNORMALCUBE )
                {
                    return true;
                }
                break;

            case AstarManager.ESTATE.eIGNORE_ENEMY_PLAYER_CUBE:
                // Accepts normal cubes but not eOTHER_PLAYER, so ePLAYER cells, which
                // SetSearchType keeps as eOTHER_PLAYER under this state, still block.
                if( eType == Astar.ESAERCH_OBJECT.eTILE || eType == Astar.ESAERCH_OBJECT.eSHOP || eType == Astar.ESAERCH_OBJECT.eITEM || eType == Astar.ESAERCH_OBJECT.eNORMALCUBE )
                {
                    return true;
                }
                break;

            default:
                // States without their own case fall back to the base set.
                if( eType == Astar.ESAERCH_OBJECT.eTILE || eType == Astar.ESAERCH_OBJECT.eSHOP || eType == Astar.ESAERCH_OBJECT.eITEM )
                {
                    return true;
                }
                break;
        }

        // eMETALCUBE, eNOT_OBJECT and eNONE are rejected by every state.
        return false;
    }

    //座標にたどり着くかどうか
    public static bool SetNextTileNum( EMOVE_DIRECTION eDir , ref int nX , ref int nZ )
    {
        // Moves (nX,nZ) one cell in eDir only when the destination is on the map; otherwise it
        // leaves the coordinates unchanged and returns false. Unlike SetNextTile, it ignores what
        // occupies the cell. For a direction outside the four listed cases the offset is zero, so
        // the result only says whether the current cell is on the map.
        int nDirX = 0;
        int nDirZ = 0;
        switch( eDir )
        {
            case EMOVE_DIRECTION.eMIN:
                nDirX += 1;
                break;

            case EMOVE_DIRECTION.eLEFT:
                nDirX -= 1;
                break;

            case EMOVE_DIRECTION.eTOP:
                nDirZ += 1;
                break;

            case EMOVE_DIRECTION.eBOTTOM:
                nDirZ -= 1;
                break;

            default:
                break;
        }
        //盤面の外に出るかどうか
        if( IsOutOfScreen( nX + nDirX , nZ + nDirZ ) )
        {
            return false;
        }
        nX = nX + nDirX;
        nZ = nZ + nDirZ;
        return true;
    }

    /// <summary>
    /// Steps vPos one unit along eDir and reports whether the new cell is on the map and free of a
    /// metal cube. vPos is changed before the checks, so on a false return it already holds the
    /// rejected position; a caller that needs the old position must keep a copy. The int casts
    /// truncate toward zero, so an x of 2.9 is tested as column 2.
    /// </summary>
    public static bool SetNextTile( EMOVE_DIRECTION eDir , ref Vector3 vPos )
    {
        switch( eDir )
        {
            case EMOVE_DIRECTION.eMIN:
                vPos.x += 1;
                break;

            case EMOVE_DIRECTION.eLEFT:
                vPos.x -= 1;
                break;

            case EMOVE_DIRECTION.eTOP:
                vPos.z += 1;
                break;

            case EMOVE_DIRECTION.eBOTTOM:
                vPos.z -= 1;
                break;

            default:
                break;
        }
        //盤面の外に出るかどうか
        if( IsOutOfScreen( (int)vPos.x , (int)vPos.z ) )
        {
            return false;
        }
        //メタルブロックがあるかどうか
        if( TileManager.ExistMetalCubeObject( (int)vPos.x , (int)vPos.z ) )
        {
            return false;
        }

        return true;
    }

    //指定方向に相手がいるかどうか
    public static bool Check_AttackDirection( EMOVE_DIRECTION eDir , int nSelfX , int nSelfZ , int nTargetX , int nTargetZ )
    {
        // Only the axis of eDir is compared; the other axis is ignored. eMIN and eTOP return true
        // when the target lies at a smaller coordinate than self, and eLEFT and eBOTTOM when it
        // lies at a larger one. Equal coordinates give false. Example: eMIN with self X 5 and
        // target X 3 returns true; with target X 7 it returns false.
        switch( eDir )
        {
            case EMOVE_DIRECTION.eMIN:
                if( nSelfX > nTargetX )
                {
                    return true;
                }
                break;

            case EMOVE_DIRECTION.eLEFT:
                if( nSelfX < nTargetX )
                {
                    return true;
                }
                break;

            case EMOVE_DIRECTION.eTOP:
                if( nSelfZ > nTargetZ )
                {
                    return true;
                }
                break;

            case EMOVE_DIRECTION.eBOTTOM:
                if( nSelfZ < nTargetZ )
                {
                    return true;
                }
                break;

            default:
                break;
        }
        return false;
    }

    //引数の確立になるかどうか 実質的には当たるかどうかの確率
    public static bool Probability_Calc( int nSuccsessRate )
    {
        // Random.Range with int bounds excludes the upper bound, so nRand is 0..99 and the chance
        // of true is nSuccsessRate percent. For example, 30 succeeds on 0..29, which is 30 of 100
        // outcomes. A rate of 0 or less never succeeds, and 100 or more always does.
        int nRand = Random.Range( 0 , 100 );
        if( nRand < nSuccsessRate )
        {
            return true;
        }

        return false;
    }

    //引数の位置へのパスを作成
    public static bool GetlistGoalPos( ref List<Vector2> lstGoalPos , ref Vector3 vTargetPos , AstarManager.ESTATE eState , ref FieldAddress cSelfAddress )
    {
        // Bounded A* search from cSelfAddress to the cell under vTargetPos, with cSelfAddress.y
        // used as the Z coordinate. SetParam hands the goal and search state to the shared manager
        // before the start node is opened. Each pass removes the current node from the open list,
        // opens its neighbours, and takes the lowest-scoring open node as the next current one. At
        // most 100 passes run; if the goal is not picked within them, the buffer stays empty and
        // false is returned.
        m_cAstarManager.SetParam( (int)vTargetPos.x , (int)vTargetPos.z , eState );
        //距離を計算
        int nStartX = cSelfAddress.x;
        int nStartZ = cSelfAddress.y;
        //ゴール
        int nGoalX = (int)vTargetPos.x;
        int nGoalZ = (int)vTargetPos.z;
        //リストに現場所を追加
        Astar cAstar = m_cAstarManager.Open( nStartX , nStartZ , 0 , null , true );
        m_cAstarManager.AddOpenList( cAstar );
        // Clearing the shared buffer matters because the count check after the loop reads it to
        // decide success; leftover entries from an earlier search would otherwise count as a found
        // path.
        m_lstTempGoalPos.Clear();
        //パス検索処理
        for( int i = 0 ; i < 100 ; i++ )
        {
            //nullだったら探索終了
            if( cAstar == null )
            {
                // Only the first pass can get here, when Open gave null; on later passes the null
                // check below returns first.
                m_cAstarManager.Reset();
                return false;
            }
            //最小スコア取得してリストから削除
            m_cAstarManager.RemoveOpenList( cAstar );
            //周りを開く
            m_cAstarManager.OpenAround( cAstar );
            //最小スコア取得
            cAstar = m_cAstarManager.SeachMinScoreFromOpenList();
            //ゴールだったら検索終了
            if( cAstar == null )
            {
                // When no next node is returned the search gives up, and Reset clears the manager
                // for the next caller.
                m_cAstarManager.Reset();
                return false;
            }
            // The goal test is made on the node just picked, never on the start node, so finding
            // the goal takes at least one pass.
            if( cAstar.GetX() == nGoalX && cAstar.GetZ() == nGoalZ )
            {
                m_cAstarManager.RemoveOpenList( cAstar );
                // GetPath writes into the shared buffer, and ReverseList flips that order in
                // place.
                cAstar.GetPath( ref m_lstTempGoalPos );
                ReverseList<Vector2>( ref m_lstTempGoalPos ); //リスト反転
                //パス情報更新
                break;
            }
        }
        // A count of 0 covers all 100 passes running without picking the goal, and also GetPath
        // adding nothing.
        if( m_lstTempGoalPos.Count == 0 )
        {
            lstGoalPos = new List<Vector2>();
            m_cAstarManager.Reset();
            return false;
        }
        // The caller gets a fresh copy, so its list is unaffected when the next search clears the
        // shared buffer. Reset runs on every exit path, so the manager starts clean each time.
        lstGoalPos = new List<Vector2>( m_lstTempGoalPos );
        m_cAstarManager.Reset();
        return true;
    }

    //引数の位置へのパスを作成
    public static bool GetlistGoalPos( ref List<Vector2> lstGoalPos , int nX , int nZ , AstarManager.ESTATE eState , ref FieldAddress cSelfAddress )
    {
        // Same bounded search as the Vector3 overload, with the goal given as grid coordinates.
        // Here the buffer is cleared before the start node is added, the reverse of the other
        // overload. The buffer is private to this class, so AddOpenList cannot depend on it and
        // the order has no effect.
        m_cAstarManager.SetParam( nX , nZ , eState );
        //距離を計算
        int nStartX = cSelfAddress.x;
        int nStartZ = cSelfAddress.y;
        //ゴール
        int nGoalX = nX;
        int nGoalZ = nZ;
        //リストに現場所を追加
        Astar cAstar = m_cAstarManager.Open( nStartX , nStartZ , 0 , null , true );
        m_lstTempGoalPos.Clear();
        m_cAstarManager.AddOpenList( cAstar );
        //パス検索処理
        for( int i = 0 ; i < 100 ; i++ )
        {
            //nullだったら探索終了
            if( cAstar == null )
            {
                m_cAstarManager.Reset();
                return false;
            }
            //最小スコア取得してリストから削除
            m_cAstarManager.RemoveOpenList( cAstar );
            //周りを開く
            m_cAstarManager.OpenAround( cAstar );
            //最小スコア取得
            cAstar = m_cAstarManager.SeachMinScoreFromOpenList();
            //ゴールだったら検索終了
            if( cAstar == null )
            {
                m_cAstarManager.Reset();
                return false;
            }
            // Success handling, the 100-pass limit and the failure paths match the Vector3
            // overload.
            if( cAstar.GetX() == nGoalX && cAstar.GetZ() == nGoalZ )
            {
                m_cAstarManager.RemoveOpenList( cAstar );
                cAstar.GetPath( ref m_lstTempGoalPos );
                ReverseList( ref m_lstTempGoalPos ); //リスト反転
                //パス情報更新
                break;
            }
        }
        if( m_lstTempGoalPos.Count == 0 )
        {
            lstGoalPos = new List<Vector2>();
            m_cAstarManager.Reset();
            return false;
        }
        lstGoalPos = new List<Vector2>( m_lstTempGoalPos );
        m_cAstarManager.Reset();
        return true;
    }

    /// <summary>
    /// Runs the same bounded search, reporting success through bIsSuccess and returning the path,
    /// or null on failure. The returned list is the shared static buffer itself, not a copy. The
    /// next call to GetlistGoalPos or IsSuccessGoal clears and refills it, so a caller that keeps
    /// the path must copy it first. Reset is called before the count check, so the manager is clean
    /// on both outcomes.
    /// </summary>
    public static List<Vector2> IsSuccessGoal( ref bool bIsSuccess , int nX , int nZ , AstarManager.ESTATE eState , ref FieldAddress cSelfAddress )
    {
        m_cAstarManager.SetParam( nX , nZ , eState );
        //距離を計算
        int nStartX = cSelfAddress.x;
        int nStartZ = cSelfAddress.y;
        //ゴール
        int nGoalX = nX;
        int nGoalZ = nZ;
        //リストに現場所を追加
        Astar cAstar = m_cAstarManager.Open( nStartX , nStartZ , 0 , null , true );
        m_lstTempGoalPos.Clear();
        m_cAstarManager.AddOpenList( cAstar );
        //パス検索処理
        for( int i = 0 ; i < 100 ; i++ )
        {
            //nullだったら探索終了
            if( cAstar == null )
            {
                m_cAstarManager.Reset();
                bIsSuccess = false;
                return null;
            }
            //最小スコア取得してリストから削除
            m_cAstarManager.RemoveOpenList( cAstar );
            //周りを開く
            m_cAstarManager.OpenAround( cAstar );
            //最小スコア取得
            cAstar = m_cAstarManager.SeachMinScoreFromOpenList();
            //ゴールだったら検索終了
            if( cAstar == null )
            {
                m_cAstarManager.Reset();
                bIsSuccess = false;
                return null;
            }
            if( cAstar.GetX() == nGoalX && cAstar.GetZ() == nGoalZ )
            {
                m_cAstarManager.RemoveOpenList( cAstar );
                cAstar.GetPath( ref m_lstTempGoalPos );
                ReverseList( ref m_lstTempGoalPos ); //リスト反転
                //パス情報更新
                break;
            }
        }
        m_cAstarManager.Reset();
        if( m_lstTempGoalPos.Count == 0 )
        {
            bIsSuccess = false;
            return null;
        }
        bIsSuccess = true;
        return m_lstTempGoalPos;
    }

    /// <summary>
    /// Manhattan distance between two addresses, using x and y as the two grid axes; for example,
    /// (1,2) and (4,0) give 3 + 2 = 5. A diagonal offset costs the sum of both axes.
    /// </summary>
    public static int CalcCost( ref FieldAddress cAddress , ref FieldAddress cAddress1 )
    {
        int nCostX = Mathf.Abs( cAddress.x - cAddress1.x );
        int nCostZ = Mathf.Abs( cAddress.y - cAddress1.y );
        return nCostX + nCostZ;
    }

    /// <summary>
    /// Outside a boss battle every cell is allowed. In a boss battle only rows with Z of 5 or less
    /// are allowed, so Z 5 gives true and Z 6 gives false. The result depends only on Z.
    /// </summary>
    public static bool IsBossMoveHere( int nX , int nZ )
    {
        //ミッション内か、ボスがすでに死亡しているか
        if( !MissionManager.IsBossBattle() )
        {
            return true;
        }
        //Z座標が5以下でなければボスモードでは移動できないように
        if( nZ <= 5 )
        {
            return true;
        }

        return false;
    }

    //周りにいるキャラクターを取得する
    public static List<RushCharacter> GetAroundCharacter( ref FieldAddress cAddress , EnemyManager.EEMENY_TYPE eType )
    {
        // Collects rush characters on the cell at cAddress and its four orthogonal neighbours, in
        // the order centre, +X, −X, +Z, −Z. The type filter applies only to the centre cell, so
        // neighbours of the same eType are included. Coordinates are not range-checked here, so at
        // a map edge EnemyManager.GetRushCharacter receives values such as −1.
        List<RushCharacter> lstRushChara = new List<RushCharacter>();
        List<RushCharacter> lstTempRushChara = new List<RushCharacter>();
        lstTempRushChara = EnemyManager.GetRushCharacter( cAddress.x , cAddress.y );
        for( int i = 0 ; i < lstTempRushChara.Count ; ++i )
        {
            //同じ種類のキャラクターの場合は、跳ね返らせる必要はない
            if( lstTempRushChara[ i ].m_eType != eType )
            {
                // Only centre-cell characters whose m_eType differs from eType are kept.
                lstRushChara.Add( lstTempRushChara[ i ] );
            }
        }
        lstTempRushChara = EnemyManager.GetRushCharacter( cAddress.x + 1 , cAddress.y );
        for( int i = 0 ; i < lstTempRushChara.Count ; ++i )
        {
            lstRushChara.Add( lstTempRushChara[ i ] );
        }
        lstTempRushChara = EnemyManager.GetRushCharacter( cAddress.x - 1 , cAddress.y );
        for( int i = 0 ; i < lstTempRushChara.Count ; ++i )
        {
            lstRushChara.Add( lstTempRushChara[ i ] );
        }
        lstTempRushChara = EnemyManager.GetRushCharacter( cAddress.x , cAddress.y + 1 );
        for( int i = 0 ; i < lstTempRushChara.Count ; ++i )
        {
            lstRushChara.Add( lstTempRushChara[ i ] );
        }
        lstTempRushChara = EnemyManager.GetRushCharacter( cAddress.x , cAddress.y - 1 );
        for( int i = 0 ; i < lstTempRushChara.Count ; ++i )
        {
            lstRushChara.Add( lstTempRushChara[ i ] );
        }

        return lstRushChara;
    }

    //周りにいるキャラクターを取得する(一つ先にいるキャラクター)
    public static List<RushCharacter> GetAroundCharacter_OneAhead( ref FieldAddress cAddress , EnemyManager.EEMENY_TYPE eType )
    {
        // Same collection for the cells exactly two away along each axis, in the order +X, −X, +Z,
        // −Z. The centre and the in-between cells are not included, no type filter is applied, and
        // the coordinates are passed without range checks.
        List<RushCharacter> lstRushChara = new List<RushCharacter>();
        List<RushCharacter> lstTempRushChara = new List<RushCharacter>();
        lstTempRushChara = EnemyManager.GetRushCharacter( cAddress.x + 2 , cAddress.y );
        for( int i = 0 ; i < lstTempRushChara.Count ; ++i )
        {
            lstRushChara.Add( lstTempRushChara[ i ] );
        }
        lstTempRushChara = EnemyManager.GetRushCharacter( cAddress.x - 2 , cAddress.y );
        for( int i = 0 ; i < lstTempRushChara.Count ; ++i )
        {
            lstRushChara.Add( lstTempRushChara[ i ] );
        }
        lstTempRushChara = EnemyManager.GetRushCharacter( cAddress.x , cAddress.y + 2 );
        for( int i = 0 ; i < lstTempRushChara.Count ; ++i )
        {
            lstRushChara.Add( lstTempRushChara[ i ] );
        }
        lstTempRushChara = EnemyManager.GetRushCharacter( cAddress.x , cAddress.y - 2 );
        for( int i = 0 ; i < lstTempRushChara.Count ; ++i )
        {
            lstRushChara.Add( lstTempRushChara[ i ] );
        }

        return lstRushChara;
    }

    //リストを反転させる
    public static void ReverseList<T>( ref List<T> lstValue )
    {
        // Reverses the list in place, swapping elements from both ends toward the middle with
        // RemoveAt/Insert pairs. Trace for [A,B,C,D]: the first pass gives [D,B,C,A], and the
        // second swaps B and C, giving [D,C,B,A]. With an odd count the middle element stays put.
        // An empty or one-element list is unchanged because nHalf is 0. Each RemoveAt/Insert
        // shifts later elements, so the cost grows with the square of the length.
        int nHalf = (int)( lstValue.Count / 2 );
        int nS = 0;
        int nE = lstValue.Count - 1;
        for( int i = 0 ; i < nHalf ; ++i )
        {
            T nNumS = lstValue[ nS ];
            T nNumE = lstValue[ nE ];

            // Removing at nS shifts later elements left by one, so inserting at nE puts the old
            // front element just after the end element, which now sits at nE−1.
            lstValue.RemoveAt( nS );
            lstValue.Insert( nE , nNumS );

            // That is why the end element is removed from nE−1 rather than nE. Inserting it at nS
            // then restores every other element to its original index.
            lstValue.RemoveAt( nE - 1 );
            lstValue.Insert( nS , nNumE );

            nS++;
            nE--;
        }
    }

    //Astarマネージャー
    private static AstarManager m_cAstarManager = new AstarManager(); //パス検索
    /// <summary>
    /// Both static fields are shared by all three path searches: the manager is configured by
    /// SetParam and cleared by Reset on every exit, and this buffer receives GetPath output. The
    /// buffer starts with CAPASITY_SIZE (256) slots and grows for longer paths. Because both are
    /// reused, searches must not run concurrently or nest, and a list returned by IsSuccessGoal is
    /// overwritten by the next search.
    /// </summary>
    private static List<Vector2> m_lstTempGoalPos = new List<Vector2>( CAPASITY_SIZE ); //パス一時保管
}
