/*
 * Builds and manages the track panel of a timeline editor: a list of actor tracks, each owning
 * behaviour tracks whose keys are kept sorted by time. Every track gets two UI rows, a name row in
 * the left column and a key row in the right column, and RefreshLayout stacks them with each actor
 * followed by its behaviours. AddTrack registers a new actor with the control for its command type
 * and focuses it; a behaviour track is attached under the focused actor and gets a first key
 * filled from the actor's current transform or the selected command. The focused track and key
 * live in static fields so ReleaseFocus can be called without an instance; Awake and OnDestroy set
 * and clear that instance. SetPlayableTime resizes key rows and re-places keys, and Play and Stop
 * are forwarded to every key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LANROLIA
{
	/// <summary>
	/// タイムラインのトラック一覧（左にトラック名、右にキーを並べる）
	/// </summary>
	public class TimelineTrackAxis : MonoBehaviour
	{
		/// <summary>
		/// トラック名を並べる親
		/// </summary>
		[SerializeField]
		private RectTransform m_cTrackListContentsTrans = null;
		/// <summary>
		/// キーの行を並べる親（時間軸と一緒に横スクロールする）
		/// </summary>
		[SerializeField]
		private RectTransform m_cTrackKeyContentsTrans = null;
		/// <summary>
		/// トラック名の行のテンプレート
		/// </summary>
		[SerializeField]
		private GameObject m_cTrackNodeBase = null;
		/// <summary>
		/// キーの行のテンプレート
		/// </summary>
		[SerializeField]
		private GameObject m_cTrackKeyLineBase = null;
		/// <summary>
		/// キーのテンプレート（TimelineAnimationKey）
		/// </summary>
		[SerializeField]
		private GameObject m_cKeyBase = null;
		/// <summary>
		/// マウスを乗せたキーの情報表示
		/// </summary>
		[SerializeField]
		private Text m_cKeyInfoText = null;

		//------------------------------------------------------------------------------

		private static TimelineTrackAxis s_cThis = null;
		/// <summary>
		/// Set together with s_cThis in Awake and cleared in OnDestroy; ReleaseFocus checks this
		/// flag before using s_cThis.
		/// </summary>
		private static bool s_bSelf = false;

		/// <summary>
		/// 選択中のトラック
		/// </summary>
		private static TrackBaseData s_cFocusTrack = null;
		/// <summary>
		/// 選択中のキー
		/// </summary>
		private static TimelineAnimationKey s_cFocusKey = null;

		/// <summary>
		/// アクタートラックのリスト
		/// </summary>
		private List<TrackActorData> m_lstActorTrackList = new List<TrackActorData>();

		/// <summary>
		/// 最後に割り当てたトラックID
		/// </summary>
		private int m_nLastTrackId = 0;

		//------------------------------------------------------------------------------

		void Awake()
		{
			// If several instances wake, the last one becomes the static instance.
			s_cThis = this;
			s_bSelf = s_cThis != null;
		}

		void Start()
		{
			// Templates stay hidden; each clone is activated explicitly after Instantiate.
			m_cTrackNodeBase.SetActive(false);
			m_cTrackKeyLineBase.SetActive(false);
			m_cKeyBase.SetActive(false);
		}

		void OnDestroy()
		{
			// Clears the statics so no destroyed track or key stays referenced.
			s_cThis = null;
			s_bSelf = false;
			s_cFocusTrack = null;
			s_cFocusKey = null;
		}

		//------------------------------------------------------------------------------
		/// <summary>
		/// アクタートラックのリスト取得
		/// </summary>
		public List<TrackActorData> GetActorTrackList()
		{
			return m_lstActorTrackList;
		}

		/// <summary>
		/// 指定コマンドのアクタートラック名を返す
		/// </summary>
		public string[] GetActorTrackNames(ECOMMAND_TYPE eType)
		{
			// Returns names in list order, and an empty array when no actor has this command type.
			List<string> lstNames = new List<string>();
			foreach (TrackActorData cActor in m_lstActorTrackList)
			{
				if (cActor.m_eCommandType == eType)
				{
					lstNames.Add(cActor.m_strTrackName);
				}
			}
			return lstNames.ToArray();
		}

		/// <summary>
		/// まだ無いアクタートラックか
		/// </summary>
		public bool IsNewActorTrack(SubCommandData cSubCommand)
		{
			foreach (TrackActorData cActor in m_lstActorTrackList)
			{
				// An actor is identified by command type plus m_strOriginalTrackName, the
				// sub-command's display name, not by the track name given in AddTrack.
				if (cActor.m_eCommandType == cSubCommand.m_eCommandType && cActor.m_strOriginalTrackName == cSubCommand.m_strDisplayName)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// アクターにまだ無い挙動トラックか
		/// </summary>
		public bool IsNewBehaviourTrack(TrackActorData cActor, SubCommandData cSubCommand)
		{
			foreach (TrackBehaviourData cBehaviour in cActor.m_lstBehaviourTrackList)
			{
				// Behaviour tracks are matched on m_strTrackName against the sub-command's display
				// name.
				if (cBehaviour.m_strTrackName == cSubCommand.m_strDisplayName)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 選択中のトラック取得
		/// </summary>
		public TrackBaseData GetFocusTrack()
		{
			return s_cFocusTrack;
		}

		/// <summary>
		/// 選択解除
		/// </summary>
		public static void ReleaseFocus()
		{
			if (!s_bSelf)
			{
				return;
			}
			s_cThis.SetFocusTrack(null);
			s_cThis.SetFocusKey(null);
		}

		//------------------------------------------------------------------------------
		/// <summary>
		/// トラック追加
		/// 挙動トラックは選択中のアクタートラックの下に作り、最初のキーを打つ
		/// </summary>
		public void AddTrack(SubCommandData cSubCommand, string strTrackName, bool bBehaviour, float fTime)
		{
			if (bBehaviour)
			{
				// A behaviour track needs a focused actor; if nothing or a behaviour track is
				// focused, nothing is created and the layout is left unchanged.
				TrackActorData cActor = s_cFocusTrack as TrackActorData;
				if (cActor == null)
				{
					return;
				}

				TrackBehaviourData cBehaviour = new TrackBehaviourData();
				SetupTrackData(cBehaviour, cSubCommand, strTrackName, true);
				cBehaviour.m_cActorTrack = cActor;
				cActor.m_lstBehaviourTrackList.Add(cBehaviour);

				CreateTrackNode(cBehaviour);
				// The new behaviour track starts with one key at fTime.
				AddKey(cBehaviour, fTime);
			}
			else
			{
				TrackActorData cActor = new TrackActorData();
				SetupTrackData(cActor, cSubCommand, strTrackName, false);
				// IDs start at 1 and only grow until AllDeleteTrack resets the counter.
				cActor.m_nTrackId = ++m_nLastTrackId;
				m_lstActorTrackList.Add(cActor);

				CreateTrackNode(cActor);
				RegisterActor(cActor);
				// Focusing the new actor lets a following behaviour AddTrack attach under it.
				SetFocusTrack(cActor);
			}

			// All rows are re-placed because a behaviour added under an earlier actor shifts every
			// row below it.
			RefreshLayout();
		}

		/// <summary>
		/// キー追加（同じ時間のキーは置き換える）
		/// </summary>
		public void AddKey(TrackBehaviourData cTrack, float fTime)
		{
			// The time is snapped by CalcSpecifyTime before the key data is built from the actor's
			// current state.
			AddKey(cTrack, CreateKeyData(cTrack, TimelineTimeAxis.CalcSpecifyTime(fTime)));
		}

		/// <summary>
		/// キー追加（ロードしたキーデータから。同じ時間のキーは置き換える）
		/// </summary>
		public void AddKey(TrackBehaviourData cTrack, KeyFrameData cKeyData)
		{
			// 時間順に並べる
			int nInsert = cTrack.m_lstKeyObjTable.Count;
			// Finds the first key at the same time, which is replaced, or the first later key,
			// before which the new one goes; otherwise it is appended. With keys at 0.5, 1.0 and
			// 2.0, a new key at 1.5 gives index 2, and a new key at 1.0 destroys the old one and
			// reuses index 1.
			for (int i = 0; i < cTrack.m_lstKeyObjTable.Count; ++i)
			{
				float fKeyTime = cTrack.m_lstKeyObjTable[i].GetKeyData().m_fTime;
				if (Mathf.Approximately(fKeyTime, cKeyData.m_fTime))
				{
					// Drops focus on a replaced key so the static field does not hold a destroyed
					// object.
					if (s_cFocusKey == cTrack.m_lstKeyObjTable[i])
					{
						s_cFocusKey = null;
					}
					Destroy(cTrack.m_lstKeyObjTable[i].gameObject);
					cTrack.m_lstKeyObjTable.RemoveAt(i);
					nInsert = i;
					break;
				}
				if (fKeyTime > cKeyData.m_fTime)
				{
					nInsert = i;
					break;
				}
			}

			// The key is parented under the track's key row, so destroying that row also destroys
			// its keys.
			GameObject cKeyObj = Instantiate(m_cKeyBase, cTrack.m_cTrackKeyTrans);
			cKeyObj.SetActive(true);

			TimelineAnimationKey cKey = cKeyObj.GetComponent<TimelineAnimationKey>();
			// Gives the key the callbacks used for click focus and hover info.
			cKey.Setup(cTrack, cKeyData, OnFocusKey, OnMouseOverKey);
			SetKeyPosition(cKey);

			cTrack.m_lstKeyObjTable.Insert(nInsert, cKey);
		}

		/// <summary>
		/// 全トラック削除（ロード前に行う）
		/// </summary>
		public void AllDeleteTrack()
		{
			// Focus is released first so the statics do not point at rows destroyed below.
			ReleaseFocus();

			foreach (TrackActorData cActor in m_lstActorTrackList)
			{
				foreach (TrackBehaviourData cBehaviour in cActor.m_lstBehaviourTrackList)
				{
					// Key objects are children of the key rows, so destroying the rows removes
					// them too.
					Destroy(cBehaviour.m_cTrackListTrans.gameObject);
					Destroy(cBehaviour.m_cTrackKeyTrans.gameObject);
				}
				Destroy(cActor.m_cTrackListTrans.gameObject);
				Destroy(cActor.m_cTrackKeyTrans.gameObject);
			}
			m_lstActorTrackList.Clear();
			m_nLastTrackId = 0;
		}

		//------------------------------------------------------------------------------
		/// <summary>
		/// 再生時間の設定（キーの行の幅とキーの位置を合わせる）
		/// </summary>
		public void SetPlayableTime(float fTime)
		{
			// Row width is the timeline width for fTime plus a fixed buffer; the key container and
			// every key row get the same width.
			float fWidth = TimelineTimeAxis.CalcPlayableTimeWidth(fTime) + TimelineDefine.TIME_BUFFER_WIDTH;
			m_cTrackKeyContentsTrans.sizeDelta = new Vector2(fWidth, m_cTrackKeyContentsTrans.sizeDelta.y);

			foreach (TrackActorData cActor in m_lstActorTrackList)
			{
				SetKeyLineWidth(cActor, fWidth);
				foreach (TrackBehaviourData cBehaviour in cActor.m_lstBehaviourTrackList)
				{
					SetKeyLineWidth(cBehaviour, fWidth);
					foreach (TimelineAnimationKey cKey in cBehaviour.m_lstKeyObjTable)
					{
						// Keys are re-placed because their x comes from the same time-to-width
						// conversion that just changed.
						SetKeyPosition(cKey);
						cKey.RefreshLength();
					}
				}
			}
		}

		/// <summary>
		/// 再生開始
		/// </summary>
		public void PlayTimeline()
		{
			// Focus is cleared so no track or key stays highlighted during playback.
			ReleaseFocus();

			foreach (TrackActorData cActor in m_lstActorTrackList)
			{
				foreach (TrackBehaviourData cBehaviour in cActor.m_lstBehaviourTrackList)
				{
					foreach (TimelineAnimationKey cKey in cBehaviour.m_lstKeyObjTable)
					{
						cKey.PlayTimeline();
					}
				}
			}
		}

		/// <summary>
		/// 再生停止
		/// </summary>
		public void StopTimeline()
		{
			foreach (TrackActorData cActor in m_lstActorTrackList)
			{
				foreach (TrackBehaviourData cBehaviour in cActor.m_lstBehaviourTrackList)
				{
					foreach (TimelineAnimationKey cKey in cBehaviour.m_lstKeyObjTable)
					{
						cKey.StopTimeline();
					}
				}
			}
		}

		//------------------------------------------------------------------------------
		/// <summary>
		/// トラックデータの共通設定
		/// </summary>
		private void SetupTrackData(TrackBaseData cTrack, SubCommandData cSubCommand, string strTrackName, bool bBehaviour)
		{
			cTrack.m_cSubCommandData = cSubCommand;
			cTrack.m_eCommandType = cSubCommand.m_eCommandType;
			cTrack.m_bBehaviour = bBehaviour;
			cTrack.m_strTrackName = strTrackName;
			// Keeps the sub-command display name for IsNewActorTrack while the shown name may
			// differ.
			cTrack.m_strOriginalTrackName = cSubCommand.m_strDisplayName;
		}

		/// <summary>
		/// トラックの行（名前とキーの行）を作る
		/// </summary>
		private void CreateTrackNode(TrackBaseData cTrack)
		{
			// The name row goes under the list container and the key row under the key container,
			// both named after the track.
			GameObject cNodeObj = Instantiate(m_cTrackNodeBase, m_cTrackListContentsTrans);
			cNodeObj.name = cTrack.m_strTrackName;
			cNodeObj.SetActive(true);

			TimelineTrackNode cNode = cNodeObj.GetComponent<TimelineTrackNode>();
			// Adds the node component if the template lacks one, so Setup always has a target.
			if (cNode == null)
			{
				cNode = cNodeObj.AddComponent<TimelineTrackNode>();
			}
			cNode.Setup(cTrack, OnFocusTrack);

			GameObject cKeyLineObj = Instantiate(m_cTrackKeyLineBase, m_cTrackKeyContentsTrans);
			cKeyLineObj.name = cTrack.m_strTrackName;
			cKeyLineObj.SetActive(true);

			cTrack.m_cNode = cNode;
			cTrack.m_cTrackListTrans = cNodeObj.transform;
			cTrack.m_cTrackKeyTrans = cKeyLineObj.transform;

			// The new key row takes the container's current width so it matches existing rows
			// before the next SetPlayableTime.
			SetKeyLineWidth(cTrack, m_cTrackKeyContentsTrans.sizeDelta.x);
		}

		/// <summary>
		/// 行を上から順に並べる（挙動トラックはアクターの下に字下げ）
		/// </summary>
		private void RefreshLayout()
		{
			// Rows run actor, its behaviours, next actor; an actor with two behaviours followed by
			// a second actor fills rows 0 to 3 and sets both containers to 4 row heights.
			int nRow = 0;
			foreach (TrackActorData cActor in m_lstActorTrackList)
			{
				SetRowPosition(cActor, nRow++, 0.0f);
				foreach (TrackBehaviourData cBehaviour in cActor.m_lstBehaviourTrackList)
				{
					SetRowPosition(cBehaviour, nRow++, TimelineDefine.TRACK_BEHAVIOUR_INDENT_WIDTH);
				}
			}

			float fHeight = nRow * TimelineDefine.COMMAND_BASE_HEIGHT;
			m_cTrackListContentsTrans.sizeDelta = new Vector2(m_cTrackListContentsTrans.sizeDelta.x, fHeight);
			m_cTrackKeyContentsTrans.sizeDelta = new Vector2(m_cTrackKeyContentsTrans.sizeDelta.x, fHeight);
		}

		/// <summary>
		/// 行の位置設定
		/// </summary>
		private void SetRowPosition(TrackBaseData cTrack, int nRow, float fIndent)
		{
			// Rows go downward, so row 3 sits at -3 row heights.
			float fPosY = -nRow * TimelineDefine.COMMAND_BASE_HEIGHT;

			RectTransform cListTrans = cTrack.m_cTrackListTrans as RectTransform;
			cListTrans.anchoredPosition = new Vector2(fIndent, fPosY);

			RectTransform cKeyTrans = cTrack.m_cTrackKeyTrans as RectTransform;
			// Only y changes on the key row; its x and the indent stay with the name column.
			cKeyTrans.anchoredPosition = new Vector2(cKeyTrans.anchoredPosition.x, fPosY);
		}

		/// <summary>
		/// キーの行の幅設定
		/// </summary>
		private void SetKeyLineWidth(TrackBaseData cTrack, float fWidth)
		{
			RectTransform cKeyTrans = cTrack.m_cTrackKeyTrans as RectTransform;
			cKeyTrans.sizeDelta = new Vector2(fWidth, cKeyTrans.sizeDelta.y);
		}

		/// <summary>
		/// キーを時間の位置に置く
		/// </summary>
		private void SetKeyPosition(TimelineAnimationKey cKey)
		{
			RectTransform cKeyTrans = cKey.transform as RectTransform;
			// A key's x uses the same conversion as the row width, so a key at the playable end
			// time sits just before the buffer.
			float fPosX = TimelineTimeAxis.CalcPlayableTimeWidth(cKey.GetKeyData().m_fTime);
			cKeyTrans.anchoredPosition = new Vector2(fPosX, cKeyTrans.anchoredPosition.y);
		}

		/// <summary>
		/// キーデータ作成（アクターの現在の状態と選択中のコマンドから値を入れる）
		/// </summary>
		private KeyFrameData CreateKeyData(TrackBehaviourData cTrack, float fTime)
		{
			KeyFrameData cKeyData = new KeyFrameData();
			cKeyData.m_nCommandType = (int)cTrack.m_eCommandType;
			cKeyData.m_fTime = fTime;
			// Time scale starts at 1; for position and angle the vector keeps its default when the
			// actor has no transform, while scale falls back to one.
			cKeyData.m_fTimeScale = 1.0f;

			// The transform comes from the behaviour's owning actor track.
			Transform cTrans = TimelineControlUtil.GetActorTrans(cTrack.m_cActorTrack);

			switch (cTrack.m_eCommandType)
			{
				case ECOMMAND_TYPE.ePOS:
					if (cTrans != null) cKeyData.m_vValue = cTrans.localPosition;
					break;
				case ECOMMAND_TYPE.eANGLE:
					if (cTrans != null) cKeyData.m_vValue = cTrans.localEulerAngles;
					break;
				case ECOMMAND_TYPE.eSCALE:
					cKeyData.m_vValue = (cTrans != null) ? cTrans.localScale : Vector3.one;
					break;
				case ECOMMAND_TYPE.eACTIVE:
					cKeyData.bActive = true;
					break;
				case ECOMMAND_TYPE.eDEACTIVE:
					cKeyData.bActive = false;
					break;
				case ECOMMAND_TYPE.eCHARA_MOTION:
					if (TimelineCommandCharaMotion.m_cSelectedAnimationClip != null)
					{
						cKeyData.m_strAnimationClipName = TimelineCommandCharaMotion.m_cSelectedAnimationClip.name;
					}
					break;
				case ECOMMAND_TYPE.eEVENT_FUNC:
					// イベントのサブコマンド順はEEVENT_IDの順
					cKeyData.m_nEventID = cTrack.m_cSubCommandData.m_nIndex;
					break;
			}

			return cKeyData;
		}

		/// <summary>
		/// アクターを各コントロールに登録（選択中のサブコマンドの情報を使う）
		/// </summary>
		private void RegisterActor(TrackActorData cActor)
		{
			// Registration uses whatever is currently selected in each command panel's static
			// fields; for effect, BGM and SE nothing is registered when no data is selected.
			switch (cActor.m_eCommandType)
			{
				case ECOMMAND_TYPE.eCHARA:
					TimelineControlChara.RequestCharaModel(cActor, TimelineCommandChara.s_strSelectedCharaPath);
					break;
				case ECOMMAND_TYPE.eOBJECT:
					TimelineControlObject.RequestObjectModel(cActor, TimelineCommandObject.s_strSelectedObjectPath);
					break;
				case ECOMMAND_TYPE.eEFFECT:
					if (TimelineCommandEffect.s_cSelectedEffectData != null)
					{
						TimelineControlEffect.RequestEffectLoad(cActor, TimelineCommandEffect.s_strSelectedEffectResPath, TimelineCommandEffect.s_cSelectedEffectData.id);
					}
					break;
				case ECOMMAND_TYPE.eUI:
					TimelineControlUI.RegisterUI(cActor, TimelineCommandUI.s_eSelectedBehaviour);
					break;
				case ECOMMAND_TYPE.eCAMERA:
					TimelineControlCamera.RegisterCamera(cActor);
					break;
				case ECOMMAND_TYPE.eBGM:
					if (TimelineCommandSoundBGM.s_cSelectedBgmData != null)
					{
						TimelineControlBGM.RegisterBgm(cActor, TimelineCommandSoundBGM.s_cSelectedBgmData);
					}
					break;
				case ECOMMAND_TYPE.eSE:
					if (TimelineCommandSoundSE.s_cSelectedSEData != null)
					{
						TimelineControlSE.RegisterSE(cActor, TimelineCommandSoundSE.s_cSelectedSEData);
					}
					break;
			}
		}

		//------------------------------------------------------------------------------
		/// <summary>
		/// トラック選択
		/// </summary>
		private void SetFocusTrack(TrackBaseData cTrack)
		{
			// The old highlight is removed before switching, and null just clears the focus.
			if (s_cFocusTrack != null && s_cFocusTrack.m_cNode != null)
			{
				s_cFocusTrack.m_cNode.SetFocus(false);
			}

			s_cFocusTrack = cTrack;

			if (s_cFocusTrack != null && s_cFocusTrack.m_cNode != null)
			{
				s_cFocusTrack.m_cNode.SetFocus(true);
			}
		}

		/// <summary>
		/// キー選択
		/// </summary>
		private void SetFocusKey(TimelineAnimationKey cKey)
		{
			if (s_cFocusKey != null)
			{
				s_cFocusKey.SetFocus(false);
			}

			s_cFocusKey = cKey;

			if (s_cFocusKey != null)
			{
				s_cFocusKey.SetFocus(true);
			}
		}

		/// <summary>
		/// トラックの行が押された
		/// </summary>
		private void OnFocusTrack(TrackBaseData cTrack)
		{
			// Clicking a track row drops any key focus.
			SetFocusKey(null);
			SetFocusTrack(cTrack);
		}

		/// <summary>
		/// キーが押された（キーとそのトラックを選択）
		/// </summary>
		private void OnFocusKey(TimelineAnimationKey cKey)
		{
			// The key's own track is focused first, so both the track row and the key end up
			// highlighted.
			SetFocusTrack(cKey.GetIncludeTrack());
			SetFocusKey(cKey);
		}

		/// <summary>
		/// キーにマウスを乗せた（キーの情報を表示）
		/// </summary>
		private void OnMouseOverKey(KeyFrameData cKeyData, Vector3 vPos, bool bExit)
		{
			if (bExit)
			{
				m_cKeyInfoText.text = string.Empty;
				return;
			}

			m_cKeyInfoText.transform.position = vPos;
			// Shows the command type name, the time to two decimals such as 1.50s, and the value
			// vector.
			m_cKeyInfoText.text = string.Format("{0} {1:0.00}s {2}", (ECOMMAND_TYPE)cKeyData.m_nCommandType, cKeyData.m_fTime, cKeyData.m_vValue);
		}
	}
}
