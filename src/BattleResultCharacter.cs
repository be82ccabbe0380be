/*
 * Turns a battle character into a figure on the result screen. SetupParam copies or computes the
 * junk-point results, switches off gameplay scripts, starts an idle animation and collects the
 * nodes whose scale must stay fixed. WinAction or LossAction then plays the ending animation and
 * adds scene colliders to the dynamic bone. LateUpdate holds the collected nodes at unit scale
 * every frame, and EndResultScene empties that list. SetupParam must run first, because it assigns
 * the animator, dynamic bone and character that the other methods read.
 */
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure;

public class BattleResultCharacter : MonoBehaviour
{
    private Character		m_cCharacter;
    private BattleResultPlayerGameParam	m_cParam = new BattleResultPlayerGameParam();

    private Animator			m_cAnimator;
    private bool				m_bHasAnimator;
    private DynamicBone			m_cDynamicBone;
    private DynamicBoneCollider[] m_cDynamicBoneColliders;
    private List<Transform>		m_lstInitNodeTransList = new List<Transform>();

    /// <summary>
    /// Unity runs this after the animation is applied each frame, so it overrides any scale the
    /// animator wrote to the collected nodes.
    /// </summary>
    void LateUpdate()
    {
        for( int i = 0; i < m_lstInitNodeTransList.Count; ++ i )
        {
            m_lstInitNodeTransList[i].localScale = GlobalParam.vOne;
        }
    }

    public void WinAction( int nIndex )
    {
        if( m_bHasAnimator )
        {
            // The state name is built with two digits, so nIndex 3 plays "Victory_03".
            m_cAnimator.Play("Victory_"+nIndex.ToString("00") );
        }

        if( m_cDynamicBone != null )
        {
            // In these two modes the bone physics is switched off, but the colliders below are
            // still appended.
            if( BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT
            || BattleManager.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL )
            {
                m_cDynamicBone.enabled = false;
            }

			GameObject cColliderObj = GameObject.Find("DynamicBoneCollider_Victory");
			if( cColliderObj != null )
			{
				m_cDynamicBoneColliders = cColliderObj.GetComponents<DynamicBoneCollider>();
				for( int i = 0; i < m_cDynamicBoneColliders.Length; ++ i )
				{
					m_cDynamicBone.m_Colliders.Add( m_cDynamicBoneColliders[i] );
				}
			}
        }
    }
    public void LossAction()
    {
        if( m_bHasAnimator )
        {
            m_cAnimator.Play("Lose");

			Vector3 vPos = transform.position;
			// The explosion sits inside the animator branch, so a model without an animator gets
			// neither the animation nor the effect.
			EffectManager.PlayEffect( Effect.EEFFECTID.eID_RESULT_CHARA_EXPLOSION, ref vPos );
        }

        if( m_cDynamicBone != null )
        {
            if( BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT
            || BattleManager.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL )
            {
                m_cDynamicBone.enabled = false;
            }

			GameObject cColliderObj = GameObject.Find("DynamicBoneCollider_Lose");
			if( cColliderObj != null )
			{
				m_cDynamicBoneColliders = cColliderObj.GetComponents<DynamicBoneCollider>();
				for( int i = 0; i < m_cDynamicBoneColliders.Length; ++ i )
				{
					m_cDynamicBone.m_Colliders.Add( m_cDynamicBoneColliders[i] );
				}
			}
        }
    }

    public void InitNodeScale()
    {
        // Every transform under the animator whose name hash equals one of these two hashes is
        // collected, and LateUpdate then holds it at unit scale.
        int nRightShoulderKey	= "mn_r_shoulder".GetHashCode();
        int nRightElbowKey		= "mn_r_elbow".GetHashCode();

        Transform[] aAllTransList = m_cAnimator.GetComponentsInChildren<Transform>();
        for( int i = 0; i < aAllTransList.Length; ++ i )
        {
            int nKey = aAllTransList[i].name.GetHashCode();
            if( nKey == nRightShoulderKey || nKey == nRightElbowKey )
            {
                m_lstInitNodeTransList.Add( aAllTransList[i] );
            }
        }
    }

	public void	SetupParam( Character cChara, BattleResultPlayerGameParam cParam )
	{
		m_cParam		= cParam;
		m_cCharacter	= cChara;
		// After a sudden-death battle the param is kept as the caller passed it. Otherwise the
		// totals are recomputed: junk 10 plus head junk 5 gives 15, and with rare 3 the total is
		// 18.
		if( !GameParam.GetGlobalGameParam().m_bSuddenDeathBattlePlayed)
		{
			m_cParam.m_nJunkPoint		= m_cCharacter.m_cStatus.GetAllJunkPoint() + m_cCharacter.m_cStatus.GetAllHeadJunkPoint();
			m_cParam.m_nRareJunkPoint	= m_cCharacter.m_cStatus.GetAllRareJunkPoint();
			m_cParam.m_nAllJunkPoint	= m_cParam.m_nJunkPoint + m_cParam.m_nRareJunkPoint;
		}

        SkinnedMeshRenderer	cRenderer = m_cCharacter.GetActiveModel().GetComponentInChildren<SkinnedMeshRenderer>();
        cRenderer.enabled = true;

        // 各種スクリプトを無効化
        m_cCharacter.m_cObjectMoveAction.enabled = false;
        m_cCharacter.enabled = false;
        UnityEngine.Object.Destroy( GetComponentInChildren<AnimRootPosition>() );

        m_cAnimator = GetComponentInChildren<Animator>();
        m_bHasAnimator = m_cAnimator != null;
        if( m_bHasAnimator )
        {
            // With root motion off, the animations cannot move the figure away from its placed
            // result position.
            m_cAnimator.applyRootMotion = false;
            m_cAnimator.Play("Scene_Idle");

            InitNodeScale();
        }

        m_cDynamicBone = GetComponentInChildren<DynamicBone>();
    }

	public Character GetCharacter()
	{
		return m_cCharacter;
	}

	public BattleResultPlayerGameParam GetResultParam()
	{
		return m_cParam;
	}

    public void EndResultScene()
	{
		m_lstInitNodeTransList.Clear();
	}

    /// <summary>
    /// Returns true once the layer-0 state has played at least one full cycle. A looping state
    /// keeps counting past 1.
    /// </summary>
    public bool IsAnimationPlayEnd()
    {
        return m_cAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f;
    }
}
