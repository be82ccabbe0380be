/*
 * Handles timeline keyframe events, switching on the track's sub-command index. It can seat the
 * rider character inside a named cockpit node of another character, queue a camera shake
 * animation, or do nothing for enemy destroy. StopTimeline reparents the rider under the character
 * root again.
 */
using System.Linq;

namespace LANROLIA
{
	/// <summary>
	/// Desc:イベント制御クラス
	/// </summary>
	public class TimelineControlEvent : TimelineControlBase
	{
		/// <summary>
		/// コックピットに搭乗するキャラのID
		/// </summary>
		private const int RIDER_CHARA_ID = 10;

		/// <summary>
		/// コックピットを持つキャラのID
		/// </summary>
		private const int COCKPIT_CHARA_ID = 15;

		/// <summary>
		/// Desc:起動時刻
		/// </summary>
		private void Awake()
		{
			// Registering under eEVENT lets the static GetInstance find this component.
			RegisterControl<TimelineControlEvent>( ECOMMAND_TYPE.eEVENT, this );
		}

		/// <summary>
		/// Desc:インスタンスの取得
		/// </summary>
		public static TimelineControlEvent GetInstance()
		{
			return GetInstance<TimelineControlEvent>( ECOMMAND_TYPE.eEVENT );
		}
				
		/// <summary>
		/// Desc:キーフレームのイベント情報
		/// </summary>
		public void OnEventFunc( TrackBehaviourData cTrack, KeyFrameData cKeyData )
		{
			// The sub-command index is read as an EEVENT_ID, and any value not listed does
			// nothing.
			switch( (EEVENT_ID) cTrack.m_cSubCommandData.m_nIndex )
			{
				// コックピットに搭乗
				case EEVENT_ID.eBOSS_COCKPIT_IN:
				{
					// 搭乗するキャラを取得
					UnityEngine.Transform cCockpitNode = TimelineControlChara.GetCharaData(COCKPIT_CHARA_ID).m_cCharaActor.transform.GetComponentsInChildren<UnityEngine.Transform>().ToList().Find( value => value.name == "mn_c_cockpit" );
					// The rider is attached to the first descendant named "mn_c_cockpit", and its
					// world pose is then overwritten by the fixed local angles and position below.
					TimelineControlChara.GetCharaData(RIDER_CHARA_ID).m_cCharaActor.transform.SetParent(cCockpitNode, true);
					TimelineControlChara.GetCharaData(RIDER_CHARA_ID).m_cCharaActor.transform.localEulerAngles = new UnityEngine.Vector3( 0.0f, 0.0f, 90.0f );
					TimelineControlChara.GetCharaData(RIDER_CHARA_ID).m_cCharaActor.transform.localPosition = new UnityEngine.Vector3( -0.3f, 0.0f, 0.0f );
					break;
				}
	
				// カメラの揺れ
				case EEVENT_ID.eCAMERA_SHAKE:
				{
					// カメラの再生
					CameraData cCameraData = TimelineControlCamera.GetCameraData( cTrack.m_cActorTrack );
					// PlayNow starts the shake at once instead of waiting for the current camera
					// animation to finish.
					cCameraData.m_cAnimation.PlayQueued( "cammt_earthquake_01", UnityEngine.QueueMode.PlayNow );
					break;
				}

				// 敵削除
				case EEVENT_ID.eENEMY_DESTROY:
				{
					break;
				}
			}
		}
		
		/// <summary>
		/// Desc:タイムライン再生時の処理
		/// </summary>
		public override void PlayTimeline()
		{
		}
		/// <summary>
		/// Desc:タイムライン停止時の処理
		/// </summary>
		public override void StopTimeline()
		{
			// コックピットに乗っているキャラをアクティブも含めてキャラクターの親要素の配下に移動
			CharaData cCharaData = TimelineControlChara.GetCharaData(RIDER_CHARA_ID);
			if(cCharaData != null)
			{
				// The rider keeps its world pose when moved back under the root; no change is made
				// if no rider is registered.
				cCharaData.m_cCharaActor.transform.SetParent(TimelineControlChara.GetCharaRoot(), true);
			}
		}

		
		/// <summary>
		/// Desc:タイムライン一時停止時の処理
		/// </summary>
		public override void PauseTimeline()
		{
		}
	}
}
