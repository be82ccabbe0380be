/*
 * Drives one character during timeline playback. Start caches the Animator, looks up bones by name
 * hash, adds ten AudioSources and installs a per-instance AnimatorOverrideController. PlayMotion
 * alternates between two Animator states: it loads the requested clip into whichever state is not
 * current and cross-fades to it, so the outgoing clip keeps playing during the blend. While the
 * timeline plays, Update finds the motion-event record for the active clip, pre-creates its
 * effects, and then fires each event's effect or sound in array order once its time has passed.
 * PlayMotion, and StopMotion when it finds a stop clip, drop the record so the next Update looks
 * it up again.
 */
namespace LANROLIA
{
	/// <summary>
	/// タイムラインに登場するキャラの再生制御クラス
	/// </summary>
	public class TimelineControlCharaActor : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// モーション変化のフェードタイム
		/// </summary>
		private const float MOTION_FADE_TIME = 0.1f;
		
		/// <summary>
		/// 1フレームで確認するモーションイベントの最大数
		/// </summary>
		private const int MOTION_EVENT_FRAME_EXEC_MAX = 16;
		
		/// <summary>
		/// 制御しているキャラのTransformを退避
		/// </summary>
		private UnityEngine.Transform m_cCharaTrans;
		
		/// <summary>
		/// キャラのノードリストを配列で管理（接続しているキャラは敵クラス固定）
		/// </summary>
		private UnityEngine.Transform[] m_aCharaNodeList;
		
		/// <summary>
		/// SkinnedMeshRenderer
		/// </summary>
		private UnityEngine.SkinnedMeshRenderer m_cSkinnedMeshRenderer;
		
		/// <summary>
		/// 装備武器のゲームオブジェクト
		/// </summary>
		private UnityEngine.GameObject m_cCreatedWeaponGameObj;
		
		/// <summary>
		/// アニメーター（キャラは敵クラス固定）
		/// </summary>
		private UnityEngine.Animator m_cAnimator;
		
		/// <summary>
		/// オーバーライド用のアニメーションクリップ
		/// </summary>
		private UnityEngine.AnimatorOverrideController m_cAnimOverrideController;

		/// <summary>
		/// 再生モーションのイベント情報を持つ変数
		/// </summary>
		private SelroZa.MotionEventKunaiData m_cPlayMotionEventData = null;

		/// <summary>
		/// モーションイベントのループで一度だけ実行する為のフラグ（フレームの正規化時間から求める）
		/// </summary>
		private bool[] m_abMotionEventExec;

		/// <summary>
		/// モーションイベントの実行を行うパラメータリストの要素数
		/// </summary>
		private int m_nMotionEventIndex;

		/// <summary>
		/// 1フレーム内での出力を避ける為のインデックス
		/// </summary>
		private int m_nPlaySoundIndex;

		/// <summary>
		/// Animatorのステート名
		/// </summary>
		private readonly string[] STATE_NAME = { "TimelineState_00", "TimelineState_01" };

		/// <summary>
		/// Animatorのアニメーション名
		/// </summary>
		private readonly string[] ANIM_NAME = { "TimelineAnimation_00", "TimelineAnimation_01" };

		/// <summary>
		/// 現在のアニメーションステート情報
		/// </summary>
		private UnityEngine.AnimatorStateInfo m_cAnimatorStateInfo = new UnityEngine.AnimatorStateInfo();
		
		/// <summary>
		/// 現在動いているクリップ情報
		/// </summary>
		private UnityEngine.AnimatorClipInfo m_cCurrentClipInfo = new UnityEngine.AnimatorClipInfo();
		
		/// <summary>
		/// モーションと一緒に再生するSE用のAudioSource
		/// </summary>
		private UnityEngine.AudioSource[] m_acAudioSourceList = new UnityEngine.AudioSource[10];

		/// <summary>
		/// スタート関数
		/// </summary>
		private void Start()
		{
			// SetupNode reads this field, so it must be assigned before that call.
			m_cCharaTrans = transform;

			m_cAnimator = gameObject.GetComponent<UnityEngine.Animator>();
			// Clip root motion is ignored, so playing a motion never moves the character's
			// transform.
			m_cAnimator.applyRootMotion = false;

			// This is the first SkinnedMeshRenderer found under the character, or null if there is
			// none; GetSkinnedMesh returns it as is.
			m_cSkinnedMeshRenderer = GetComponentInChildren<UnityEngine.SkinnedMeshRenderer>();
			
			// 登録できなかった場合は、とりあえずそのままノードで登録
			SetupNode();

			// モーションイベント用のAudioSourceを生成
			for( int ii = 0; ii < m_acAudioSourceList.Length; ii++ )
			{
				// The ten sources sit on this GameObject and PlayNewSound uses them round-robin,
				// so up to ten motion sounds can overlap.
				m_acAudioSourceList[ii] = gameObject.AddComponent<UnityEngine.AudioSource>();
			}

			// 上書き用コントローラーを生成
			UnityEngine.AnimatorOverrideController cAnimOverrideCont = m_cAnimator.runtimeAnimatorController as UnityEngine.AnimatorOverrideController;
			// An existing override controller is cloned so that swapping clips does not change the
			// shared asset; a plain controller is wrapped in a new override controller instead.
			if( cAnimOverrideCont != null ) {
				m_cAnimOverrideController = UnityEngine.Object.Instantiate( cAnimOverrideCont );
			} else {
				m_cAnimOverrideController = new UnityEngine.AnimatorOverrideController( m_cAnimator.runtimeAnimatorController );
			}
			// From here on, every clip swap in PlayMotion and StopMotion writes into this
			// per-instance copy.
			m_cAnimator.runtimeAnimatorController = m_cAnimOverrideController;
		}

		/// <summary>
		/// 更新関数
		/// </summary>
		private void Update()
		{
			// キャラの再生が行われていない場合は処理を飛ばす
			if ( !TimelinePlayableMenu.IsPlaying() ) {
				// While not playing, m_cAnimatorStateInfo is not refreshed, so PlayMotion compares
				// against the last state sampled while playing.
				return;
			}

			// 現在のアニメーションステート取得
			m_cAnimatorStateInfo = m_cAnimator.GetCurrentAnimatorStateInfo(0);

			// モーションイベントデータ検索
			if( m_cPlayMotionEventData== null ) 
			{
				int hash = 0;
				// 現在進行中のクリップ情報を取得
				UnityEngine.AnimatorClipInfo[] acNextAnimatorClipInfo =m_cAnimator.GetNextAnimatorClipInfo(0);
				// A clip being transitioned into takes priority, so the events belong to the
				// motion being faded to; with no transition, the current clip is used.
				if( acNextAnimatorClipInfo.Length > 0 ) 
				{
					m_cCurrentClipInfo = acNextAnimatorClipInfo[0];
				}
				else
				{
					acNextAnimatorClipInfo = m_cAnimator.GetCurrentAnimatorClipInfo(0);
				}

				// 現在進行中のクリップ情報を取得
				if( acNextAnimatorClipInfo.Length == 0 ) {
					// With no clip there is no record, and the lookup is retried on the next
					// frame.
					return;
				}
				m_cCurrentClipInfo = acNextAnimatorClipInfo[0];
				// The clip name's hash is the key matched against motion_hash in
				// GetMotionEventData.
				hash = UtilHash.GetStringHash( m_cCurrentClipInfo.clip.name );

				// モーションイベントのデータ取得
				m_cPlayMotionEventData = GetMotionEventData( hash );

				// A clip with no record leaves this null, so the lookup repeats every frame while
				// that clip plays.
				if( m_cPlayMotionEventData != null ) 
				{
					// 管理用のフラグを初期化
					m_abMotionEventExec = new bool[ m_cPlayMotionEventData.event_all.Length ];
					// There is one flag per event, and the index restarts at zero because events
					// are consumed strictly in array order.
					m_nMotionEventIndex = 0;

					// エフェクトは最初に生成を行っておく
					// 連続して使用した場合に数が無いといけないから
					foreach( SelroZa.MotionEventParam cParam in m_cPlayMotionEventData.event_all )
					{
						if( cParam.effect != null ) 
						{
							// One pooled instance is created per effect entry, so an effect listed
							// twice gets two instances and PlayEffectInstance can find an unused
							// one for each firing.
							TimelineControlEffect.CreateEffectInstance( cParam.effect );
						}
					}
				}
			}

			if( m_cPlayMotionEventData != null ) 
			{
				// 一定フレーム毎にモーションイベントを実行
				for( int jj = 0; jj < MOTION_EVENT_FRAME_EXEC_MAX; jj++ )
				{
					// Each call fires at most one event, so the 16 calls let several overdue
					// events fire in one frame. For example, events at 0.1, 0.2 and 0.3 s all fire
					// on a frame that reaches 0.35 s.
					UpdateMotionEvent();
				}
			}
		}

		/// <summary>
		/// ノードを登録する（登録できなかった場合は、とりあえずそのままノードで登録）
		/// </summary>
		private void SetupNode()
		{
			// ノードの登録できる数分を確保
			m_aCharaNodeList = new UnityEngine.Transform[ 19 ];

			// キャラモデルにある全てのノードを取得
			UnityEngine.Transform[] aAllList = m_cCharaTrans.GetComponentsInChildren<UnityEngine.Transform>();

			// 指定のボーンが見つからなかった場合は、とりあえずノードを登録
			for( int ii = 0; ii < m_aCharaNodeList.Length; ii++ )
			{
				// 指定のノードID
				long nHashVal = CharaPartCreator.GetNodeIDToHashValue( (Character.ECHARA_TRANSFORM)ii );

				// ノード名のハッシュ値が一致するモノを探す
				foreach( UnityEngine.Transform cNode in aAllList ) 
				{
					// Each of the 19 slots is matched against every descendant transform,
					// including the root. The first name whose hash equals the slot's node ID
					// wins, and slots with no match stay null.
					long nNodeNameToHashVal = UtilHash.GetStringHash( cNode.name );
					if( nNodeNameToHashVal == nHashVal ) 
					{
						// ボーンが見つかった場合に登録して処理を抜ける
						m_aCharaNodeList[ii] = cNode;
						break;
					}
				}
			}
		}

		/// <summary>
		/// ノードを取得
		/// </summary>
		/// <param name="eNode">ノードインデックス</param>
		public UnityEngine.Transform GetNode( Character.ECHARA_TRANSFORM eNode )
		{
			int i = (int)eNode;
			// Indices outside the 19 slots return null, and so do slots SetupNode left unmatched.
			if( i >= m_aCharaNodeList.Length ) {
				return null;
			}
			if( i < 0 ) {
				return null;
			}
			return m_aCharaNodeList[i];
		}
		
		/// 指定したモーションを再生
		public void PlayMotion( string strAnimationName, float fFadeTime = MOTION_FADE_TIME )
		{
			// モーションイベント用のクリップ情報は初期化
			m_cPlayMotionEventData = null;

			// 再生中のステートを取得
			int nPlayState = 0;
			int hash_state_00 = UnityEngine.Animator.StringToHash( STATE_NAME[0] );

			// If the last sampled state is state 00, the clip goes into state 01; otherwise it
			// goes into 00. Before any sample the hash is 0, so the first motion uses 00.
			if( m_cAnimatorStateInfo.shortNameHash == hash_state_00 ){
				nPlayState = 1;
			}

			// モーション再生指定
			int hash = strAnimationName.GetHashCode();
			// Clip names are compared by string.GetHashCode. If nothing matches, the slot keeps
			// its previous clip and the cross-fade still runs.
			UnityEngine.AnimationClip[] cClips = m_cAnimator.runtimeAnimatorController.animationClips;
			for( int ii = 0; ii < cClips.Length; ii++ )
			{
				if( cClips[ii].name.GetHashCode() == hash )
				{
					// オーバーライド用のクリップに追い出し
					m_cAnimOverrideController[ ANIM_NAME[nPlayState] ] = cClips[ii];
					break;
				}
			}

			// モーションのブレンド再生
			m_cAnimator.CrossFade( STATE_NAME[nPlayState], fFadeTime );
		}

		/// <summary>
		/// 現在のアニメーションを止める
		/// </summary>
		public void StopMotion()
		{
			// 基準姿勢のモーション
			UnityEngine.AnimationClip[] cRefClips = m_cAnimator.runtimeAnimatorController.animationClips;

			// The first stop clip whose name matches a controller clip is loaded into state 00 and
			// played at once, with no fade. If none match, the motion and its events are left
			// untouched.
			System.Collections.Generic.List<UnityEngine.AnimationClip> clipInstances = TimelineCommandCharaMotion.GetStopClips();

			foreach( UnityEngine.AnimationClip clipInstance in clipInstances )
			{
				foreach( UnityEngine.AnimationClip clipRef in cRefClips )
				{
					if( clipInstance.name == clipRef.name )
					{
						// オーバーライド用のクリップに追い出し
						m_cAnimOverrideController[ANIM_NAME[0]] = clipInstance;

						// モーションを再生
						m_cAnimator.Play( STATE_NAME[0] );

						// モーションイベントを停止
						ClearMotionEvent();

						// 処理終了
						return;
					}
				}
			}
		}

		/// <summary>
		/// モーションイベントのデータテーブルの中から引数のハッシュに一致するデータパラメータを検索して返す
		/// </summary>
		/// <param name="nHash">検索対象のハッシュ</param>
		private static SelroZa.MotionEventKunaiData GetMotionEventData( int nHash )
		{
			// Returns the first record whose motion_hash equals nHash; it returns null when the
			// database is unavailable or nothing matches.
			SelroZa.MotionEventKunaiInfo cData = TimelineControlUtil.GetDatabase<SelroZa.MotionEventKunaiInfo>( SelroZa.EDB_ID.eDB_MOTION_EVENT );
			if( cData == null ) {
				return null;
			}

			SelroZa.MotionEventKunaiData cFindData = null;

			// 配列の中からデータハッシュが一致するパラメータを探して返す
			foreach( SelroZa.MotionEventKunaiData cParam in cData.data )
			{
				if( cParam.motion_hash == nHash ) {
					cFindData = cParam;
					break;
				}
			}

			// Stays null when the loop finds no match.
			return cFindData;
		}

		/// <summary>
		/// モーションイベント情報を解除
		/// </summary>
		private void ClearMotionEvent()
		{
			// モーションイベント再生管理用のフラグの配列を破棄
			m_abMotionEventExec = null;

			// モーションイベントパラメータのクリア
			m_cPlayMotionEventData = null;

			// 流れているサウンド情報を破棄
			foreach( UnityEngine.AudioSource cSound in m_acAudioSourceList )
			{
				// Every source is stopped and emptied, so no motion sound outlives a stop.
				cSound.Stop();
				cSound.clip = null;
			}
		}

		/// <summary>
		/// モーションイベントの更新
		/// </summary>
		private void UpdateMotionEvent()
		{
			// 出力フラグのインデックスが範囲外チェック
			if( m_cPlayMotionEventData.event_all.Length <= m_nMotionEventIndex ) {
				// Once every event has fired, nothing more happens until the record is looked up
				// again.
				return;
			}

			SelroZa.MotionEventParam cParam = m_cPlayMotionEventData.event_all[m_nMotionEventIndex];

			// まだ実行していない時のみ処理
			if( !m_abMotionEventExec[m_nMotionEventIndex] ) 
			{			
				// 再生している割合の値を取得
				float fNormalizedTime = m_cAnimatorStateInfo.length * m_cAnimatorStateInfo.normalizedTime;
				// normalizedTime counts completed loops. For a 4 s clip at normalizedTime 2.25,
				// length × normalizedTime is 9 s, and 9 % 4 gives 1 s into the current loop.
				float fClipLength     = m_cAnimatorStateInfo.length;
				float fFrameTime      = fNormalizedTime % fClipLength;
				
				// 設定してある指定フレームを超えていたら実行
				if( cParam.time < fFrameTime )
				{
					// 指定したノード情報に対してイベントを実行
					ExecMotionEvent( cParam );

					// 指定のノード情報を受け取ったので出力終了
					m_abMotionEventExec[m_nMotionEventIndex] = true;
					// The index moves on only after an event fires, so a later event always waits
					// for the earlier ones.
					m_nMotionEventIndex++;
				}
			}
		}

		/// <summary>
		/// モーションイベントを実行
		/// </summary>
		/// <param name="cParam">モーションイベントのパラメータ</param>
		private void ExecMotionEvent( SelroZa.MotionEventParam cParam )
		{
			// エフェクト再生
			if( cParam.effect != null ) 
			{
				// エフェクトを再生
				ExecMotionEvent_Effect( cParam.effect );
			} 
			else if ( cParam.se != null ) 
			{
				// サウンドを再生
				ExecMotionEvent_SE( cParam.se );
			}
		}

		/// <summary>
		/// エフェクトをイベント再生
		/// </summary>
		/// <param name="cEffect">エフェクト情報</param>
		private void ExecMotionEvent_Effect( SelroZa.MotionEventEffect cEffect )
		{
			Effect.EEFFECTID eEffectId = Effect.EEFFECTID.eID_NULL;
			// The effect id is only tested against eID_NULL here; playback itself is keyed by
			// effect_hash.
			SelroZa.EffectInfo[] aEffectInfo = TimelineControlUtil.GetDatabase<SelroZa.EffectMstData>( SelroZa.EDB_ID.eDB_EFFECT ).data;

			// 指定の文字が一致するエフェクトを探す
			for( int ii = 0; ii < aEffectInfo.Length; ii++ )
			{
				if( aEffectInfo[ii].hash == cEffect.effect_hash ) {
					eEffectId = (Effect.EEFFECTID)aEffectInfo[ii].id;
					break;
				}
			}

			// エラー判定
			if( eEffectId == Effect.EEFFECTID.eID_NULL ) {
				// An effect hash that is not in the database is dropped without playing.
				return;
			}

			// 操作キャラのTransform情報を取得
			UnityEngine.Transform cNode = null;
			// eNONE attaches the effect to the whole character; any other node comes from GetNode
			// and is null if SetupNode found no bone for it.
			Character.ECHARA_TRANSFORM eNodeType = CharaPartCreator.GetHashChangeNodeID( cEffect.node_hash );

			if(eNodeType == Character.ECHARA_TRANSFORM.eNONE )
			{
				// キャラ全体に再生
				cNode = m_cCharaTrans;
			}
			else
			{
				// ノードが分かっている場合は指定のノードのtransformを取得
				cNode = GetNode( eNodeType );
			}

			// 再生位置と角度のオフセット
			UnityEngine.Vector3 vOffPos = new UnityEngine.Vector3( cEffect.offset_pos_x, cEffect.offset_pos_y, cEffect.offset_pos_z );
			// The position and rotation offsets are applied in SetEffectTransform, as local or
			// world values depending on the play type.
			UnityEngine.Vector3 vOffRot = new UnityEngine.Vector3( cEffect.offset_rot_x, cEffect.offset_rot_y, cEffect.offset_rot_z );

			// 再生タイプ
			Effect.EEFFECTATTACH ePlayType = (Effect.EEFFECTATTACH)cEffect.play_type;
			
			// エフェクトの再生			
			TimelineControlEffect.PlayEffectInstance( cEffect.effect_hash, ePlayType, this, cNode, ref vOffPos, ref vOffRot );
		}

		/// <summary>
		/// サウンドをイベント再生
		/// </summary>
		/// <param name="cSE">サウンド情報</param>
		private void ExecMotionEvent_SE( SelroZa.MotionEventSE cSE )
		{
			// The SE database is scanned for a file name whose hash equals se_hash; the first
			// match is used.
			SelroZa.SoundSEInfoMstd cMstd = TimelineControlUtil.GetDatabase<SelroZa.SoundSEInfoMstd>( SelroZa.EDB_ID.eDB_SOUND_SE );
			string strFileName = string.Empty;

			// 指定の文字が一致するファイル名を探す
			foreach( SelroZa.SoundSEInfo cData in cMstd.data ) 
			{
			 	// 対象のファイル名が見つかった時
				if( UtilHash.GetStringHash( cData.filename ) == cSE.se_hash ) 
				{
					strFileName = cData.filename;
					break;
				}
			}
			
			// ファイル名が登録できて、再生可能な状態のものは再生を行う
			if( !string.IsNullOrEmpty( strFileName ) )
			{
				// SEのファイルパスを生成
				string strSoundPath = "sound/se/common/" + strFileName;
				// The path is a Resources path under the common SE folder.
				PlayNewSound( ref strSoundPath );
			}
			// 登録した文字列が見つからなかったログを出力
			else 
			{
				// Only the hash is logged, because no file name was found for it.
				UnityEngine.Debug.LogWarningFormat( "[SOUND]再生されませんでした。{0}", cSE.se_hash );
			}
		}

		/// <summary>
		/// サウンドの再生を行う
		/// </summary>
		/// <param name="strFileName">再生する音情報</param>
		private void PlayNewSound( ref string strFileName )
		{   
			// サウンドファイルの存在チェック
			UnityEngine.AudioClip cSoundItem = UnityEngine.Resources.Load(strFileName) as UnityEngine.AudioClip;
			// A missing resource returns before the index advances, so no source slot is used up.
			if( cSoundItem == null ) {
				return;
			}

			// 音を流す管理用のAudiioSourceを登録
			m_acAudioSourceList[m_nPlaySoundIndex].clip = cSoundItem;
			// Assigning the clip and calling Play cuts off whatever that source was playing.
			m_acAudioSourceList[m_nPlaySoundIndex].Play();

			// 消費したサウンドの判定を飛ばす
			m_nPlaySoundIndex++;

			// サウンドの再生が変わるタイミングに出力を戻す
			if( m_acAudioSourceList.Length <= m_nPlaySoundIndex ) {
				// The index wraps after ten sounds, so the eleventh reuses the first source.
				m_nPlaySoundIndex = 0;
			}
		}

		/// <summary>
		/// SkinnedMeshRenderer の取得
		/// </summary>
		public UnityEngine.SkinnedMeshRenderer GetSkinnedMesh()
		{
			// Null when Start found no SkinnedMeshRenderer under the character.
			return m_cSkinnedMeshRenderer;
		}
	}
}
