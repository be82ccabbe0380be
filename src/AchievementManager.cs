/*
 * Turns unlock progress stored in the save data into achievement unlocks. UnlockCheck walks every
 * achievement ID in order and skips those already flagged. For the rest it asks IsAchieve, which
 * reads the current save data and hands the matching unlock array to one of the two IsAllUnlock
 * overloads. A newly met achievement is flagged in the instance's array so later checks skip it,
 * and it is logged only when notification is requested.
 */
using UnityEngine;

/// <summary>
/// アチーブメント管理
/// セーブデータの解放状況から、達成したアチーブメントを解除する
/// </summary>
public class AchievementManager : ManagerBase<AchievementManager>
{
	/// <summary>
	/// アチーブメントの種類
	/// </summary>
	public enum EACHIEVEMENT_ID
	{
		eUNLOCK_ALL_CUBE = 0,		// 全ブロック解放
		eUNLOCK_ALL_SKIN,			// 全スキン解放
		eUNLOCK_ALL_STAGE_PACK,		// 全ステージパック解放
		eMAX,
	}

	/// <summary>
	/// One flag per achievement ID, indexed by the enum value and sized by eMAX, so an ID added
	/// before eMAX gets its own slot.
	/// </summary>
	private bool[] m_abUnlock = new bool[(int)EACHIEVEMENT_ID.eMAX];	// 解除済みフラグ

	/// <summary>
	/// マネージャータイプの取得
	/// </summary>
	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eAchievement;
	}

	/// <summary>
	/// 解除チェック
	/// 達成したアチーブメントを解除する（bNotifyなら解除したものをログに出す）
	/// </summary>
	public static void UnlockCheck( bool bNotify )
	{
		// Without a live instance there is nowhere to store the flags, so the check is skipped.
		if( !IsInstance )
		{
			return;
		}

		for( EACHIEVEMENT_ID eID = EACHIEVEMENT_ID.eUNLOCK_ALL_CUBE; eID < EACHIEVEMENT_ID.eMAX; ++eID )
		{
			if( Instance.m_abUnlock[(int)eID] )
			{
				continue;
			}
			if( !IsAchieve( eID ) )
			{
				continue;
			}

			Instance.m_abUnlock[(int)eID] = true;
			if( bNotify )
			{
				Debug.Log( "[Achievement] 解除 : " + eID.ToString() );
			}
		}
	}

	/// <summary>
	/// 達成条件を満たしているか
	/// </summary>
	private static bool IsAchieve( EACHIEVEMENT_ID eID )
	{
		SaveGameData cSaveData = GameParam.GetSaveData();
		// Without save data nothing can be judged as achieved.
		if( cSaveData == null )
		{
			return false;
		}

		switch( eID )
		{
		case EACHIEVEMENT_ID.eUNLOCK_ALL_CUBE:
			return IsAllUnlock( cSaveData.m_aUnlockCubeList );
		case EACHIEVEMENT_ID.eUNLOCK_ALL_SKIN:
			return IsAllUnlock( cSaveData.m_aUnlockSkinList );
		case EACHIEVEMENT_ID.eUNLOCK_ALL_STAGE_PACK:
			return IsAllUnlock( cSaveData.m_aUnlockStagePackList );
		}
		return false;
	}

	/// <summary>
	/// 全て解放済みか（キューブはレベル1以上で解放）
	/// </summary>
	private static bool IsAllUnlock( int[] aList )
	{
		// A missing or empty list counts as not achieved, so a save with no entries never unlocks
		// everything.
		if( aList == null || aList.Length == 0 )
		{
			return false;
		}
		for( int i = 0; i < aList.Length; ++i )
		{
			// Zero or below means locked; for example {1,0,2} fails at the second entry.
			if( aList[i] <= 0 )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 全て解放済みか
	/// </summary>
	private static bool IsAllUnlock( bool[] aList )
	{
		if( aList == null || aList.Length == 0 )
		{
			return false;
		}
		for( int i = 0; i < aList.Length; ++i )
		{
			if( !aList[i] )
			{
				return false;
			}
		}
		return true;
	}
}
