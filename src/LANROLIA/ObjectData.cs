using DG.Tweening;

namespace LANROLIA
{
	/// <summary>
	/// オブジェクトの再生データ
	/// </summary>
	public class ObjectData 
	{
		/// <summary>
		/// ゲームオブジェクト
		/// </summary>
		public UnityEngine.GameObject	m_cInstance;


		/// <summary>
		/// m_cInstance and m_cTrackActor start null, while the three Lerp fields are created with
		/// each instance.
		/// </summary>
		public TrackActorData 			m_cTrackActor;
		
		
		public int						m_nObjectType;

		/// <summary>
		/// 位置情報
		/// </summary>
		public Vector3Lerp 				m_cPos = new Vector3Lerp();

		/// <summary>
		/// スケール情報
		/// </summary>
		public Vector3Lerp 				m_cScale = new Vector3Lerp();

		/// <summary>
		/// 角度情報
		/// </summary>
		public Vector3Lerp 				m_cAngle = new Vector3Lerp();
	}	
}
