/*
 * Wraps a legacy Animation component for a UI part. Setup records the component's transform and
 * wrap mode and the name and string hash of each clip, then marks the wrapper as existing. Play
 * stops the component, starts a named clip at once from a given time and keeps its AnimationState,
 * which SetAnimTime, SetAnimSpeed, IsStop, GetLength and UpdateRealtimeAnimation then act on. For
 * realtime play, UpdateRealtimeAnimation must be called repeatedly to move the clip forward. The
 * Contains overloads match a clip name, optionally together with the attached transform or its
 * name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// パーツアニメーションクラス.
/// </summary>
public class UIPartsAnimation
{
	/// <summary>
	/// Set true only by a Setup call given a non-null Animation, and never cleared.
	/// </summary>
	private bool m_bExist = false;

	/// <summary>
	/// アニメーションクリップデータ構造体.
	/// </summary>
	public struct AnimationClipData{
		public int m_nHashCode;	// ハッシュコード.
		public string m_strClipName;	// クリップ名.
	}

	private bool m_bLoop = false;	// ループするか.
	private bool m_bActive = false;	// アクティブか.	
	private bool m_bRealtime = false;// リアルタイム用のアニメーションか.
	private Transform m_cAttachTrans;// アタッチされているTransform.
	private Animation m_cAnimation;	 // アニメーション.
	private AnimationState m_cAnimationState;	// アニメーションステート.
	/// <summary>
	/// Contains compares the hash first and then the full name, so a hash collision alone never
	/// gives a match.
	/// </summary>
	private List<AnimationClipData> m_lstAnimationClipDataList = new List<AnimationClipData> ();	// アニメーションクリップリスト.

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="cAnimation">アニメーション</param>
	public void Setup(Animation cAnimation)
	{
		m_cAnimation = cAnimation;

		// On null, the other fields keep their previous values and m_bExist is not set.
		if (m_cAnimation == null) {
			return;
		}
		m_cAttachTrans = cAnimation.transform;

		// ループ設定.
		m_bLoop = cAnimation.wrapMode == WrapMode.Loop;

		// 各種設定.
		m_bActive = false;
		// Cleared so that calling Setup again does not duplicate clip entries.
		m_lstAnimationClipDataList.Clear ();

		// アニメーションステート取得.
		foreach(AnimationState cAnimState in cAnimation){
			if(cAnimState == null){
				continue;
			}

			AnimationClipData cAnimationClipData;
			cAnimationClipData = new AnimationClipData();

			cAnimationClipData.m_strClipName = cAnimState.clip.name;
			cAnimationClipData.m_nHashCode = cAnimationClipData.m_strClipName.GetHashCode ();
		
			m_lstAnimationClipDataList.Add (cAnimationClipData);
		}

		// No clip is current until Play succeeds.
		m_cAnimationState = null;
		m_bExist = true;
	}

	/// <summary>
	/// アニメーションステートの更新.
	/// </summary>
	public void UpdateRealtimeAnimation ()
	{
		if (m_cAnimationState == null)
			return;
		if (!m_bRealtime)
			return;
		// A non-looping clip whose time has passed its length is left as it is.
		if (!m_bLoop && IsStop ())
			return;

		// アニメーション.
		m_cAnimationState.time += GlobalParam.s_RealDeltaTime;

		if (!m_bLoop)
			return;
		// Example: with length 1.0 and time 1.01 the time is reset to 0, so the 0.01 overshoot is
		// dropped.
		if (m_cAnimationState.length < m_cAnimationState.time) 
		{

			// ループ設定.
			m_cAnimationState.time = 0;
		}
	}

	/// <summary>
	/// アニメーション再生.
	/// </summary>
	/// <param name="strAnimName">アニメーションネーム</param>
	/// <param name="fTime">再生開始時間</param>
	/// <param name="bRealtimeAnim">リアルタイムアニメーションか</param>
	/// <returns>成功かどうか</returns>
	public bool Play(string strAnimName,float fTime,bool bRealtimeAnim){
		if (m_cAnimation == null) {
			Debug.LogError ("【UIERROR】Animationがアタッチされていません。");
			return false;
		}
		// Stopping first means the named clip plays alone.
		m_cAnimation.Stop ();

		// If this returns null, m_cAnimationState becomes null, later calls treat the part as
		// stopped, and Play returns false.
		m_cAnimationState = m_cAnimation.PlayQueued (strAnimName, QueueMode.PlayNow);
		if (m_cAnimationState != null) {
			m_cAnimationState.time = fTime;
			m_bActive = true;

			m_bRealtime = bRealtimeAnim;
			m_bLoop = m_cAnimationState.wrapMode == WrapMode.Loop;
		}


		return m_cAnimationState != null;
	}

	/// <summary>
	/// アニメーション時間設定.
	/// </summary>
	/// <param name="fTime">アニメーション設定</param>
	public void SetAnimTime(float fTime){
		if (m_cAnimationState == null) {
			return;
		}

		// Restarts the current clip from the new time through Play, which also turns realtime mode
		// off.
		Play (m_cAnimationState.clip.name, fTime, false);
	}

	/// <summary>
	/// アニメーション速度設定.
	/// </summary>
	/// <param name="fSpeed">設定速度.</param>
	public void SetAnimSpeed(float fSpeed){
		if (m_cAnimationState == null) {
			return;
		}
		// Affects only the current state.
		m_cAnimationState.speed = fSpeed;
	}

	/// <summary>
	/// アニメーション終了.
	/// </summary>
	public void Stop(){
		if (m_cAnimation == null) {
			Debug.LogError ("【UIERROR】Animationがアタッチされていません。");
			return;
		}
		m_cAnimation.Stop ();

		// Together with the null state, this makes IsStop return true and UpdateRealtimeAnimation
		// do nothing.
		m_bActive = false;
		m_bRealtime = false;
		m_cAnimationState = null;
	}

	/// <summary>
	/// アニメーション停止中かチェック.
	/// </summary>
	/// <returns><c>true</c>,停止中,<c>false</c>再生中.</returns>
	public bool IsStop(){
		if (m_cAnimationState == null) {
			return true;
		}

		// Example: with length 2, a time of 2 still counts as playing, while 2.1 counts as
		// stopped.
		if (m_bActive && m_cAnimationState.length >= m_cAnimationState.time) {
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// 再生時間の長さを返します.
	/// </summary>
	/// <returns>再生時間の長さ.</returns>
	public float GetLength(){
		if (m_cAnimationState == null) {
			// -1 means there is no current clip, since real lengths are not negative.
			return -1;
		}

		return m_cAnimationState.length;
	}

	/// <summary>
	/// アニメーション名が含まれているかチェック.
	/// </summary>
	/// <returns><c>true</c>,含まれている,<c>false</c>含まれていない.</returns>
	/// <param name="strAnimName">アニメーション名</param>
	public bool Contains(string strAnimName){
		// strAnimName must not be null, because GetHashCode is called on it.
		int nHashCode = strAnimName.GetHashCode ();
		for (int i = 0; i < m_lstAnimationClipDataList.Count; ++i) {
			if (m_lstAnimationClipDataList [i].m_nHashCode == nHashCode) {
				if (m_lstAnimationClipDataList [i].m_strClipName == strAnimName) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Transformが含まれているかチェック.
	/// </summary>
	/// <returns><c>true</c>,もっている,<c>false</c>もっていない.</returns>
	/// <param name="cAttachTrans">アタッチされているTransform</param>
	/// <param name="strAnimName">アニメーション名</param>
	public bool Contains(ref Transform cAttachTrans,string strAnimName){

		if (cAttachTrans == m_cAttachTrans && Contains (strAnimName)) 
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Transformが含まれているかチェック.
	/// </summary>
	/// <returns><c>true</c>,もっている,<c>false</c>もっていない.</returns>
	/// <param name="strAttachName">アタッチされたTransformネーム</param>
	/// <param name="strAnimName">アニメーション名</param>
	public bool Contains(ref string strAttachName,string strAnimName){

		// Needs an earlier Setup with a non-null Animation, since m_cAttachTrans is read here.
		if (strAttachName == m_cAttachTrans.name && Contains (strAnimName)) 
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// アニメーション有効化.
	/// </summary>
	/// <param name="bEnable">If set to <c>true</c> b enable.</param>
	public void SetEnable(bool bEnable){
		if (m_cAnimation == null) {
			Debug.LogError ("【UIERROR】Animationがアタッチされていません。");
			return;
		}

		// Changes only the component's enabled flag and leaves the stored state and flags
		// unchanged.
		m_cAnimation.enabled = bEnable;
	}

	/// <summary>
	/// アニメーションを取得.
	/// </summary>
	/// <returns>The animation.</returns>
	public Animation GetAnimation(){
		return m_cAnimation;
	}
	public AnimationClipData[] GetAnimationClipDataList(){
		// Returns a new array, so changes to it do not reach the internal list.
		return m_lstAnimationClipDataList.ToArray ();
	}
	
	/// <summary>
	/// 存在しているかチェック.
	/// </summary>
	/// <returns>The exist.</returns>
	public bool IsExist()
	{
		return m_bExist;
	}
}
