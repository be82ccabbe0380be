/*
 * Defines the priority entries that B_SerSetBehaviorType checks in order on each decision. Each
 * entry pairs one rank from the shared ranking list with a condition (IsSuccess), a parameter step
 * (Setparam) and a state step (SetState), and every step calls back into the owning service. The
 * base class owns the rank check: an entry may replace the behaviour in force only if it ranks
 * higher, or if the current priority was reset to eNOT_SET. The subclasses differ only in which
 * service checks they combine and which root state they write.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BossAI
{
	/// <summary>
	/// 優先順位判定の基底クラス.
	/// </summary>
	public abstract class B_PriorityList
	{
		/// <summary>
		/// リストに登録された優先順位リスト.
		/// </summary>
		protected List<EPRIORITY>	m_lstPriority			= new List<EPRIORITY>();
		/// <summary>
		/// 自身の優先順位を調べる値.
		/// </summary>
		protected EPRIORITY			m_ePriority				= EPRIORITY.eNONE;
		/// <summary>
		/// 優先順位.
		/// </summary>
		protected int m_nPriorityIndex;
		/// <summary>
		/// セットビヘイビアインスタンスのアドレス.
		/// </summary>
		protected B_SerSetBehaviorType m_cSetBehaviorType;


		//=================================================
		// public
		//=================================================
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public B_PriorityList( ref B_SerSetBehaviorType cSer, ref List<EPRIORITY> lstPriority, EPRIORITY ePri )
		{
			// The list is kept by reference, so every entry shares the one list built in
			// CreatePriorityList.
			this.m_cSetBehaviorType = cSer;
			this.m_lstPriority = lstPriority;
			this.m_ePriority = ePri;

			// Cached rank, where a lower index means higher priority; a priority missing from the
			// list gets -1.
			this.m_nPriorityIndex = this.m_lstPriority.IndexOf( ePri );
		}

		/// <summary>
		/// Accepts only when this entry's index is strictly lower than the current one's, then
		/// takes over m_eCurrentPriority through the ref parameter. Example: with eSTUN (3) in
		/// force, eDEAD (2) passes, while eSTUN itself (3 ≥ 3) and eMOVE (10) fail. A current value
		/// that is not in the list gives -1, which no listed entry can beat.
		/// </summary>
		public virtual bool CheckPriprity( ref EPRIORITY eCurrentPriority )
		{
			// もし、現在のビヘイビアリストが設定されていなかったら実行.
			if ( eCurrentPriority == EPRIORITY.eNOT_SET )
			{
				eCurrentPriority = this.m_ePriority;
				return true;
			}

			int nPriorityIndex = this.m_lstPriority.IndexOf( eCurrentPriority );

			// 現在の優先度以下の場合は終了.
			if (this.m_nPriorityIndex >= nPriorityIndex)
			{
				return false;
			}

			// データを更新.
			eCurrentPriority = this.m_ePriority;

			return true;
		}

		/// <summary>
		/// 抽選抽出.
		/// </summary>
		/// <returns></returns>
		public virtual bool IsCalc_Rate_Succsess()
		{
			// The default rate check always passes; OnService asks it only after CheckPriprity has
			// already updated the current priority.
			return true;
		}

		/// <summary>
		/// 	ビヘイビアの優先アタリを判定する
		/// </summary>
		/// <param name="eDir"></param>
		/// <returns></returns>
		public abstract bool IsSuccess( ref EMOVE_DIRECTION eDir );

		/// <summary>
		/// パラメータ設定.
		/// </summary>
		/// <param name="eDir"></param>
		public abstract void Setparam( ref EMOVE_DIRECTION eDir );

		/// <summary>
		/// ステートの設定.
		/// </summary>
		public abstract void SetState();

		/// <summary>
		/// 自身のビヘイビアを取得.
		/// </summary>
		/// <returns></returns>
		public EPRIORITY GetPriority()
		{
			return this.m_ePriority;
		}
	}

	/// <summary>
	/// 普通のジャンプ.
	/// </summary>
	public class Priority_ReglarJunpAttack : B_PriorityList
	{
		public Priority_ReglarJunpAttack( ref B_SerSetBehaviorType cSer, ref List<EPRIORITY> lstPriority )
			:base( ref cSer, ref lstPriority, EPRIORITY.eEC_JUMP_ATTACK )
		{
		}

		/// <summary>
		/// IsJumpAttack_BreakConditions clears the jump flag, so a raised flag triggers this at
		/// most once, even if CheckPriprity then rejects the entry.
		/// </summary>
		public override bool IsSuccess(ref EMOVE_DIRECTION eDir)
		{
			// ジャンプフラグが立っているかを判定する.
			if (this.m_cSetBehaviorType.IsJumpAttack_BreakConditions())
			{
				return true;
			}

			return false;
		}

		public override void Setparam(ref EMOVE_DIRECTION eDir)
		{
			// Passes eDir on unchanged; this entry's IsSuccess never writes it.
			this.m_cSetBehaviorType.SetMoveParam(eDir);
		}

		public override void SetState()
		{
			// ジャンプ攻撃状態に設定.
			this.m_cSetBehaviorType.SetRootState(B_ComRoot.EROOT_STATE.eATTACK_JUMP);
		}
	}

	/// <summary>
	/// Idle.
	/// </summary>
	public class Priority_Idle : B_PriorityList
	{
		public Priority_Idle( ref B_SerSetBehaviorType cSer, ref List<EPRIORITY> lstPriority )
			:base( ref cSer, ref lstPriority, EPRIORITY.eIDLE )
		{	
		}

		/// <summary>
		/// IsIdle returns true only on its first call, so no later call to this check can succeed.
		/// </summary>
		public override bool IsSuccess(ref EMOVE_DIRECTION eDir)
		{
			// 待機条件か？.
			if (this.m_cSetBehaviorType.IsIdle())
			{
				return true;
			}

			return false;
		}

		public override void Setparam(ref EMOVE_DIRECTION eDir)
		{
			this.m_cSetBehaviorType.SetMoveParam(eDir);
		}

		public override void SetState()
		{
			this.m_cSetBehaviorType.SetRootState(B_ComRoot.EROOT_STATE.eIDLE);
		}
	}

	/// <summary>
	/// 移動.
	/// </summary>
	public class Priority_Move : B_PriorityList
	{
		public Priority_Move( ref B_SerSetBehaviorType cSer, ref List<EPRIORITY> lstPriority )
			:base( ref cSer, ref lstPriority, EPRIORITY.eMOVE )
		{
		}

		/// <summary>
		/// IsMove runs only once IsNextBehavior is true. It writes the chosen direction into eDir,
		/// which OnService then hands to Setparam to store in m_eMoveDirection.
		/// </summary>
		public override bool IsSuccess(ref EMOVE_DIRECTION eDir)
		{
			// 移動が成功するか判定.
			if (this.m_cSetBehaviorType.IsNextBehavior() && this.m_cSetBehaviorType.IsMove(ref eDir))
			{
				return true;
			}

			return false;
		}

		public override void Setparam(ref EMOVE_DIRECTION eDir)
		{
			this.m_cSetBehaviorType.SetMoveParam(eDir);
		}

		public override void SetState()
		{
			this.m_cSetBehaviorType.SetRootState(B_ComRoot.EROOT_STATE.eMOVE);
		}
	}

	/// <summary>
	/// インターバル　ショット.
	/// </summary>
	public class Priority_CheckIntervalShotCube : B_PriorityList
	{
		/// <summary>
		/// ショット種類.
		/// </summary>
		private enum ESHOT_TYPE
		{
			eNONE		= -1,
			/// <summary>
			/// 一つだけ.
			/// </summary>
			eONE_SHOT	= 0,
			/// <summary>
			/// 全部.
			/// </summary>
			eALL_SHOT,
		}

		/// <summary>
		/// Kept from the last successful IsSuccess and read by SetState; while it is eNONE,
		/// SetState writes no state.
		/// </summary>
		private ESHOT_TYPE m_eType = ESHOT_TYPE.eNONE;

		public Priority_CheckIntervalShotCube( ref B_SerSetBehaviorType cSer, ref List<EPRIORITY> lstPriority )
			:base( ref cSer, ref lstPriority, EPRIORITY.eINTERVAL_SHOT )
		{
		}

		/// <summary>
		/// bShot receives CheckCubeShotTiming's bAllShot output. The return value says whether a
		/// leg was chosen, and bShot decides between all legs and one leg.
		/// </summary>
		public override bool IsSuccess(ref EMOVE_DIRECTION eDir)
		{
			// インターバルが通ったか判定です.
			if (this.m_cSetBehaviorType.IsNextBehavior())
			{
				bool bShot = false;

				// 発射チェック.
				if( this.m_cSetBehaviorType.CheckCubeShotTiming( ref bShot ) )
				{
					// 全数撃つかのチェック.
					if( bShot )
					{
						m_eType = ESHOT_TYPE.eALL_SHOT;
					}
					else
					{
						m_eType = ESHOT_TYPE.eONE_SHOT;
					}

					return true;
				}

				return false;
			}

			return false;
		}

		public override void Setparam(ref EMOVE_DIRECTION eDir)
		{
			this.m_cSetBehaviorType.SetShotCubeParam();
		}

		public override void SetState()
		{
			// 射撃状態に設定.
			switch (m_eType)
			{
				case ESHOT_TYPE.eONE_SHOT:
					this.m_cSetBehaviorType.SetRootState(B_ComRoot.EROOT_STATE.eCUBE_SHOT);
					break;

				case ESHOT_TYPE.eALL_SHOT:
					this.m_cSetBehaviorType.SetRootState(B_ComRoot.EROOT_STATE.eCUBE_SHOT_ALL);
					break;
			}
		}
	}

	/// <summary>
	/// ショットキューブ
	/// </summary>
	public class Priority_ShotCube : B_PriorityList
	{
		public Priority_ShotCube( ref B_SerSetBehaviorType cSer, ref List<EPRIORITY> lstPriority )
			:base( ref cSer, ref lstPriority, EPRIORITY.eSHOT_CUBE )
		{
		}

		public override bool IsSuccess( ref EMOVE_DIRECTION eDir)
		{
			// On success, IsShotCube leaves a single leg in m_lstShotParam and restarts the shot
			// timer.
			if (this.m_cSetBehaviorType.IsNextBehavior() && this.m_cSetBehaviorType.IsShotCube() )
			{
				return true;
			}

			return false;
		}

		public override void Setparam(ref EMOVE_DIRECTION eDir)
		{
			this.m_cSetBehaviorType.SetShotCubeParam();
		}

		public override void SetState()
		{
			// 射撃状態に設定.
			this.m_cSetBehaviorType.SetRootState( B_ComRoot.EROOT_STATE.eCUBE_SHOT );
		}
	}

	/// <summary>
	/// 全部ショットキューブ.
	/// </summary>
	public class Priority_AllShotCube : B_PriorityList
	{
		public Priority_AllShotCube( ref B_SerSetBehaviorType cSer, ref List<EPRIORITY> lstPriority )
			:base( ref cSer, ref lstPriority, EPRIORITY.eSHOT_CUBE_ALL )
		{
		}

		public override bool IsSuccess(ref EMOVE_DIRECTION eDir)
		{
			// IsAllShotCube can reuse a list built on an earlier call, so this can succeed
			// repeatedly while the alive-enemy count stays the same and nothing clears the list.
			if (this.m_cSetBehaviorType.IsNextBehavior() && this.m_cSetBehaviorType.IsAllShotCube())
			{
				return true;
			}

			return false;
		}

		public override void Setparam(ref EMOVE_DIRECTION eDir)
		{
			this.m_cSetBehaviorType.SetShotCubeParam();
		}

		public override void SetState()
		{
			// 射撃状態に設定.
			this.m_cSetBehaviorType.SetRootState(B_ComRoot.EROOT_STATE.eCUBE_SHOT_ALL);
		}
	}

	/// <summary>
	/// 足の尻尾攻撃.
	/// </summary>
	public class Priority_LegTailAttack : B_PriorityList
	{
		public Priority_LegTailAttack( ref B_SerSetBehaviorType cSer, ref List<EPRIORITY> lstPriority )
			:base( ref cSer, ref lstPriority, EPRIORITY.eATTACK_TAIL )
		{
		}

		/// <summary>
		/// IsLegTailAttack records the front leg that found a player in m_eAttackLegType, which is
		/// why Setparam has nothing to add.
		/// </summary>
		public override bool IsSuccess(ref EMOVE_DIRECTION eDir)
		{
			// アタック_足_尻尾.
			if (this.m_cSetBehaviorType.IsNextBehavior() && 
				this.m_cSetBehaviorType.IsLegTailAttack())
			{
				return true;
			}

			return false;
		}

		public override void Setparam(ref EMOVE_DIRECTION eDir)
		{
			// 特に設定がない.
		}

		public override void SetState()
		{
			// 尻尾攻撃の状態に設定.
			this.m_cSetBehaviorType.SetRootState( B_ComRoot.EROOT_STATE.eLEG_TAIL_ATTACK );
		}
	}

	/// <summary>
	/// 足が人を踏みつぶす攻撃.
	/// </summary>
	public class Priority_LegPushAttack : B_PriorityList
	{
		public Priority_LegPushAttack( ref B_SerSetBehaviorType cSer, ref List<EPRIORITY> lstPriority )
			:base( ref cSer, ref lstPriority, EPRIORITY.eATTACK_PUSH )
		{	
		}

		public override bool IsSuccess(ref EMOVE_DIRECTION eDir)
		{
			// IsLegPushAttack records the pushing leg in m_eAttackLegType in the same way.
			if (this.m_cSetBehaviorType.IsNextBehavior() && 
				this.m_cSetBehaviorType.IsLegPushAttack() )
			{
				return true;
			}

			return false;
		}

		public override void Setparam(ref EMOVE_DIRECTION eDir)
		{
		}

		public override void SetState()
		{
			this.m_cSetBehaviorType.SetRootState( B_ComRoot.EROOT_STATE.eLEG_PUSH_ATTACK );
		}
	}

	/// <summary>
	/// 周辺にキャラがいたらジャンプする攻撃.
	/// </summary>
	public class Priority_JumpAttack_AroundChara : B_PriorityList
	{
		public Priority_JumpAttack_AroundChara( ref B_SerSetBehaviorType cSer, ref List<EPRIORITY> lstPriority )
			:base( ref cSer, ref lstPriority, EPRIORITY.eATTACK_JUMP)
		{	
		}

		public override bool IsSuccess(ref EMOVE_DIRECTION eDir)
		{
			// Scans the area that starts at BossCharacter.CHECK_JUMP_ATTACK_ADDRESS. Both this
			// entry and Priority_ReglarJunpAttack select eATTACK_JUMP.
			if ( this.m_cSetBehaviorType.IsNextBehavior() && 
				this.m_cSetBehaviorType.IsJumpAttack_AroundChara() )
			{
				return true;
			}

			return false;
		}

		public override void Setparam(ref EMOVE_DIRECTION eDir)
		{
		}

		public override void SetState()
		{
			this.m_cSetBehaviorType.SetRootState( B_ComRoot.EROOT_STATE.eATTACK_JUMP );
		}
	}

	/// <summary>
	/// 気絶.
	/// </summary>
	public class Priority_Stun : B_PriorityList
	{
		public Priority_Stun( ref B_SerSetBehaviorType cSer, ref List<EPRIORITY> lstPriority )
			:base( ref cSer, ref lstPriority, EPRIORITY.eSTUN )
		{
		}

		/// <summary>
		/// Skipped while stun or dead is the priority in force; otherwise it succeeds once all six
		/// legs are broken.
		/// </summary>
		public override bool IsSuccess(ref EMOVE_DIRECTION eDir)
		{
			// ボスが気絶しているかを判定.
			if (this.m_cSetBehaviorType.GetCurrentPriority() != BossAI.EPRIORITY.eSTUN &&
				this.m_cSetBehaviorType.GetCurrentPriority() != BossAI.EPRIORITY.eDEAD &&
				this.m_cSetBehaviorType.IsStun() )
			{
				return true;
			}

			return false;
		}

		public override void Setparam(ref EMOVE_DIRECTION eDir)
		{
		}

		public override void SetState()
		{
			// 気絶状態に設定.
			this.m_cSetBehaviorType.SetRootState( B_ComRoot.EROOT_STATE.eSTUN );
		}
	}

	/// <summary>
	/// 死亡.
	/// </summary>
	public class Priority_Dead : B_PriorityList
	{
		public Priority_Dead( ref B_SerSetBehaviorType cSer, ref List<EPRIORITY> lstPriority )
			:base( ref cSer, ref lstPriority, EPRIORITY.eDEAD )
		{
		}

		public override bool IsSuccess(ref EMOVE_DIRECTION eDir)
		{
			// Death is taken only while stun is in force. eDEAD ranks 2, above eSTUN at 3, so
			// CheckPriprity lets it replace stun.
			if (this.m_cSetBehaviorType.GetCurrentPriority() == BossAI.EPRIORITY.eSTUN &&
				this.m_cSetBehaviorType.IsDead())
			{
				return true;
			}

			return false;
		}

		public override void Setparam(ref EMOVE_DIRECTION eDir)
		{
		}

		public override void SetState()
		{
			this.m_cSetBehaviorType.SetRootState( B_ComRoot.EROOT_STATE.eDEAD  );
		}
	}
}
