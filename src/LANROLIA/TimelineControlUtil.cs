/*
 * Static entry points that reach timeline controllers through TimelineControlBase.GetInstance by
 * ECOMMAND_TYPE. The lifecycle and delete calls fan out to every command type and skip types with
 * no registered controller. It also holds helpers for controllers: resetting a transform to
 * first-key values, loading a MessagePack database from Resources, and finding the key in effect
 * at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace LANROLIA
{
	public static class TimelineControlUtil
	{
		/// <summary>
		/// Picks the controller by the sub-command's type, whereas GetTrackActorFromGameObject uses
		/// the actor's own m_eCommandType.
		/// </summary>
		public static Transform GetActorTrans( TrackActorData cTrack )
		{
			ECOMMAND_TYPE eCommandType	= cTrack.m_cSubCommandData.m_eCommandType;
			TimelineControlBase cControl = GetControl( eCommandType );
			if( cControl != null )
			{
				return cControl.GetTrans( cTrack );
			}

			return null;
		}

		public static TimelineControlBase GetControl( TrackActorData cTrack )
		{
			ECOMMAND_TYPE eCommandType	= cTrack.m_cSubCommandData.m_eCommandType;

			return GetControl( eCommandType );
		}

		public static TimelineControlBase GetControl( ECOMMAND_TYPE eCommandType )
		{
			return TimelineControlBase.GetInstance( eCommandType );
		}

		#region PlayerControl
		public static void PlayTimeline()
		{
			// Enum.GetValues returns values in ascending numeric order, which fixes the order in
			// which controllers are notified here and in the calls below.
			foreach( ECOMMAND_TYPE eType in Enum.GetValues( typeof( ECOMMAND_TYPE ) ) )
			{
				TimelineControlBase cControl = GetControl( eType );
				if( cControl != null )
				{
					cControl.PlayTimeline();
				}
			}
		}
		public static void StopTimeline()
		{
			foreach( ECOMMAND_TYPE eType in Enum.GetValues( typeof( ECOMMAND_TYPE ) ) )
			{
				TimelineControlBase cControl = GetControl( eType );
				if( cControl != null )
				{
					cControl.StopTimeline();
				}
			}
		}
		public static void PauseTimeline()
		{
			foreach( ECOMMAND_TYPE eType in Enum.GetValues( typeof( ECOMMAND_TYPE ) ) )
			{
				TimelineControlBase cControl = GetControl( eType );
				if( cControl != null )
				{
					cControl.PauseTimeline();
				}
			}
		}
		public static void ReplayTimeline()
		{
			foreach( ECOMMAND_TYPE eType in Enum.GetValues( typeof( ECOMMAND_TYPE ) ) )
			{
				TimelineControlBase cControl = GetControl( eType );
				if( cControl != null )
				{
					cControl.ReplayTimeline();
				}
			}
		}

		public static void AllDelete()
		{
			foreach( ECOMMAND_TYPE eType in Enum.GetValues( typeof( ECOMMAND_TYPE ) ) )
			{
				TimelineControlBase cControl = GetControl( eType );
				if( cControl != null )
				{
					cControl.AllDeleteActor();
				}
			}
		}

		/// <summary>
		/// Every registered controller receives the actor; the controllers shown here return early
		/// for names they do not hold.
		/// </summary>
		public static void DeleteTrack( TrackActorData cActor )
		{
			foreach( ECOMMAND_TYPE eType in Enum.GetValues( typeof( ECOMMAND_TYPE ) ) )
			{
				TimelineControlBase cControl = GetControl( eType );
				if( cControl != null )
				{
					cControl.DeleteActor( cActor );
				}
			}
		}

		public static GameObject GetTrackActorFromGameObject( TrackActorData cActor )
		{
			GameObject cInstance = null;
			TimelineControlBase cControl = GetControl( cActor.m_eCommandType );
			if( cControl != null )
			{
				cInstance = cControl.GetTrackActorFromGameObject( cActor );
				if( cInstance != null )
				{
					return cInstance;
				}
			}

			return null;
		}
		#endregion

		/// <summary>
		/// Only the first key of each behaviour track is used, and tracks without keys are skipped.
		/// ePOS, eANGLE and eSCALE write m_vValue to the matching local property, eACTIVE and
		/// eDEACTIVE both apply the key's bActive flag, and other types change nothing.
		/// </summary>
		public static void ResetTransform( TrackActorData cTrackActor, Transform cTrans )
		{
			if( cTrackActor == null )
			{
				return;
			}

			foreach( TrackBehaviourData cTrack in cTrackActor.m_lstBehaviourTrackList )
			{
				if( cTrack.m_lstKeyObjTable.Count > 0 )
				{
					float fTime	= cTrack.m_lstKeyObjTable[0].GetKeyData().m_fTime;
					Vector3 vVal	= cTrack.m_lstKeyObjTable[0].GetKeyData().m_vValue;
					bool bActive = cTrack.m_lstKeyObjTable[0].GetKeyData().bActive;

					switch( cTrack.m_eCommandType )
					{
					case ECOMMAND_TYPE.ePOS:	cTrans.localPosition = vVal; break;
					case ECOMMAND_TYPE.eANGLE:	cTrans.localEulerAngles = vVal; break;
					case ECOMMAND_TYPE.eSCALE:	cTrans.localScale = vVal; break;
					case ECOMMAND_TYPE.eACTIVE:
					case ECOMMAND_TYPE.eDEACTIVE:
						cTrans.gameObject.SetActive( bActive );
						break;
					}
				}
			}
		}

		#region Database
		/// <summary>
		/// The enum value indexes DatabaseFile.s_cData. Resources.Load returns null when no
		/// TextAsset exists at the built path, and reading bytes then throws.
		/// </summary>
		public static T GetDatabase<T>( SelroZa.EDB_ID eID )
			where T : class
		{
			DatabaseFileData cData = DatabaseFile.s_cData[(int)eID];

			string strPath = cData.m_astrAssetBundle + "/" + cData.m_astrResourceName;

			TextAsset cAsset	= Resources.Load<TextAsset>( strPath );

			return UtilMsgPack.Deserialize<T>( cAsset.bytes );
		}
		#endregion

		/// <summary>
		/// Assumes keys sorted by ascending time: it keeps the last key at or before fTime and
		/// stops at the first later one. With keys at 0, 1 and 2, fTime 1.5 or 1.0 gives the key at
		/// 1. An empty list, or an fTime below the first key, gives null.
		/// </summary>
		public static KeyFrameData GetKeyData( ref List<TimelineAnimationKey> lstRef, float fTime )
		{
			KeyFrameData	cKeyData = null;

			foreach( TimelineAnimationKey cKey in lstRef )
			{
				if( cKey.GetKeyData().m_fTime > fTime )
				{
					break;
				}

				cKeyData = cKey.GetKeyData();
			}

			return cKeyData;
		}
	}
}
