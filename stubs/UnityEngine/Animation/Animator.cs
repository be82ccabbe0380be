// Stand-in for Unity (UnityEngine): Animator keeping its parameters and current state, timed from Time.time; no pose is computed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	/// <summary>パラメーターの定義(既定値は型の初期値)</summary>
	public class AnimatorControllerParameter
	{
		public string name { get; set; } = "";
		public AnimatorControllerParameterType type { get; set; }
		public float defaultFloat { get; set; }
		public int defaultInt { get; set; }
		public bool defaultBool { get; set; }
	}

	public struct AnimatorStateInfo
	{
		int m_nFullPathHash, m_nShortNameHash, m_nTagHash;
		float m_fNormalizedTime, m_fLength;
		bool m_bLoop;

		internal AnimatorStateInfo(int nFullPathHash, int nShortNameHash, float fNormalizedTime, float fLength, bool bLoop = false, int nTagHash = 0)
		{
			m_nFullPathHash = nFullPathHash;
			m_nShortNameHash = nShortNameHash;
			m_nTagHash = nTagHash;
			m_fNormalizedTime = fNormalizedTime;
			m_fLength = fLength;
			m_bLoop = bLoop;
		}

		public int fullPathHash { get { return m_nFullPathHash; } }
		public int shortNameHash { get { return m_nShortNameHash; } }
		/// <summary>タグはコントローラーのデータのもの(データの無いコントローラーでは未設定の 0)</summary>
		public int tagHash { get { return m_nTagHash; } }
		public float normalizedTime { get { return m_fNormalizedTime; } }
		public float length { get { return m_fLength; } }
		/// <summary>ループ設定はクリップのデータ(データの無いコントローラーでは false)</summary>
		public bool loop { get { return m_bLoop; } }
	}

	public struct AnimatorClipInfo
	{
		AnimationClip m_cClip;
		internal AnimatorClipInfo(AnimationClip cClip) { m_cClip = cClip; }
		public AnimationClip clip { get { return m_cClip; } }
	}

	/// <summary>ステートに付く処理。Play/CrossFade でステートが変わると次のフレームの頭で呼ばれる</summary>
	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>
	/// コントローラーのデータ(ステート、遷移、クリップ)はないので、Play/CrossFade で指定した名前のステートに
	/// 即座に切り替わる(遷移中の次ステートはない)。ステートの長さはクリップがないので 1 秒。
	/// normalizedTime = ステートに入ってからの時間 × speed / 長さ(Time.time と Update(float) で進む)。
	/// </summary>
	public partial class Animator : Behaviour
	{
		/// <summary>クリップのないステートの長さ(秒)。Unity の空ステートと同じ 1 秒</summary>
		const float STATE_LENGTH = 1f;
		const string BASE_LAYER = "Base Layer.";

		/// <summary>StringToHash で作ったハッシュから名前へ(ハッシュ指定の Play/CrossFade 用)</summary>
		static readonly Dictionary<int, string> s_dicHashNames = new Dictionary<int, string>();
		static readonly uint[] s_aCrcTable = MakeCrcTable();

		float m_fSpeed = 1f;
		/// <summary>Update(float) で進めた時間</summary>
		float m_fExtraTime;
		/// <summary>現在のステート(まだ何も再生していなければ "")</summary>
		string m_strFullPath = "", m_strShortName = "";
		/// <summary>時計が m_fMark のときのステート内時間(秒)</summary>
		float m_fStateTime;
		float m_fMark = Time.time;
		/// <summary>ステートに入るたびに増える番号と、ビヘイビアに知らせ済みの番号</summary>
		int m_nStateSerial, m_nNotifiedSerial;
		AnimatorStateInfo m_cNotifiedInfo;

		// 実行時だけの値(readonly は Instantiate で複製されない)
		readonly List<AnimatorControllerParameter> m_lstParams = new List<AnimatorControllerParameter>();
		readonly List<float> m_lstValues = new List<float>();
		readonly List<StateMachineBehaviour> m_lstBehaviours = new List<StateMachineBehaviour>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool applyRootMotion { get; set; }
		/// <summary>直前の評価のルートモーション(データの無いコントローラーでは 0)</summary>
		public Vector3 deltaPosition { get { return m_vDeltaPosition; } }
		public float speed
		{
			get { return m_fSpeed; }
			set
			{
				m_fStateTime = StateTime();
				m_fMark = Clock();
				m_fSpeed = value;
			}
		}

		float Clock() { return Time.time + m_fExtraTime; }
		float StateTime() { return m_fStateTime + (Clock() - m_fMark) * m_fSpeed; }

		/// <summary>時計を deltaTime 進め、知らせていないステートの出入りをビヘイビアに知らせる</summary>
		public void Update(float deltaTime)
		{
			m_fExtraTime += deltaTime;
			NotifyBehaviours();
		}

		// ---- パラメーター ----
		int FindParam(string strName)
		{
			EnsureData();
			for (int i = 0; i < m_lstParams.Count; i++) { if (m_lstParams[i].name == strName) return i; }
			return -1;
		}
		void SetParam(string strName, AnimatorControllerParameterType eType, float fValue)
		{
			int n = FindParam(strName);
			// Unlike Unity, which warns and changes nothing when the controller has no such
			// parameter, a name not seen before is added here with the type of the setter that
			// first used it.
			if (n < 0)
			{
				m_lstParams.Add(new AnimatorControllerParameter { name = strName, type = eType });
				m_lstValues.Add(fValue);
			}
			else m_lstValues[n] = fValue;
		}

		public void SetBool(string name, bool value) { SetParam(name, AnimatorControllerParameterType.Bool, value ? 1f : 0f); }
		public void SetFloat(string name, float value) { SetParam(name, AnimatorControllerParameterType.Float, value); }
		public void SetInteger(string name, int value) { SetParam(name, AnimatorControllerParameterType.Int, value); }
		/// <summary>遷移がないので消費されず、立ったまま残る</summary>
		public void SetTrigger(string name) { SetParam(name, AnimatorControllerParameterType.Trigger, 1f); }
		public float GetFloat(string name)
		{
			int n = FindParam(name);
			// An unknown name gives 0 here without the warning Unity logs.
			return n < 0 ? 0f : m_lstValues[n];
		}
		/// <summary>これまでに設定された名前の数</summary>
		public int parameterCount { get { EnsureData(); return m_lstParams.Count; } }
		public AnimatorControllerParameter GetParameter(int index)
		{
			var p = m_lstParams[index];
			// The copy has only name and type, so its defaults are always zero or false, where
			// Unity reports the controller's defaults.
			return new AnimatorControllerParameter { name = p.name, type = p.type };
		}

		// ---- ステート ----
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			// The layer argument is ignored; there is a single base layer.
			EnterState(stateName, normalizedTime, false);
		}
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			// Only hashes already made by StringToHash in this run are found; any other hash logs
			// the warning and plays nothing, where Unity would look it up among the controller's
			// states.
			string str = NameOfHash(stateNameHash);
			if (str != null) EnterState(str, normalizedTime, false);
		}
		/// <summary>遷移の時間はなく、すぐに切り替わる(同じステートなら頭から)</summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration)
		{
			EnterState(stateName, float.NegativeInfinity, true);
		}
		public void CrossFade(int stateNameHash, float normalizedTransitionDuration)
		{
			string str = NameOfHash(stateNameHash);
			if (str != null) EnterState(str, float.NegativeInfinity, true);
		}

		static string NameOfHash(int nHash)
		{
			string str;
			if (s_dicHashNames.TryGetValue(nHash, out str)) return str;
			Debug.LogWarning("Animator.GotoState: State could not be found");
			return null;
		}

		/// <summary>ステートに入る。名前に "." がなければ Base Layer のステート。時間が -∞ なら同じステートは続ける</summary>
		void EnterState(string strName, float fNormalizedTime, bool bRestartSame)
		{
			string strFull = strName.IndexOf('.') >= 0 ? strName : BASE_LAYER + strName;
			if (float.IsNegativeInfinity(fNormalizedTime))
			{
				if (strFull == m_strFullPath && !bRestartSame) return;
				fNormalizedTime = 0f;
			}
			m_strFullPath = strFull;
			m_strShortName = strFull.Substring(strFull.LastIndexOf('.') + 1);
			m_fStateTime = fNormalizedTime * StateLength();
			m_fMark = Clock();
			m_fEvaluatedTime = m_fStateTime;
			m_nStateSerial++;
			if (m_lstBehaviours.Count > 0) QueueNotify();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			// layerIndex is ignored, so every layer reports the one current state.
			var cState = CurrentStateData();
			float fLength = StateLength();
			return new AnimatorStateInfo(StringToHash(m_strFullPath), StringToHash(m_strShortName), StateTime() / fLength, fLength, cState != null && cState.loop, cState != null && cState.tag.Length > 0 ? StringToHash(cState.tag) : 0);
		}
		/// <summary>遷移はないので次のステートは常に空</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
		/// <summary>データのあるコントローラーならステートのクリップ</summary>
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			var cState = CurrentStateData();
			return cState != null ? new[] { new AnimatorClipInfo(cState.m_cClip) } : new AnimatorClipInfo[0];
		}
		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }

		// ---- ビヘイビア ----
		/// <summary>コントローラーがあれば、その型のビヘイビア(コントローラーのデータはないので初めて聞かれたときに作る)</summary>
		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			if (runtimeAnimatorController == null) return null;
			foreach (var b in m_lstBehaviours) { if (b is T) return (T)b; }
			var c = ScriptableObject.CreateInstance<T>();
			m_lstBehaviours.Add(c);
			QueueNotify();
			return c;
		}

		/// <summary>Unity と同じくステートの出入りは次の評価で知らせる(次のフレームの頭か Update(float))</summary>
		void QueueNotify() { new AsyncOperation(1, NotifyBehaviours); }

		void NotifyBehaviours()
		{
			if (m_bDestroyed || m_nNotifiedSerial == m_nStateSerial || m_lstBehaviours.Count == 0) return;
			var cInfo = GetCurrentAnimatorStateInfo(0);
			var cExit = m_cNotifiedInfo;
			bool bExit = m_nNotifiedSerial != 0;
			m_nNotifiedSerial = m_nStateSerial;
			m_cNotifiedInfo = cInfo;
			var aList = m_lstBehaviours.ToArray();
			if (bExit)
			{
				foreach (var b in aList)
				{
					try { b.OnStateExit(this, cExit, 0); }
					catch (Exception ex) { PlayerLoop.ReportException(ex); }
				}
			}
			foreach (var b in aList)
			{
				try { b.OnStateEnter(this, cInfo, 0); }
				catch (Exception ex) { PlayerLoop.ReportException(ex); }
			}
		}

		/// <summary>Unity と同じ CRC32(同じ名前なら常に同じ値)</summary>
		public static int StringToHash(string name)
		{
			uint nCrc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
			{
				nCrc = s_aCrcTable[(nCrc ^ b) & 0xFF] ^ (nCrc >> 8);
			}
			int nHash = (int)~nCrc;
			s_dicHashNames[nHash] = name ?? "";
			return nHash;
		}

		static uint[] MakeCrcTable()
		{
			var a = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				a[i] = c;
			}
			return a;
		}
	}

	/// <summary>アニメーターコントローラー(データ(JSON)のあるアセットならステートとクリップを持つ)</summary>
	public class RuntimeAnimatorController : Object
	{
		internal AnimatorControllerData m_cData;
		public AnimationClip[] animationClips
		{
			get { return m_cData != null ? m_cData.states.Select(s => s.m_cClip).ToArray() : new AnimationClip[0]; }
		}
	}

	/// <summary>元のコントローラーとクリップの差し替え(名前 → クリップ)を持つ</summary>
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		Dictionary<string, AnimationClip> m_dicOverrides = new Dictionary<string, AnimationClip>();

		RuntimeAnimatorController m_cController;

		public AnimatorOverrideController() { }
		public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

		/// <summary>元のコントローラー(ステートとクリップはそのデータを使う)</summary>
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_cController; }
			set { m_cController = value; m_cData = value != null ? value.m_cData : null; }
		}
		public AnimationClip this[string name]
		{
			// A name with no override gives null here, where Unity gives the original clip of that
			// name.
			get { AnimationClip c; return m_dicOverrides.TryGetValue(name, out c) ? c : null; }
			set { m_dicOverrides[name] = value; }
		}

		internal override Object CloneAsset()
		{
			var c = (AnimatorOverrideController)base.CloneAsset();
			c.m_dicOverrides = new Dictionary<string, AnimationClip>(m_dicOverrides);
			return c;
		}
	}
}
