/*
 * Drives one audio channel. Setup creates a child GameObject with an AudioSource under a given
 * parent. A Play method loads a clip and per-id settings from the BGM or SE table, then only arms
 * a fade-in and a request flag. The per-frame Update starts the source, ramps the volume, runs
 * fade-outs begun by Stop, and releases the channel when a fade-out ends or a non-looping clip
 * finishes. For 3D sound effects Update also moves the child to a followed Transform or a fixed
 * position.
 */
using UnityEngine;


public class SoundObject
{
	enum ESOUNDFADE
	{
		eNON = 0,

		eIN,
		eOUT
	};

	public enum ESOUNDTYPE
	{
		eTYPE_BGM = 0,
		eTYPE_SE
	};

	private const string SOUNDOBJ_NAME = "[no]";

	// サウンドの広がり
	private const float SOUND_SPREAD = 180.0f;
	// 例外
	private const int BGMID_NONE = -1;
	/// <summary>
	/// -1 in m_nBGMID or m_nSEID marks a channel with no sound assigned; Update writes it back
	/// whenever the channel is released.
	/// </summary>
	private const int SEID_NONE = -1;

	public const int DELETE_PRIORITY_MAX = 100;


	private GameObject	m_cGameObject = null;
	private AudioSource m_cAudioSource = null;
	private ESOUNDTYPE	m_eSoundType = ESOUNDTYPE.eTYPE_SE;
	private Vector3		m_vCreatePos = GlobalParam.vZero;
	/// <summary>
	/// This flag only decides whether Update repositions the child each frame; the audible 3D blend
	/// comes from the table's b3d flag.
	/// </summary>
	private bool		m_bSound3D = false;
	private Transform	m_cTrace = null;
	private float		m_fVolumeMax = 0.25f;
	private float		m_fVolumeMaxRate = 1.0f;
	private float		m_fFadeTime = 0.0f;
	/// <summary>
	/// Despite its name, this field holds the fade duration in seconds, not a start time.
	/// </summary>
	private float		m_fFadeStartTime = 0.0f;
	private int			m_nHandleID = -1;
	private int			m_nBGMID = BGMID_NONE;
	private int			m_nSEID = SEID_NONE;
	/// <summary>
	/// Set by each Play method and cleared only when Update actually starts the source, so while it
	/// is set the play is still pending.
	/// </summary>
	private bool		m_bPlayRequest = false;
	private ESOUNDFADE	m_eFadeType = ESOUNDFADE.eNON;
	private int			m_nDeletePriority = DELETE_PRIORITY_MAX;

	private float		m_fPauseTime = 0.0f;
	private bool		m_bPause = false;

	private bool		m_bPlaying = false;


	public SoundObject() : base()
	{
	}

	public int GetBGMID()
	{
		return m_nBGMID;
	}

	public int GetSEID()
	{
		return m_nSEID;
	}

	// 初期化
	public void Init()
	{
		m_cGameObject = null;
		m_cAudioSource = null;
		m_fFadeTime = 0.0f;
		m_fFadeStartTime = 0.0f;
		m_eFadeType = ESOUNDFADE.eNON;
	}

	// セットアップ
	public void Setup(GameObject cGameObj, ESOUNDTYPE eType, UnityEngine.Audio.AudioMixerGroup cAudioMixerGroup)
	{
		// With a null parent no source is created, so the Play methods return -1 and Update
		// returns false for this object.
		if(cGameObj != null)
		{
			m_cGameObject = new GameObject();
			if(m_cGameObject != null)
			{
				m_cGameObject.name = SOUNDOBJ_NAME;
				m_cGameObject.transform.parent = cGameObj.transform;

				if(m_cAudioSource == null)
				{
					m_cAudioSource = m_cGameObject.AddComponent<AudioSource>();
					m_cAudioSource.playOnAwake = false;
					m_cAudioSource.outputAudioMixerGroup = cAudioMixerGroup;
				}			
			}
		}
		

		// サウンドタイプ
		m_eSoundType = eType;
	}

	// 更新
	public bool Update()
	{
		// Returns false only when there is no source or the channel is released this frame. An
		// idle channel with no clip returns true untouched, and so does a paused one.
		if(m_cAudioSource == null)
		{
			return false;
		}

		if(m_cAudioSource.clip == null)
		{
			return true;
		}

		if(m_bPause)
		{
			return true;
		}

		bool bActive = true;

		// フェード
		if(m_eFadeType != ESOUNDFADE.eNON)
		{
			m_fFadeTime += GlobalParam.s_RealDeltaTime;

			// A fade ends once the elapsed time passes the duration; with a duration of 0 that
			// happens on the first tick.
			bool bEndFade = (m_fFadeTime > m_fFadeStartTime);

			if(m_eFadeType == ESOUNDFADE.eIN)	// フェードイン
			{
				// Volume ramps linearly. For example, with m_fVolumeMax 0.5 and a 2 s fade, after
				// 0.5 s the volume is 0.5/2*0.5 = 0.125.
				m_cAudioSource.volume = CalcVolume();

				// Every Play call arms a fade-in, even one of 0 s. So this branch is where the
				// clip actually starts, on the first Update after the request.
				if(!m_cAudioSource.isPlaying)	// 演奏されていない場合
				{
					// リクエスト解除
					m_bPlayRequest = false;

					// クリップを使用していれば再生
					if(m_cAudioSource.clip != null)
					{
						m_cAudioSource.time = 0.0f;

						m_cAudioSource.mute = false;
						m_cAudioSource.Play();
						m_bPlaying = true;
					}
				}
			}
			else if(m_eFadeType == ESOUNDFADE.eOUT)	// フェードアウト
			{
				// The fade-out mirrors the ramp. With max 0.5, a 1 s duration and 0.25 s elapsed,
				// the volume is 0.5 - 0.125 = 0.375.
				m_cAudioSource.volume = m_fVolumeMax-CalcVolume();

				// If the source has already stopped when the fade ends, this branch is skipped and
				// the clip stays set. The next Update's idle branch then releases it.
				if((bEndFade) && (m_cAudioSource.isPlaying))
				{
					if(m_eSoundType == ESOUNDTYPE.eTYPE_BGM)
					{
						m_nBGMID = BGMID_NONE;
					}
					else if(m_eSoundType == ESOUNDTYPE.eTYPE_SE)
					{
						m_nSEID = SEID_NONE;
					}
				
					m_cAudioSource.Stop();
					m_cAudioSource.clip = null;
					m_bPlaying = false;

					m_cGameObject.name = SOUNDOBJ_NAME;

					m_nDeletePriority = DELETE_PRIORITY_MAX;

					bActive = false;
				}
			}

			// Clearing the fade state hands later frames to the else branch, which watches for the
			// clip to end.
			if(bEndFade)
			{
				m_fFadeTime = 0.0f;
				m_fFadeStartTime = 0.0f;
				m_eFadeType = ESOUNDFADE.eNON;
			}
		}
		else
		{
			// クリップを使用していて、演奏されていない場合
			if( (m_cAudioSource.clip != null)
				&& (!m_cAudioSource.isPlaying) )
			{
				// A non-looping clip that has ended is released here; a looping clip keeps
				// isPlaying true and stays.
				if(m_eSoundType == ESOUNDTYPE.eTYPE_BGM)
				{
					m_nBGMID = BGMID_NONE;
				}
				else if(m_eSoundType == ESOUNDTYPE.eTYPE_SE)
				{
					m_nSEID = SEID_NONE;
				}
				m_cAudioSource.clip = null;
				m_bPlaying = false;

				m_nDeletePriority = DELETE_PRIORITY_MAX;

				m_cAudioSource.Stop();

				m_bSound3D = false;
				bActive = false;
			}
		}

		// 位置
		if( (m_bSound3D)
			&& (m_eSoundType == ESOUNDTYPE.eTYPE_SE) )
		{
			if(m_cTrace != null)
			{
				m_cGameObject.transform.position = m_cTrace.position;
			}
			else
			{
				m_cGameObject.transform.position = m_vCreatePos;
			}
		}

		return bActive;
	}

	// 音量位置算出
	private float CalcVolume()
	{
		// Returns the elapsed fraction of the fade times m_fVolumeMax; a zero or negative duration
		// gives full volume at once.
		if(m_fFadeStartTime > 0.0f)
		{			
			return (m_fFadeTime/m_fFadeStartTime) * m_fVolumeMax;
		}
		return m_fVolumeMax;
	}
	public int GetHandleID()
	{
		return m_nHandleID;
	}



	/// <summary>
	/// Returns the given handle, or -1 if the clip is null, there is no source or the BGM table is
	/// not loaded. The clip starts on the next Update.
	/// </summary>
	public int PlayBGM(int nBGMID, AudioClip cAudioClip, int nHandleID, float fFadeIn)
	{
		if(cAudioClip == null)
		{
			return -1;
		}
		if(m_cAudioSource == null)
		{
			return -1;
		}

		if(DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_SOUND_BGM) == false)
		{
			return -1;
		}


		// BGM音量
		m_fVolumeMax = SoundManager.GetOptionVolumeBGM();
		// The rate resets to 1, so an id with no table row plays at the plain option volume and
		// keeps the previous loop and 3D settings.
		m_fVolumeMaxRate = 1.0f;

		// 読込＆参照
		m_cAudioSource.clip = cAudioClip;
		SelroZa.SoundBGMInfo[] eArray = DatabaseManager.s_cSoundBGM.data;
		for (int i = 0; i < eArray.Length; ++i)
		{ 
			if(eArray[i].id == nBGMID)
			{
				// 設定
				m_cAudioSource.spatialBlend = (eArray[i].b3d==true) ? 1.0f : 0.0f; // 3D
				m_cAudioSource.loop = eArray[i].loop;
				m_fVolumeMaxRate = eArray[i].max_volume;
				break;
			}
		}


		m_fVolumeMax *= m_fVolumeMaxRate;

		// ドップラー効果がかかる速さ
		m_cAudioSource.dopplerLevel = 0.0f;
		// volume
		m_cAudioSource.volume = m_fVolumeMax;
		// 再生時間
		m_cAudioSource.timeSamples = 0;

		// 再生リクエスト
		m_bPlayRequest = true;

		// フェードイン設定
		SetFadeTime(fFadeIn, ESOUNDFADE.eIN);

		// ハンドルID
		m_nHandleID = nHandleID;

		// ポーズ
		m_bPause = false;

		// BGMID
		m_nBGMID = nBGMID;

		return nHandleID;
	}

	/// <summary>
	/// The three PlaySE overloads share the table lookup and the volume math and differ only in
	/// placement. This one follows cTrace, and moves each frame only when cTrace is non-null.
	/// </summary>
	public int PlaySE(int nSEID, AudioClip cAudioClip, int nHandleID, float fFadeIn, Transform cTrace)
	{
		// サウンドオブジェクト再生
		if(m_cAudioSource != null)
		{
			m_fVolumeMax = SoundManager.GetOptionVolumeSE();

			// 読込
			m_cAudioSource.clip = cAudioClip;
			SelroZa.SoundSEInfo[] eArray = DatabaseManager.s_cSoundSE.data;
			for (int i = 0; i < eArray.Length; ++i)
			{ 
				if(eArray[i].id == nSEID)
				{
					// 設定
					m_cAudioSource.spatialBlend = (eArray[i].b3d==true) ? 1.0f : 0.0f; // 3D
					m_cAudioSource.loop = eArray[i].loop;
					m_cAudioSource.spread = SOUND_SPREAD;
					m_cAudioSource.minDistance = eArray[i].min_dist;
					m_cAudioSource.maxDistance = eArray[i].max_dist;
					m_fVolumeMaxRate = eArray[i].max_volume;

					// The row's delete priority stays in place until a release resets it to
					// DELETE_PRIORITY_MAX.
					m_nDeletePriority = eArray[i].delete_priority;
					break;
				}
			}
			m_fVolumeMax *= m_fVolumeMaxRate;

			m_cAudioSource.volume = m_fVolumeMax;

			m_cTrace = cTrace;
			m_bSound3D = (m_cTrace != null);

			if(m_cTrace != null)
			{
				m_cGameObject.transform.position = m_cTrace.position;
			}

			// フェードイン設定
			SetFadeTime(fFadeIn, ESOUNDFADE.eIN);

			// ハンドルID
			m_nHandleID = nHandleID;

			// 再生リクエスト
			m_bPlayRequest = true;

			// ポーズ
			m_bPause = false;

			// SEID
			m_nSEID = nSEID;

			return nHandleID;
		}

		return -1;
	}

	public int PlaySE(int nSEID, AudioClip cAudioClip, int nHandleID, float fFadeIn, Vector3 vCreatePos)
	{
		// サウンドオブジェクト再生
		if(m_cAudioSource != null)
		{
			m_fVolumeMax = SoundManager.GetOptionVolumeSE();

			// 読込
			m_cAudioSource.clip = cAudioClip;
			SelroZa.SoundSEInfo[] eArray = DatabaseManager.s_cSoundSE.data;
			for (int i = 0; i < eArray.Length; ++i)
			{ 
				if(eArray[i].id == nSEID)
				{
					// 設定
					m_cAudioSource.spatialBlend = (eArray[i].b3d==true) ? 1.0f : 0.0f; // 3D
					m_cAudioSource.loop = eArray[i].loop;
					m_cAudioSource.spread = SOUND_SPREAD;
					m_cAudioSource.minDistance = eArray[i].min_dist;
					m_cAudioSource.maxDistance = eArray[i].max_dist;
					m_fVolumeMaxRate = eArray[i].max_volume;

					m_nDeletePriority = eArray[i].delete_priority;
					break;
				}
			}
			m_fVolumeMax *= m_fVolumeMaxRate;

			m_cAudioSource.volume = m_fVolumeMax;

			m_cTrace = null;

			m_vCreatePos = vCreatePos;
			m_cGameObject.transform.position = m_vCreatePos;
			m_bSound3D = true;

			// フェードイン設定
			SetFadeTime(fFadeIn, ESOUNDFADE.eIN);

			// ハンドルID
			m_nHandleID = nHandleID;

			// 再生リクエスト
			m_bPlayRequest = true;

			// ポーズ
			m_bPause = false;

			// SEID
			m_nSEID = nSEID;

			return nHandleID;
		}

		return -1;
	}
	
	public int PlaySE(int nSEID, AudioClip cAudioClip, int nHandleID, float fFadeIn)
	{
		// サウンドオブジェクト再生
		if(m_cAudioSource != null)
		{
			m_fVolumeMax = SoundManager.GetOptionVolumeSE();

			// 読込
			m_cAudioSource.clip = cAudioClip;
			SelroZa.SoundSEInfo[] eArray = DatabaseManager.s_cSoundSE.data;
			for (int i = 0; i < eArray.Length; ++i)
			{ 
				if(eArray[i].id == nSEID)
				{
					// 設定
					m_cAudioSource.spatialBlend = (eArray[i].b3d==true) ? 1.0f : 0.0f; // 3D
					m_cAudioSource.loop = eArray[i].loop;
					m_cAudioSource.spread = SOUND_SPREAD;
					m_cAudioSource.minDistance = eArray[i].min_dist;
					m_cAudioSource.maxDistance = eArray[i].max_dist;
					m_fVolumeMaxRate = eArray[i].max_volume;

					m_nDeletePriority = eArray[i].delete_priority;
					break;
				}
			}
			m_fVolumeMax *= m_fVolumeMaxRate;

			m_cAudioSource.volume = m_fVolumeMax;

			m_cTrace = null;
			m_bSound3D = false;

			// フェードイン設定
			SetFadeTime(fFadeIn, ESOUNDFADE.eIN);

			// ハンドルID
			m_nHandleID = nHandleID;

			// 再生リクエスト
			m_bPlayRequest = true;

			// ポーズ
			m_bPause = false;

			// SEID
			m_nSEID = nSEID;

			return nHandleID;
		}

		return -1;
	}


	/// <summary>
	/// Starts a fade-out that Update runs, and lifts any pause so Update can process it. If a
	/// fade-out is already running, the new duration is capped at the time spent so far. For
	/// example, 0.3 s into a fade, Stop(2) fades over 0.3 s, starting again from m_fVolumeMax.
	/// </summary>
	public void Stop(float fFadeOut)
	{
		if(m_eFadeType == ESOUNDFADE.eOUT)
		{
			fFadeOut = Mathf.Min(fFadeOut, m_fFadeTime);		// フェードアウト済みの時間を上限にする
		}

		SetFadeTime(fFadeOut, ESOUNDFADE.eOUT);

		// ポーズ解除
		m_bPause = false;
	}
	public bool IsStop()
	{
		if(m_cAudioSource != null)
		{
			return !m_cAudioSource.isPlaying;
		}
		return false;
	}
	public bool IsPlaying()
	{
		if((m_cAudioSource != null) && (m_cAudioSource.isPlaying))
		{
			return true;
		}
		
		return false;
	}
	public bool IsPlayRequest()
	{
		return m_bPlayRequest;
	}

	private void SetFadeTime(float fFadeIn, ESOUNDFADE eType)
	{
		m_fFadeTime = 0.0f;
		m_fFadeStartTime = fFadeIn;
		m_eFadeType = eType;
	}
	
	public ESOUNDTYPE GetSoundType()
	{
		return m_eSoundType;
	}
	/// <summary>
	/// Reapplies the option volume after a settings change, and BGM keeps its table rate. Any fade
	/// in progress overwrites this volume on the next Update.
	/// </summary>
	public void SetupOptionVolume()
	{
		if(m_cAudioSource != null)
		{
			if(m_eSoundType == ESOUNDTYPE.eTYPE_SE)
			{
				m_fVolumeMax = SoundManager.GetOptionVolumeSE();
				m_cAudioSource.volume = m_fVolumeMax;
			}
			else if(m_eSoundType == ESOUNDTYPE.eTYPE_BGM)
			{
				m_fVolumeMax = SoundManager.GetOptionVolumeBGM() * m_fVolumeMaxRate;
				m_cAudioSource.volume = m_fVolumeMax;
			}
		}
	}
	
	/// <summary>
	/// Restarts the clip and seeks to the saved time only when that time lies within the clip.
	/// Otherwise it only clears the pause, and Update then releases the stopped channel.
	/// </summary>
	public void Resume()
	{
		if(m_bPause)
		{
			if( (m_cAudioSource.clip != null)
				&& (m_cAudioSource.clip.length > m_fPauseTime) )
			{
				// 再生開始
				m_cAudioSource.time = 0.0f;
				m_cAudioSource.Play();

				// S指定
				m_cAudioSource.time = m_fPauseTime;
			}

			// 中断再生時間
			m_fPauseTime = 0;

			m_bPause = false;
		}

	}

	/// <summary>
	/// Works only after Update has started playback. It stops the source rather than pausing it, so
	/// Resume has to restart it.
	/// </summary>
	public void Pause()
	{
		if(m_bPlaying)
		{
			// 中断再生時間記録
			m_fPauseTime = m_cAudioSource.time;

			// 停止
			m_cAudioSource.Stop();

			m_bPause = true;
		}

	}

	public int GetDeletePriority()
	{
		return m_nDeletePriority;
	}

	// 再生時間を0-1で取得する（アニメイベント向け）
	public float GetNormalizeTime()
	{
		// 停止中orスタンバイ情報が残っている時
		if (IsStop() && !IsPlayRequest())
		{
			return 1.0f;
		}
		// 再生待機中
		else if (IsPlayRequest())
		{
			return 0.0f;
		}
		else
		{
			// Example: a 4 s clip at time 1 s gives 0.25.
			return Mathf.InverseLerp(0.0f,m_cAudioSource.clip.length, m_cAudioSource.time);
		}
	}
}
