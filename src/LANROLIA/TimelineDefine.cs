/*
 * Shared constants and data types for the timeline. TrackActorData is an actor track that owns
 * TrackBehaviourData tracks. Each behaviour track points back to its actor and holds animation
 * keys, which ConvertKeyFrameData flattens into KeyFrameData. KeyFrameData is the serializable key
 * record, and the save classes nest it under behaviour, track and ScriptableObject levels.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace LANROLIA
{
	public class TimelineDefine
	{
        public const float COMMAND_BASE_HEIGHT = 50.0f;
        public const float DEFAULT_TIME = 3.0f;
		public const float ONCE_TIME	= 0.01f;
		public const float ONCE_TIME_WIDTH = 10.0f;
		public const float TIME_BUFFER_WIDTH = 100.0f;
        public const float TRACK_BEHAVIOUR_INDENT_WIDTH = 20.0f;

		/// <summary>
		/// DEFAULT_ZOOM equals MIN_ZOOM, so the default is the lower end of the 1 to 5 range.
		/// </summary>
		public const float DEFAULT_ZOOM	= 1.0f;
		public const float MIN_ZOOM		= 1.0f;
		public const float MAX_ZOOM		= 5.0f;

		public const float DETAIL_TIME_ZOOM	= 3.2f;

		/// <summary>
		/// Values 0, 1 and 2 cover the three slots that KeyFrameData allocates in
		/// m_acAnimationCurve.
		/// </summary>
		public const int ANIM_CURVE_X = 0;
		public const int ANIM_CURVE_Y = 1;
		public const int ANIM_CURVE_Z = 2;

		/// <summary>
		/// One instance of each of 13 command types; static readonly fixes the array reference,
		/// while its elements are shared by all users.
		/// </summary>
		public static readonly TimelineCommandBase[] COMMAND_LIST =
		{
			new TimelineCommandChara(),
			new TimelineCommandUI(),
			new TimelineCommandCamera(),
			new TimelineCommandEffect(),
			new TimelineCommandSoundBGM(),
			new TimelineCommandSoundSE(),
			new TimelineCommandObject(),
			new TimelineCommandOtherActor(),
			new TimelineCommandCharaMotion(),
			new TimelineCommandObjectActive(),
			new TimelineCommandObjectTransform(),
			new TimelineCommandEvent(),
			new TimelineCommandOther(),
		};
	}

	#region TrackData
	public class TrackBaseData
	{
		public Transform m_cTrackListTrans;
		public Transform m_cTrackKeyTrans;
		public TimelineTrackNode m_cNode;
		public SubCommandData	m_cSubCommandData;
		public ECOMMAND_TYPE	m_eCommandType;
		public bool m_bBehaviour = false;

		public string m_strTrackName = string.Empty;
		public string m_strOriginalTrackName = string.Empty;
	}

	public class TrackBehaviourData : TrackBaseData
	{
		public TrackActorData	m_cActorTrack;

		public List<TimelineAnimationKey>	m_lstKeyObjTable	= new List<TimelineAnimationKey>();
		public List<KeyFrameData>	m_lstKeyFrameTable	= new List<KeyFrameData>();
		/// <summary>
		/// NonSerialized keeps the debug text out of Unity serialization.
		/// </summary>
		[System.NonSerialized]
		public StringBuilder		m_aDebugText        = new StringBuilder();

		/// <summary>
		/// Clears and refills the same list instance and returns it, so a list obtained from an
		/// earlier call also shows the new keys, in m_lstKeyObjTable order.
		/// </summary>
		public List<KeyFrameData> ConvertKeyFrameData()
		{
			m_lstKeyFrameTable.Clear();
			foreach( TimelineAnimationKey cKeyObject in m_lstKeyObjTable )
			{
				m_lstKeyFrameTable.Add( cKeyObject.GetKeyData() );
			}
			return m_lstKeyFrameTable;
		}
    }

    public class TrackActorData : TrackBaseData
    {
        public int m_nTrackId;
        public List<TrackBehaviourData> m_lstBehaviourTrackList = new List<TrackBehaviourData>();
    }
	#endregion

	#region SaveData
	[System.Serializable]
	public class KeyFrameData
	{
		public int m_nCommandType;

		public float	m_fTime;
		public bool		bActive;
		public Vector3	m_vValue			= Vector3.zero;
		public AnimationCurve[] m_acAnimationCurve = new AnimationCurve[3];

		public string m_strAnimationClipName;

		public float m_fValue;

		public float m_fTimeScale;

		public float[]	m_afEventParams;
		public int[]	m_anEventParams;
		public int		m_nEventID;

		/// <summary>
		/// Each of the three curves starts as a straight line from (0,0) to (1,1), and both event
		/// parameter arrays start with one zero element, so a new key has no null curves or arrays.
		/// </summary>
		public KeyFrameData()
		{
			for( int i = 0; i < m_acAnimationCurve.Length; ++i )
			{
				m_acAnimationCurve[i] = AnimationCurve.Linear( 0.0f,0.0f,1.0f,1.0f );
			}

			m_afEventParams = new float[1];
			m_anEventParams = new int[1];
		}
	}

	#region Editor
	[System.Serializable]
	public class TimelineEditorTrackBehaviourSaveData : TimelineTrackBehaviourSaveData
	{
		public string m_strTrackName = string.Empty;
	}
	[System.Serializable]
	public class TimelineEditorTrackSaveData : TimelineTrackSaveCommonData
	{
		public Vector3 m_vPos;
		public Vector3 m_vAngle;
		public Vector3 m_vScale;

		public string m_strTrackName = string.Empty;
		public string m_strOriginalTrackName = string.Empty;

		public List<TimelineEditorTrackBehaviourSaveData> m_lstBehaviourList = new List<TimelineEditorTrackBehaviourSaveData>();
	}

	/// <summary>
	/// Root of editor save data: the playable time plus one entry per track, each nesting its
	/// behaviour tracks and their keys.
	/// </summary>
	[System.Serializable]
	public class TimelineEditorSaveData : ScriptableObject
	{
		public float m_fPlayableTime;

		public List<TimelineEditorTrackSaveData> m_lstTrackList = new List<TimelineEditorTrackSaveData>();
	}
	#endregion
	#region CommonSave
	[System.Serializable]
	public class TimelineTrackBehaviourSaveData
	{
		public int m_nCommandType;
		public int m_nSubCommandIndex;
		public List<KeyFrameData>	m_lstKeyFrameList = new List<KeyFrameData>();
	}
	#endregion
	#endregion
}
