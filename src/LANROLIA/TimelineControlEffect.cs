/*
 * Manages two static effect tables. s_dicEffectTrack maps timeline actors to effect objects whose
 * transforms Update eases through Vector3Lerp. s_dicEffectTable maps an effect hash to a pool of
 * instances that CreateEffectInstance builds inactive and PlayEffectInstance hands out for motion
 * events. Update applies the track interpolation first, then advances pooled instances and frees
 * them when they finish. Pool creation and playback reach the parent transform through
 * GetInstance, so a TimelineControlEffect must have run Awake before motion events fire.
 * PlayTimeline and AllDeleteActor destroy the whole pool.
 */
using System.Collections.Generic;

namespace LANROLIA
{
	/// <summary>
	/// エフェクトのインスタンスデータクラス
	/// </summary>
	public class EffectData 
	{
		/// <summary>
		/// ゲームオブジェクト
		/// </summary>
		public UnityEngine.GameObject	m_cInstance;
		
		/// <summary>
		/// エフェクトの基底クラス
		/// </summary>
		public EffectRoot				m_cEffect = null;
		
		/// <summary>
		/// エフェクトID
		/// </summary>
		public int						m_nEffectId;
		
		/// <summary>
		/// 再生前の設定が完了したかのフラグ
		/// </summary>
		public bool						m_bSetupPlay;
		
		/// <summary>
		/// トラックのキーを保持
		/// </summary>
		public TrackActorData 			m_cTrackActor;
		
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

	/// <summary>
	/// エフェクトの実行データ
	/// </summary>
	public class EffectInstanceData
	{
		/// <summary>
		/// 事前再生された状態かのフラグ
		/// </summary>
		public bool				m_bActive;
		
		/// <summary>
		/// 非スケールタイム
		/// </summary>
		public bool				m_bUnscaledTime;
		
		/// <summary>
		/// 非スケールタイム専用の再生時間
		/// </summary>
		public float			m_fSimulateTime;
		
		/// <summary>
		/// エフェクトの本体
		/// </summary>
		public EffectRoot		m_cEffectRoot = null;
	}
	
	/// <summary>
	/// エフェクト制御クラス
	/// </summary>
	public class TimelineControlEffect : TimelineControlBase
	{
		/// <summary>
		/// 生成したエフェクトを管理するテーブル
		/// </summary>
		private static Dictionary<TrackActorData, EffectData> s_dicEffectTrack = new Dictionary<TrackActorData, EffectData>(); 
		
		/// <summary>
		/// 親トランスフォームの退避用
		/// </summary>
		private UnityEngine.Transform m_cEffectRoot = null;
		
		/// <summary>
		/// 再生用に生成したエフェクトのテーブル
		/// </summary>
		private static Dictionary<long, List<EffectInstanceData>> s_dicEffectTable = new Dictionary<long, List<EffectInstanceData>>();

		/// <summary>
		/// Desc:起動時刻
		/// </summary>
		private void Awake()
		{
			// Registering under eEFFECT is what lets the static GetInstance find this component.
			RegisterControl<TimelineControlEffect>( ECOMMAND_TYPE.eEFFECT, this );
			// Pooled instances and non-attached effects are parented under this transform.
			m_cEffectRoot = transform;
		}

		/// <summary>
		/// Desc:インスタンスの取得
		/// </summary>
		public static TimelineControlEffect GetInstance()
		{
			return GetInstance<TimelineControlEffect>( ECOMMAND_TYPE.eEFFECT );
		}
				
		/// <summary>
		/// Desc:更新
		/// </summary>
		private void Update()
		{
			// Track transforms are applied before pooled effects are advanced, every frame.
			UpdateTrackNodeMove();
			UpdateEffectPlay();
		}

		/// <summary>
		/// Desc:登録してあるノード情報を移動
		/// </summary>
		private void UpdateTrackNodeMove()
		{
			// 登録されているエフェクトの移動を行う
			foreach( KeyValuePair<TrackActorData, EffectData> cTrack in s_dicEffectTrack )
			{
				EffectData cEffectData = cTrack.Value;
				// Every registered entry must have a live instance, since its transform is read
				// without a check.
				UnityEngine.Transform cTransform = cEffectData.m_cInstance.transform;
				
				// 座標・拡縮・角度の移動を行う
				UnityEngine.Vector3? vPos   = GetLerp( ref cEffectData.m_cPos );
				UnityEngine.Vector3? vScale = GetLerp( ref cEffectData.m_cScale );
				UnityEngine.Vector3? vAngle = GetLerpAngle( ref cEffectData.m_cAngle );
				
				// A null result from the base-class lerp leaves that transform component untouched
				// for this frame.
				if( vPos.HasValue ) 
				{
					cTransform.localPosition = vPos.Value;
				}
				
				if( vScale.HasValue ) 
				{
					cTransform.localScale = vScale.Value;
				}
				
				if( vAngle.HasValue ) 
				{
					cTransform.localEulerAngles = vAngle.Value;
				}
			}
		}
		
		/// <summary>
		/// Desc:インスタンスしたエフェクトの更新
		/// </summary>
		private void UpdateEffectPlay()
		{
			foreach( KeyValuePair<long, List<EffectInstanceData>> cTrack in s_dicEffectTable )
			{
				foreach( EffectInstanceData cEffectData in cTrack.Value )
				{
					// 使われていないエフェクトの更新は飛ばす
					if( !cEffectData.m_bActive ) {
						// Inactive entries are free in the pool and are skipped.
						continue;
					}
					
					// UnscaledTime を使っていて更新が止まるものを更新
					if( cEffectData.m_bUnscaledTime ) 
					{
						// 一度再生したら終了するエフェクトで再生時間を超えている場合は再生を飛ばす
						if( !cEffectData.m_cEffectRoot.IsLoop() && cEffectData.m_cEffectRoot.GetDuration() < cEffectData.m_fSimulateTime ) {
							// 再生を行わないようにしておく
							cEffectData.m_bActive = false;
							// A non-looping effect on unscaled time stops once its simulated time
							// exceeds its duration. With a 1.0 s duration and 0.0167 s steps, it
							// stops on the first frame after the total passes 1.0.
							cEffectData.m_cEffectRoot.Stop();
							continue;
						}
						
						// シュミレートタイム分更新
						cEffectData.m_cEffectRoot.Simulate( UnityEngine.Time.unscaledDeltaTime, true, false );
						cEffectData.m_fSimulateTime += UnityEngine.Time.unscaledDeltaTime;
					}
					// UnscaledTime を使わない
					else 
					{
						// For scaled effects, the active flag simply follows IsAlive, so a
						// finished effect becomes reusable on the next frame.
						cEffectData.m_bActive = cEffectData.m_cEffectRoot.IsAlive();
					}
				}
			}
		}

		/// <summary>
		/// Desc:エフェクトの読み込み要求
		/// </summary>
		public static void RequestEffectLoad( TrackActorData cTrack, string strPath, int nEffectId )
		{
			// トラック情報登録チェック
			if( s_dicEffectTrack.ContainsKey( cTrack ) ) {
				return;
			}
		}
		
		/// <summary>
		/// Desc:接続先からトラック情報削除
		/// </summary>
		public override void AllDeleteActor()
		{
			// コントロールしているトラック情報から削除
			foreach( KeyValuePair<TrackActorData, EffectData> cTrack in s_dicEffectTrack )
			{
				// インスタンスを削除
				UnityEngine.Object.Destroy( cTrack.Value.m_cInstance );
			}
			
			// 削除
			s_dicEffectTrack.Clear();
			
			// 再生用のエフェクト情報も削除
			AllDeleteEffectInstance();
		}

		/// <summary>
		/// Desc:登録した情報を解放
		/// </summary>
		public override void DeleteActor( TrackActorData cActor )
		{
			// トラック情報登録チェック
			if( !s_dicEffectTrack.ContainsKey( cActor ) ) {
				// An unregistered actor is ignored.
				return;
			}

			// インスタンスを削除
			UnityEngine.GameObject cInstance = s_dicEffectTrack[cActor].m_cInstance;
			// Destroy takes effect at the end of the frame, but removing the key immediately stops
			// Update from touching the entry again.
			UnityEngine.Object.Destroy( cInstance );
			s_dicEffectTrack.Remove( cActor );
		}

		/// <summary>
		/// Desc:移動情報を設定
		/// </summary>
		public override void SetMovePosition( TrackBehaviourData cTrack, UnityEngine.Vector3 vStart, UnityEngine.Vector3? vNext = null, float? fMoveTime = null, UnityEngine.AnimationCurve[] cCurve = null )
		{
			// トラック情報登録チェック
			TrackActorData cKey = cTrack.m_cActorTrack;
			if( !s_dicEffectTrack.ContainsKey( cKey ) ) {
				return;
			}

			// 座標を設定
			EffectData cTrackData = s_dicEffectTrack[cKey];
			cTrackData.m_cPos.m_vStart = vStart;
			// The start value is applied at once, even when no motion follows.
			cTrackData.m_cInstance.transform.localPosition = vStart;
			
			// 座標移動指定がある場合は移動設定
			if( vNext != null ) 
			{
				cTrackData.m_cPos.m_vNext = vNext.Value;
				// fMoveTime must have a value whenever vNext is given, because .Value is read
				// without a check.
				cTrackData.m_cPos.m_fChangeTime = fMoveTime.Value;
				// The move start is stamped with scaled Time.time.
				cTrackData.m_cPos.m_fStartTime = UnityEngine.Time.time;
				cTrackData.m_cPos.m_cCurve = cCurve;
			}
		}

		/// <summary>
		/// Desc:Scale情報を設定
		/// </summary>
		public override void SetMoveScale( TrackBehaviourData cTrack, UnityEngine.Vector3 vStart, UnityEngine.Vector3? vNext = null, float? fMoveTime = null, UnityEngine.AnimationCurve[] cCurve = null )
		{
			// トラック情報登録チェック
			TrackActorData cKey = cTrack.m_cActorTrack;
			if( !s_dicEffectTrack.ContainsKey( cKey ) ) {
				return;
			}

			// スケールを設定
			EffectData cTrackData = s_dicEffectTrack[cKey];
			cTrackData.m_cScale.m_vStart = vStart;
			// As with position, the start scale is applied immediately and the move is set up only
			// when vNext is given.
			cTrackData.m_cInstance.transform.localScale = vStart;
			
			if( vNext != null ) 
			{
				cTrackData.m_cScale.m_vNext = vNext.Value;
				cTrackData.m_cScale.m_fChangeTime = fMoveTime.Value;
				cTrackData.m_cScale.m_fStartTime = UnityEngine.Time.time;
				cTrackData.m_cScale.m_cCurve = cCurve;
			}
		}

		/// <summary>
		/// Desc:角度情報を設定
		/// </summary>
		public override void SetMoveAngle( TrackBehaviourData cTrack, UnityEngine.Vector3 vStart, UnityEngine.Vector3? vNext = null, float? fMoveTime = null, UnityEngine.AnimationCurve[] cCurve = null )
		{
			// トラック情報登録チェック
			TrackActorData cKey = cTrack.m_cActorTrack;
			if( !s_dicEffectTrack.ContainsKey( cKey ) ) {
				return;
			}

			// 角度を設定
			EffectData cTrackData = s_dicEffectTrack[cKey];
			cTrackData.m_cAngle.m_vStart = vStart;
			cTrackData.m_cInstance.transform.localEulerAngles = vStart;
			
			if( vNext != null ) 
			{
				// The angle move uses the same fields as position and scale, just in a different
				// order.
				cTrackData.m_cAngle.m_fStartTime = UnityEngine.Time.time;
				cTrackData.m_cAngle.m_vNext = vNext.Value;
				cTrackData.m_cAngle.m_fChangeTime = fMoveTime.Value;
				cTrackData.m_cAngle.m_cCurve = cCurve;
			}
		}

		/// <summary>
		/// Desc:表示・非表示を設定
		/// </summary>
		public override void SetActive( TrackBehaviourData cTrack, bool bActive )
		{
			// トラック情報登録チェック
			TrackActorData cKey = cTrack.m_cActorTrack;
			if( !s_dicEffectTrack.ContainsKey( cKey ) ) {
				return;
			}

			// 表示の時
			EffectData cEffectData = s_dicEffectTrack[cKey];
			if( bActive ) 
			{
				// ゲームオブジェクトが表示されているかチェック
				if( !cEffectData.m_cInstance.activeInHierarchy ) {
					// The object is activated before Play so that the effect can actually run.
					cEffectData.m_cInstance.SetActive( true );
				}

				// エフェクトの再生
				cEffectData.m_cEffect.Play();
			}
			// 非表示の時
			else
			{
				// エフェクトの停止
				cEffectData.m_cEffect.Stop();
			}
		}

		/// <summary>
		/// Desc:Transform情報を取得
		/// </summary>
		public override UnityEngine.Transform GetTrans( TrackBaseData cTrack )
		{
			// トラック情報登録チェック
			TrackActorData cKey = GetActorTrack( cTrack );
			if( !s_dicEffectTrack.ContainsKey( cKey ) ) {
				// GetActorTrack maps any track to its actor key, and unknown actors return null.
				return null;
			}
			
			// Transformを返す
			return s_dicEffectTrack[cKey].m_cInstance.transform;
		}
		
		/// <summary>
		/// Desc:エフェクト情報を取得
		/// </summary>
		public static EffectData GetEffectData( TrackBaseData cTrack )
		{
			// トラック情報登録チェック
			TrackActorData cKey = GetActorTrack( cTrack );
			if( !s_dicEffectTrack.ContainsKey( cKey ) ) {
				return null;
			}
			
			// エフェクト情報を返す
			return s_dicEffectTrack[cKey];
		}

		/// <summary>
		/// Desc:登録されているエフェクトの全て初期化
		/// </summary>
		public static void AllReset()
		{
			// コントロールしているトラック情報から削除
			foreach( KeyValuePair<TrackActorData, EffectData> cTrack in s_dicEffectTrack )
			{
				// トランスフォーム初期化
				EffectData cEffectData = cTrack.Value;
				UnityEngine.Transform cTransform = cEffectData.m_cInstance.transform;
				// The transform is restored from the track actor's data and the effect is stopped;
				// pending interpolation is kept.
				TimelineControlUtil.ResetTransform( cEffectData.m_cTrackActor, cTransform );
				cEffectData.m_cEffect.Stop();
			}
		}

		/// <summary>
		/// Desc:タイムライン再生時の処理
		/// </summary>
		public override void PlayTimeline()
		{
			// 過去のアニメーションを全て破棄
			AllReset();
			// Destroying the pool on every play means instances exist only for motion-event
			// records looked up after this point.
			AllDeleteEffectInstance();
		}

		/// <summary>
		/// Desc:タイムライン停止時の処理
		/// </summary>
		public override void StopTimeline()
		{
			foreach( KeyValuePair<TrackActorData, EffectData> cTrack in s_dicEffectTrack )
			{
				// トランスフォーム初期化
				EffectData cEffectData = cTrack.Value;
				
				// 移動情報を破棄
				cEffectData.m_cPos		= new Vector3Lerp();
				// New Vector3Lerp objects drop any pending move; the transform stays where it is.
				cEffectData.m_cScale	= new Vector3Lerp();
				cEffectData.m_cAngle	= new Vector3Lerp();
				cEffectData.m_cEffect.Stop();
			}
		}

		/// <summary>
		/// Desc:タイムライン一時停止時の処理
		/// </summary>
		public override void PauseTimeline()
		{
		}

		/// <summary>
		/// Desc:プロパティ情報取得の時に発行される
		/// </summary>
		public override UnityEngine.GameObject GetTrackActorFromGameObject( TrackActorData cActor )
		{
			// トラック情報登録チェック
			if( !s_dicEffectTrack.ContainsKey( cActor ) ) {
				return null;
			}
			
			// インスタンスを返す
			UnityEngine.GameObject cInstance = s_dicEffectTrack[cActor].m_cInstance;
			return cInstance;
		}

		/// <summary>
		/// Desc:ファイルドロップの識別で呼びされる
		/// </summary>
		public static int GetEffectId( TrackActorData cTrack )
		{
			// トラック情報登録チェック
			if( s_dicEffectTrack.ContainsKey( cTrack ) ) {
				return s_dicEffectTrack[cTrack].m_nEffectId;
			}
			
			// An unregistered track yields 0.
			return 0;
		}
		
		/// <summary>
		///  モーションイベント用のエフェクトのインスタンスを生成して登録
		/// </summary>
		public static void CreateEffectInstance( SelroZa.MotionEventEffect cEffect )
		{
			// エフェクトのリソースを生成
			if( cEffect == null ) {
				// A null effect entry creates nothing.
				return;
			}

			// The effect is found by hashing each file name and comparing it with effect_hash; the
			// first match is used.
			SelroZa.EffectMstData cMstd = TimelineControlUtil.GetDatabase<SelroZa.EffectMstData>( SelroZa.EDB_ID.eDB_EFFECT );
			SelroZa.EffectInfo cEffectInfo = null;

			// 指定IDに一致した情報を探して保持
			foreach( SelroZa.EffectInfo cInfo in cMstd.data )
			{
				int nHash = UtilHash.GetStringHash( cInfo.str_file_name );
				if( nHash == cEffect.effect_hash ) 
				{
					cEffectInfo = cInfo;
					break;
				}
			}
			
			// 情報が見つからない場合は処理を飛ばす
			if( cEffectInfo == null ) {
				// An unknown hash creates no instance.
				return;
			}

			// エフェクトファイルを保持
			string strFilePath = "effect/" + cEffectInfo.str_forder + cEffectInfo.str_file_name;
			// The prefab is loaded from Resources at "effect/" followed by the folder and file
			// name.
			UnityEngine.GameObject cEffectRoot = UnityEngine.Resources.Load<UnityEngine.GameObject>( strFilePath );

			// 正しくエフェクトファイルを保持できたかチェック
			if( cEffectRoot == null ) {
				return;
			}

			// 再生用のエフェクトファイルを生成
			UnityEngine.GameObject cInstance = UnityEngine.Object.Instantiate( cEffectRoot, GetInstance().m_cEffectRoot );
			// The instance is named after the file rather than the default "(Clone)" name.
			cInstance.name = cEffectInfo.str_file_name;

			// 辞書登録してあるか
			if( !s_dicEffectTable.ContainsKey( cEffect.effect_hash ) ) {
				// Each hash gets its own list, created on first use.
				s_dicEffectTable.Add( cEffect.effect_hash, new List<EffectInstanceData>() );
			}

			// 再生用のインスタンスに登録
			EffectInstanceData cInstanceData = new EffectInstanceData();
			cInstanceData.m_cEffectRoot = cInstance.GetComponent<EffectRoot>();
			cInstanceData.m_bActive = false;

			// Instances stay inactive and unclaimed until PlayEffectInstance picks them.
			cInstance.SetActive( false );
			// Every call adds another instance, so the pool for a hash grows with each call for
			// it.
			s_dicEffectTable[cEffect.effect_hash].Add( cInstanceData );
		}

		/// <summary>
		/// 生成したエフェクトの破棄（タイムラインドロップを破棄するタイミングと同時にインスタントも廃棄する）
		/// </summary>
		public static void AllDeleteEffectInstance()
		{
			// Every pooled GameObject is destroyed before the table is cleared, so no instance is
			// left orphaned.
			foreach( KeyValuePair<long, List<EffectInstanceData>> cTrack in s_dicEffectTable )
			{
				foreach( EffectInstanceData cEffectData in cTrack.Value )
				{
					// ゲームオブジェクトの削除
					UnityEngine.Object.Destroy( cEffectData.m_cEffectRoot.gameObject );
				}
			}

			// テーブル情報は全て削除
			s_dicEffectTable.Clear();
		}

		/// <summary>
		/// エフェクトの親と位置・角度を設定
		/// </summary>
		/// <param name="ePlayType">再生タイプ</param>
		private void SetEffectTransform( Effect.EEFFECTATTACH ePlayType, UnityEngine.Transform cTransform, TimelineControlCharaActor cChara, UnityEngine.Transform cNode, ref UnityEngine.Vector3 vOffPos, ref UnityEngine.Vector3 vOffRot )
		{
			// 子付け
			if( ePlayType == Effect.EEFFECTATTACH.eID_FULL )
			{
				// eID_FULL parents the effect to the node, so it follows the node, with the
				// offsets taken as local position and rotation.
				cTransform.parent = cNode;
				cTransform.localPosition = vOffPos;
				cTransform.localRotation = UnityEngine.Quaternion.Euler( vOffRot.x, vOffRot.y, vOffRot.z );
			}
			else
			{
				// Other play types place the effect under the effect root at the node's world
				// position plus an unrotated offset, facing the character's rotation times the
				// offset rotation. The effect does not follow the node afterwards.
				cTransform.parent = m_cEffectRoot;
				cTransform.position = cNode.position + vOffPos;
				cTransform.rotation = cChara.transform.rotation * UnityEngine.Quaternion.Euler( vOffRot.x, vOffRot.y, vOffRot.z );
			}
		}

		/// <summary>
		/// Desc:指定のハッシュに一致する未使用のエフェクトを指定のノードで再生
		/// </summary>
   		public static void PlayEffectInstance( int nHash, Effect.EEFFECTATTACH ePlayType, TimelineControlCharaActor cChara, UnityEngine.Transform cNode, ref UnityEngine.Vector3 vOffPos, ref UnityEngine.Vector3 vOffRot )
		{
			// 指定のハッシュに一致するプレハブからインスタンス化していないエフェクトを検索
			EffectInstanceData cEffectInstance = GetUnusedEffectInstance( nHash );
			
			// 指定のエフェクトが存在している時
			if( cEffectInstance != null )
			{
				// エフェクトのアクティブを有効に
				cEffectInstance.m_cEffectRoot.gameObject.SetActive( true );
				
				// エフェクトの親トランスフォーム情報を設定
				GetInstance().SetEffectTransform( ePlayType, cEffectInstance.m_cEffectRoot.transform, cChara, cNode, ref vOffPos, ref vOffRot );
				
				// エフェクトの再生
				cEffectInstance.m_cEffectRoot.Play();
			
				// 再生時間のリセット
				cEffectInstance.m_fSimulateTime = 0.0f;
				// Resetting the timer and clearing the unscaled flag means UpdateEffectPlay tracks
				// this instance through IsAlive. If no free instance exists, nothing plays.
				cEffectInstance.m_bUnscaledTime = false;

				// 再生状態にしておく
				cEffectInstance.m_bActive = true;
			}
		}
		
		/// <summary>
		/// Desc:指定したハッシュに一致するプレハブからインスタンスしているエフェクトを探して未使用なもの返す
		/// </summary>
		private static EffectInstanceData GetUnusedEffectInstance( int nHash )
		{
			// Without a pool for this hash there is nothing to reuse.
			if( !s_dicEffectTable.ContainsKey( nHash ) ) {
				return null;
			}

			// 再生管理用のテーブルから指定IDのエフェクトを探す
			foreach( EffectInstanceData cEffectData in s_dicEffectTable[nHash] )
			{
				// 指定のエフェクトが終了しているかつタイムラインから再生命令が来ていない
				if( !cEffectData.m_cEffectRoot.IsAlive() && !cEffectData.m_bActive ) {
					// An instance qualifies only if it has finished and is not flagged active; the
					// first one in creation order is returned.
					return cEffectData;
				}
			}
			
			return null;
		}
	}
}
