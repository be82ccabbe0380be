/*
 * Opens and closes inspector-configured UI parts for timeline tracks. RegisterUI records which
 * ECOMMAND_UIBEHAVIOUR each track name drives. SetActive resolves that value to the first matching
 * entry of m_lstPartsList on the registered instance and starts it, routing fade, transition and
 * picture-story values to type-specific calls. PlayTimeline and the delete calls hide the parts of
 * registered tracks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LANROLIA
{
	[System.Serializable]
	public class TimelineUIPartsData
	{
		public ECOMMAND_UIBEHAVIOUR m_eCommandParts;
		public UIPartsBase m_cParts;
	}

	public class TimelineControlUI : TimelineControlBase
	{
		[SerializeField]
		private List<TimelineUIPartsData> m_lstPartsList = new List<TimelineUIPartsData>();

		/// <summary>
		/// Static map from track name to UI behaviour; several tracks may map to the same part.
		/// </summary>
		private static Dictionary<string, ECOMMAND_UIBEHAVIOUR> s_dicTrackTable = new Dictionary<string, ECOMMAND_UIBEHAVIOUR>();

		#region UnityMethod
		// Use this for initialization
		void Awake()
		{
			RegisterControl( ECOMMAND_TYPE.eUI, this );
		}
		#endregion

		#region Accessor
		public static new TimelineControlUI GetInstance()
		{
			return GetInstance<TimelineControlUI>( ECOMMAND_TYPE.eUI );
		}
		#endregion

		/// <summary>
		/// A name already present keeps its first value, and later registrations for it are ignored
		/// without a log.
		/// </summary>
		public static void RegisterUI( TrackActorData cTrack, ECOMMAND_UIBEHAVIOUR ePartsId )
		{
			if( !s_dicTrackTable.ContainsKey( cTrack.m_strTrackName ) )
			{
                s_dicTrackTable.Add( cTrack.m_strTrackName, ePartsId );
            }
		}

		// Update is called once per frame
		void Update()
		{
			// unscaledDeltaTime is unaffected by Time.timeScale, which TimelineControlTime
			// changes, so this keeps real frame time while game time is slowed or stopped.
			GlobalParam.s_RealDeltaTime = Time.unscaledDeltaTime;
		}

		public override void SetActive( TrackBehaviourData cTrack, bool bActive )
		{
			if( bActive )
			{
				OpenUI( cTrack );
			}
			else
			{
				CloseUI( cTrack );
			}
		}

		private void OpenUI( TrackBaseData cTrack )
		{
			string strKey = GetActorTrackName( cTrack );

			// The indexer throws KeyNotFoundException for a track never passed to RegisterUI. Find
			// returns null when no list entry has the value. Both must therefore be set up before
			// SetActive(true).
			var ePartsID = s_dicTrackTable[strKey];
			TimelineUIPartsData cData = GetInstance().m_lstPartsList.Find( ( value ) => value.m_eCommandParts == ePartsID );

			Color cColor;
			// The as casts give null if the configured part is not of the expected type. For
			// example, eFADE_IN_WHITE needs a UIScreenFilter and calls StartFadeIn with
			// Color.white and false. Values without a case fall to StartOpenUI on the base part.
			switch( ePartsID )
			{
			case ECOMMAND_UIBEHAVIOUR.eFADE_IN_BLACK:
				{
					UIScreenFilter cParts = cData.m_cParts as UIScreenFilter;
					cColor = Color.black;
					cParts.StartFadeIn( ref cColor, false );
				}
				break;

			case ECOMMAND_UIBEHAVIOUR.eFADE_OUT_BLACK:
				{
					UIScreenFilter cParts = cData.m_cParts as UIScreenFilter;
					cColor = Color.black;
					cParts.StartFadeOut( ref cColor, false );
				}
				break;

			case ECOMMAND_UIBEHAVIOUR.eFADE_IN_WHITE:
				{
					UIScreenFilter cParts = cData.m_cParts as UIScreenFilter;
					cColor = Color.white;
					cParts.StartFadeIn( ref cColor, false );
				}
				break;

			case ECOMMAND_UIBEHAVIOUR.eFADE_OUT_WHITE:
				{
					UIScreenFilter cParts = cData.m_cParts as UIScreenFilter;
					cColor = Color.white;
					cParts.StartFadeOut( ref cColor, false );
				}
				break;

			case ECOMMAND_UIBEHAVIOUR.eTRANSITION_FADEIN:
				{
					UIBattleResultTransitionFade cParts = cData.m_cParts as UIBattleResultTransitionFade;
					cParts.StartOpenUI();
				}
				break;

			case ECOMMAND_UIBEHAVIOUR.eTRANSITION_FADEOUT:
				{
					UIBattleResultTransitionFade cParts = cData.m_cParts as UIBattleResultTransitionFade;
					cParts.StartCloseUI();
				}
				break;

			case ECOMMAND_UIBEHAVIOUR.ePICTURE_STORY_CLEAR:
				{
					UIPictureStoryShow cParts = cData.m_cParts as UIPictureStoryShow;
					cParts.PlayClearMissionStory();
				}
				break;

			default:
				{
					cData.m_cParts.StartOpenUI();
					break;
				}
			}
		}

		/// <summary>
		/// Has only a default branch, so every behaviour, fades included, closes through
		/// StartCloseUI; it has the same setup requirements as OpenUI.
		/// </summary>
		private void CloseUI( TrackBaseData cTrack )
		{
			string strKey = GetActorTrackName( cTrack );

			var ePartsID = s_dicTrackTable[strKey];
			TimelineUIPartsData cData = GetInstance().m_lstPartsList.Find( ( value ) => value.m_eCommandParts == ePartsID );
			switch( ePartsID )
			{
			default:
				{
					cData.m_cParts.StartCloseUI();
					break;
				}
			}
		}

		/// <summary>
		/// One value per list entry in inspector order, so a value configured twice appears twice.
		/// </summary>
		public static List<ECOMMAND_UIBEHAVIOUR> GetUIBehaviourTypeList()
		{
			List<ECOMMAND_UIBEHAVIOUR> lstPartsType = new List<ECOMMAND_UIBEHAVIOUR>();
			foreach( TimelineUIPartsData cData in GetInstance().m_lstPartsList )
			{
				lstPartsType.Add( cData.m_eCommandParts );
			}

			return lstPartsType;
		}

		public static ECOMMAND_UIBEHAVIOUR GetUIBehaviourType( TrackActorData cTrack )
		{
			ECOMMAND_UIBEHAVIOUR ePartsType = ECOMMAND_UIBEHAVIOUR.eNONE;
			if( s_dicTrackTable.ContainsKey( cTrack.m_strTrackName ) )
			{
                ePartsType = s_dicTrackTable[cTrack.m_strTrackName];
            }

			return ePartsType;
		}

		#region TimelineControlBase
		public override void PlayTimeline()
		{
			ResetAllUI();
		}
		public override void StopTimeline()
		{
		}
		public override void PauseTimeline()
		{
		}

		/// <summary>
		/// Hides each registered track's part but keeps the registrations, unlike AllDeleteActor,
		/// which also clears the table.
		/// </summary>
		private void ResetAllUI()
		{
			foreach( var pair in s_dicTrackTable )
			{
				ECOMMAND_UIBEHAVIOUR ePartsType = pair.Value;

				TimelineUIPartsData cData = GetInstance().m_lstPartsList.Find( ( value ) => value.m_eCommandParts == ePartsType );

				cData.m_cParts.SetActive( false );
			}
		}

		public override void AllDeleteActor()
		{
			foreach( var pair in s_dicTrackTable )
			{
				var eUI = pair.Value;
				TimelineUIPartsData cData = GetInstance().m_lstPartsList.Find( ( value ) => value.m_eCommandParts == eUI );

				cData.m_cParts.SetActive( false );
			}
			s_dicTrackTable.Clear();
		}

		public override void DeleteActor( TrackActorData cActor )
		{
			if( !s_dicTrackTable.ContainsKey( cActor.m_strTrackName ) )
			{
				return;
			}
			ECOMMAND_UIBEHAVIOUR eUI = s_dicTrackTable[cActor.m_strTrackName];
			TimelineUIPartsData cData = GetInstance().m_lstPartsList.Find( ( value ) => value.m_eCommandParts == eUI );

			cData.m_cParts.SetActive( false );

			s_dicTrackTable.Remove( cActor.m_strTrackName );
		}
		#endregion
	}
}
