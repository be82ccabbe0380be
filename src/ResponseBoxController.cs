/*
 * Drives one respawn box through falling, landing and opening. Create parks it at the disabled
 * position with shadow and collider on. StartFall places it 30 units above a field address and
 * flashes that tile. Update accelerates it downward, crushes other characters and a low cube on
 * the tile once it reaches 0.5, and stops it at -0.5 with a landing effect. StartOpen plays the
 * opening animation, during which Update fades the box out and then calls Reset. In rush mode a
 * metal cube on the target tile cancels the box.
 */
using UnityEngine;
using System.Collections.Generic;
using XInputDotNetPure;

public class ResponseBoxController : MonoBehaviour
{
    private enum ESTATE
    {
        eNONE = 0,
        eFALL,          // 落下.
        eOPEN,          // 開く.
    }

    [SerializeField]
    private Renderer m_cShadowObjectRender = null;

    [SerializeField]
    private BoxCollider m_cCollider = null;

    private ESTATE  m_eState = ESTATE.eNONE;
    private bool    m_bCheckHitCollision = false;
    private float   m_fFallVelocityY = 0.0f;
    /// <summary>
    /// False from Create until StartOpen; Reset leaves it as it is.
    /// </summary>
    private bool	m_bOpened = true;

    private Character       m_cChara            = null;
    private Transform       m_cSelfTrans        = null;
    private Animation       m_cAnimation        = null;
    private AnimationState  m_cAnimationState   = null;
    private Material        m_cSharedMaterial   = null;
    private MeshRenderer[]  m_aChildRenderers   = null;
    private Color           m_cDefaultColor     = GlobalParam.cColorBlack;

    /// <summary>
    /// -999 on both axes marks that no tile is targeted; StartOpen and Reset write it back.
    /// </summary>
    FieldAddress m_cFieldAddress = new FieldAddress(-999, -999);

    void Awake()
    {
        m_cSelfTrans         = gameObject.transform;
        m_cAnimation         = GetComponent<Animation>();
        m_aChildRenderers    = m_cSelfTrans.GetChild(0).GetComponentsInChildren<MeshRenderer>();

        Material cMaterial = m_aChildRenderers[0].sharedMaterial;
        // A copy of the first child renderer's material is given to every child renderer, so color
        // and alpha changes affect only this box while its parts still change together. Child 0
        // must hold at least one MeshRenderer.
        m_cSharedMaterial = Instantiate(cMaterial);
        for (int i = 0; i < m_aChildRenderers.Length; i++)
        {
            m_aChildRenderers[i].sharedMaterial= m_cSharedMaterial;
        }

        // Kept so Create and Reset can restore the color after the opening fade.
        m_cDefaultColor = m_cSharedMaterial.color;
    }

    public void Create( Character cChara )
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        m_cSelfTrans.localPosition = GlobalParam.s_vDisablePos3;
        m_bOpened = false;
        m_cChara = cChara;
        m_cAnimation.PlayQueued("m_respawn_box_reset", QueueMode.CompleteOthers);

        m_cSharedMaterial.color = m_cDefaultColor;
        m_cShadowObjectRender.enabled = true;
        m_cCollider.enabled = true;
    }

    public void StartFall( ref FieldAddress cAddress,Character cChara )
    {
        m_cFieldAddress = cAddress;
        m_eState = ESTATE.eFALL;
        m_fFallVelocityY = 0.0f;
        m_bCheckHitCollision = false;

        Color cColor = GlobalParam.cColorYellow;
        TileManager.StartPlayerResponseFlashingTile(ref m_cFieldAddress, m_cSelfTrans,ref cColor);

        m_cSelfTrans.localPosition = new Vector3(cAddress.x, 30.0f, cAddress.y);
    }

    public void StartOpen()
    {
        m_eState = ESTATE.eOPEN;
        m_cAnimationState = m_cAnimation.PlayQueued("m_respawn_box_open", QueueMode.CompleteOthers);

        //開く演出に入ったら登場した箱は開いた物とする
        m_bOpened = true;

        m_cFieldAddress.x = -999;
        m_cFieldAddress.y = -999;

       // 影を非表示にする.
        m_cShadowObjectRender.enabled = false;
       // 当たり判定をオフにする.
        m_cCollider.enabled = false;
    }

    void Update()
    {
		// Outside a tutorial or a running battle the box stays frozen where it is.
		if( !TutorialManager.IsPlaying() && !BattleManager.IsBattleFight() )
		{
			return ;
		}

        if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE && m_eState != ESTATE.eNONE )
        {
            // The box cannot land where a metal cube sits. The box is reset, and the character is
            // moved to the disabled position with an out-of-range address. Its action at index 1
            // is stopped, and the rush manager starts one enemy fall.
            if( TileManager.ExistMetalCubeObject(m_cFieldAddress.x, m_cFieldAddress.y))
            {
                Reset();

                UIUtility.CloseRespawnIcon(m_cChara);

                m_cChara.m_cRigidBody.isKinematic = false;
                m_cChara.GetSelfTrans().localPosition = GlobalParam.s_vDisablePos3;
                m_cChara.m_cAddress = new FieldAddress(99999, 99999);

                m_cChara.m_cActions[1].Stop();

                ScrapRushManager.StartEnemyFall( 1 );

                return;
            }       
        }

        if (m_eState == ESTATE.eFALL)
        {
            Vector3 vPos = m_cSelfTrans.localPosition;
            SelroZa.PlayerCharacterInfo cSelfCharaInfo = PlayerManager.GetPlayerCharacterInfo(m_cChara.m_ePlayerID);

            float fDefaultSpeed = 3.0f;
            float fMaxSpeed = 30.0f;

            // Mathf.Lerp clamps its factor. A fall speed of 0 gives 3, 50 gives 16.5, and anything
            // at or above 100 gives 30 units per second squared.
            float fSpeed = Mathf.Lerp( fDefaultSpeed, fMaxSpeed, cSelfCharaInfo.response_box_fall_speed / 100.0f);

            m_fFallVelocityY += fSpeed * GlobalParam.s_DeltaTime;

            // Below a height of 3 the velocity also grows by a tenth each frame, so the last part
            // of the drop speeds up.
            if (vPos.y < fDefaultSpeed)
            {
                m_fFallVelocityY *= 1.1f;
            }

            Vector3 vMove = ( -GlobalParam.vUp * m_fFallVelocityY * GlobalParam.s_DeltaTime );
            m_cSelfTrans.localPosition += vMove;

            // The flag limits the crush check to one frame per fall; StartFall clears it.
            if (m_bCheckHitCollision == false)
            {
                if (0.5f >= m_cSelfTrans.localPosition.y )
                {
                    m_bCheckHitCollision = true;

                    List<Character> cTileCharaArray = TileManager.GetCharacters( m_cFieldAddress.x, m_cFieldAddress.y );
                    for( int i = 0; i < cTileCharaArray.Count; i++ )
                    {
                        // The box's own character is skipped; every other character on the tile
                        // dies.
                        if( m_cChara.m_nUuID == cTileCharaArray[i].m_nUuID )
                        {
                            continue;
                        }

                        cTileCharaArray[i].DeathFunc();

                        // ＣＰＵではなかったら.
                        if (!PlayerManager.IsCpuMode(cTileCharaArray[i].m_ePlayerNo))
                        {
                            // 箱の落下死のスタッツを選布.
                            GameParamUtil.AddObjectFallDestroyCount(cTileCharaArray[i]);
                        }
                        
                        //サボテンの爆発で敵スクラップ壊した時は数を引く																		   
                        if( cTileCharaArray[i].GetIsEnemy() && ScrapRushManager.IsRushMode() )
                        {
                            ScrapRushManager.DestroyEnemyFallCube();
                        }
                    }

                    //ジャンクちらばりカブを装備している状態で箱が降ってきた場合、潰されたキャラと一緒にジャンクちらばりカブも潰されるので、
                    //ここからジャンクちらばりカブを削除する処理を書いた
                    NormalCube cNormalCube = TileManager.GetNormalCube( m_cFieldAddress.x, m_cFieldAddress.y );
                    // A cube on the tile is destroyed only while its height is below 1. The
                    // special endurance cube is a MyBlock and is flagged for forced destruction
                    // before DestroyCube.
                    if( cNormalCube != null )
                    {
                        if( cNormalCube.GetSelfTrans().localPosition.y < 1 )
                        {
                            if (cNormalCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
                            {
                                MyBlock cMyBlock = cNormalCube as MyBlock;
                                cMyBlock.SetForceDestroy();
                            }

                            cNormalCube.DestroyCube( true );
                        }
                    }
                }
            }

            // Snaps to exactly -0.5 so an overshoot in the last frame is not kept, then state
            // eNONE ends the fall.
            if (-0.5f >= m_cSelfTrans.localPosition.y)
            {
                Vector3 vHitPos = m_cSelfTrans.localPosition;
                vHitPos.y = -0.5f;

                EffectManager.PlayEffect( Effect.EEFFECTID.eID_CUBE_LANDING, ref vHitPos, true, true );

                m_cSelfTrans.localPosition = vHitPos;

                m_eState = ESTATE.eNONE;
            }
        }
        else if (m_eState == ESTATE.eOPEN)
        {
            // The fade needs a playing animation and the state returned by PlayQueued; without
            // either, the box resets at once.
            if (!m_cAnimation.isPlaying)
            {
                Reset();
                return;
            }

            if (m_cAnimationState == null)
            {
                Reset();
                return;
            }

            Color cColor = m_cSharedMaterial.color;
            // Alpha follows the animation's progress, so at a normalized time of 0.25 the box is
            // 75 percent opaque.
            cColor.a = Mathf.Lerp(1.0f, 0.0f, m_cAnimationState.normalizedTime);
            m_cSharedMaterial.color = cColor;
        }

    }

    public Transform GetSelfTrans()
    {
        return m_cSelfTrans;
    }

    public bool IsGround()
    {
        // The box rests at -0.5, so this turns true once it passes 0, shortly before it lands.
        return ( m_cSelfTrans.localPosition.y <= 0.0f );
    }

    public bool IsOpend()
    {
        return m_bOpened;
    }

    public void GetFieldAddress(ref FieldAddress cAddress)
    {
        cAddress = m_cFieldAddress;
    }

    public void Reset()
    {
        m_cSelfTrans.localPosition = GlobalParam.s_vDisablePos3;
        m_eState = ESTATE.eNONE;

        m_cFieldAddress.x = -999;
        m_cFieldAddress.y = -999;

        m_cAnimationState = null;
        m_cAnimation.PlayQueued("m_respawn_box_reset", QueueMode.CompleteOthers);

        // 影を表示する.
        m_cShadowObjectRender.enabled = true;

        m_cSharedMaterial.color = m_cDefaultColor;

        m_cCollider.enabled = true;
    }

    public Character GetCharacter()
    {
        return m_cChara;
    }

    public bool IsCreated()
    {
        // True only while falling or opening; a landed box is back in eNONE and reports false.
        return (m_eState != ESTATE.eNONE);
    }
}
