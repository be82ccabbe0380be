/*
 * Stages the result characters for the victory display and plays its entrance animation. Each
 * winner goes under its own anchor. Losers share one parent, at offsets chosen by the number of
 * winners or by mission mode. Open and Close show the part and move it on or off screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBattleResultPointVictory : UIPartsBase
{
    [SerializeField] private Transform[] m_aCharaTransList;
    [SerializeField] private Transform m_cLoserTrans;


    void Start()
    {
        RegisterUI( UI.EUI_PARTS_ID.eBATTLE_RESULT_POINT_VICTORY, true );
        
        SetActive( false );
    }

    /// <summary>
    /// Rows are indexed by winner count (mission mode always uses row 0) and columns by loser
    /// order. With 1 winner and 3 losers, row 1 gives x = -1.5, 0 and 1.5; with 2 winners and 2
    /// losers, row 2 gives -1 and 1.
    /// </summary>
    public void SetVictoryCount( ref List< BattleResultCharacter > lstVictory, ref List< BattleResultCharacter > lstLoser )
    {
        // 敗者の各プレイヤーの配置ごと座標指定表
        Vector3[,] vLoserPos = new Vector3[ 4, 4 ]
        {
            {
                new Vector3( -1.5f, 0.0f, 0.0f ),
                new Vector3( -0.5f, 0.0f, 0.0f ),
                new Vector3( 0.5f, 0.0f, 0.0f ),
                new Vector3( 1.5f, 0.0f, 0.0f ),
            },
            {
                new Vector3( -1.5f, 0.0f, 0.0f ),
                new Vector3( 0.0f, 0.0f, 0.0f ),
                new Vector3( 1.5f, 0.0f, 0.0f ),
                new Vector3( 0, 0.0f, 0.0f ),
            },
            {
                new Vector3( -1.0f, 0.0f, 0.0f ),
                new Vector3( 1.0f, 0.0f, 0.0f ),
                new Vector3( 0, 0.0f, 0.0f ),
                new Vector3( 0, 0.0f, 0.0f ),
            },
            {
                new Vector3( 0, 0.0f, 0.0f ),
                new Vector3( 0.0f, 0.0f, 0.0f ),
                new Vector3( 0, 0.0f, 0.0f ),
                new Vector3( 0, 0.0f, 0.0f ),
            },
        };


        for ( int i = 0; i < lstVictory.Count; i++ )
        {
            // Winner i goes under anchor i and is reset to the local origin at unit scale, turned
            // 180 degrees about Y.
            lstVictory[ i ].transform.SetParent( m_aCharaTransList[ i ] );
            lstVictory[ i ].transform.localPosition = GlobalParam.vZero;
            lstVictory[ i ].transform.localScale = GlobalParam.vOne;
            lstVictory[ i ].transform.localEulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );
        }


        int nLoser = 0;
        int nHitCount = lstVictory.Count;
        for ( int i = 0; i < lstLoser.Count; i++ )
        {
            lstLoser[ i ].transform.SetParent( m_cLoserTrans );
            lstLoser[ i ].transform.localScale = GlobalParam.vOne;
            lstLoser[ i ].transform.localEulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );

            // Mission mode always uses the four-wide spread of row 0, whatever the number of
            // winners.
            if ( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION )
            {	
                Vector3     vLoser      = vLoserPos[ 0, nLoser ];
		        lstLoser[ i ].transform.localPosition = vLoser;
            }
            else
            {
                Vector3     vLoser      = vLoserPos[ nHitCount, nLoser ];
		        lstLoser[ i ].transform.localPosition = vLoser;
            }

            nLoser++;
        }

        int nWinner = lstVictory.Count;
        // The animation suffix follows the winner count: 1 plays _01 and 4 plays _04. Zero winners
        // or more than four play none.
        switch ( nWinner - 1 )
        {
            case 0:
                PlayAnimation("uianim_battle_result_survival_victory_in_01");
                break;
            case 1:
                PlayAnimation("uianim_battle_result_survival_victory_in_02" );
                break;
            case 2:
                PlayAnimation("uianim_battle_result_survival_victory_in_03" );
                break;
            case 3:
                PlayAnimation( "uianim_battle_result_survival_victory_in_04" );
                break;
        }
    }

    protected override void Open()
    {
        SetActive( true );
        // Open centers the part at zero, and Close parks it at the disable position.
        m_cTransform.anchoredPosition = GlobalParam.vZero;
    }

    protected override void Close()
    {
        SetActive( false );
        m_cTransform.anchoredPosition = GlobalParam.s_vDisablePos3;
    }
}
