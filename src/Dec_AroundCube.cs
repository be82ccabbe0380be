/*
 * Neighbour check for Decorator_Base. It looks at the four tiles next to the character in the
 * order +Z, +X, -Z, -X. For the first tile holding a NormalCube, it stores that cube's field
 * address as a position in m_cParam.m_vCubePosition and succeeds. With no cube on any of the four
 * tiles it fails and leaves the stored position unchanged.
 */
using UnityEngine;


/// <summary>
/// 通常の動きをするための決定のひとつ
/// 周囲のタイルにブロック判定があるかの可否を記録
/// </summary>
public class Dec_AroundCube : Decorator_Base
{
    //タイルの検索数
    private int      m_nLookTileNum  = 4;
    
    //XZ軸の単位ベクトル
    private int[]    m_aTileX        = new int[4];
    private int[]    m_aTileZ        = new int[4];

    public Dec_AroundCube(ref NPC_Character cChara, ref NPC_Param cParam, ref SelroZa.BehaviorAIInfoMstd cInfo)
            : base(ref cChara, ref cParam, ref cInfo)
    {
        m_aTileX[0] = 0;
        m_aTileX[1] = 1;
        m_aTileX[2] = 0;
        m_aTileX[3] = -1;

        m_aTileZ[0] = 1;
        m_aTileZ[1] = 0;
        m_aTileZ[2] = -1;
        m_aTileZ[3] = 0;

    }

    public override ETYPE GetDecoratorType()
    {
        return ETYPE.eAROUND_CUBE;
    }

    /// <summary>
    /// 周囲にブロックがあるかどうか
    /// </summary>
    /// <returns></returns>
    public override bool CheckIsSuccess()
    {
        int x = m_cSelf.m_cAddress.x;
        // The address's y component is the Z tile coordinate.
        int z = m_cSelf.m_cAddress.y;

        int aroundX = 0;
        int aroundZ = 0;


        for(int loop = 0 ; loop < m_nLookTileNum ; loop++)
        {
            aroundX = m_aTileX[loop];
            aroundZ = m_aTileZ[loop];
            
            // At (3,5) the tiles tried are (3,6), (4,5), (3,4) and (2,5); the first cube found
            // wins.
            NormalCube cCheckCube = TileManager.GetNormalCube(x + aroundX, z + aroundZ);

            if(cCheckCube != null)
            {
                //アドレスを生成
                FieldAddress cAddress;
                cAddress = new FieldAddress();
                cCheckCube.GetFieldAddress(ref cAddress);

                Vector3 vAddress        = GlobalParam.vZero;
                vAddress.x              = cAddress.x;
                // The address maps to x and z; y keeps the value from GlobalParam.vZero.
                vAddress.z              = cAddress.y;

                //目的地を記録
                m_cParam.m_vCubePosition = vAddress;

                return true;
            }
        }

        return false;
    }

    private void OnSuccess()
    {

    }

}//public class Dec_AroundCube
