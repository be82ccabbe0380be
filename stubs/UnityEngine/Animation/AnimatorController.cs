// Stand-in for Unity (UnityEngine): Animator controller data (states, transitions, clip events, root speed) read from a JSON asset, evaluated once a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// コントローラーのデータ(JSON)。最初のステートが既定。
	/// {"parameters": [{"name", "type": "Float|Int|Bool|Trigger", "defaultFloat", "defaultBool"}],
	///  "states": [{"name", "tag", "clip", "length", "loop", "rootSpeed", "rootVelocity": {"x", "y", "z"}, "events": [{"time", "function"}]}],
	///  "transitions": [{"from": ステート名 か "Any", "to", "exitTime", "conditions": [{"parameter", "mode": "If|IfNot|Greater|Less|Equals|NotEqual", "threshold"}]}]}
	/// </summary>
	internal sealed class AnimatorControllerData
	{
		public sealed class Parameter { public string name = ""; public string type = "Float"; public float defaultFloat; public bool defaultBool; }
		public sealed class Event { public float time; public string function = ""; }
		public sealed class State
		{
			public string name = "";
			/// <summary>ステートのタグ(AnimatorStateInfo.tagHash)</summary>
			public string tag = "";
			/// <summary>クリップ名(無ければ コントローラー名_ステート名)</summary>
			public string clip = "";
			public float length = 1f;
			public bool loop;
			/// <summary>ルートモーションの前向きの速さ(m/秒)</summary>
			public float rootSpeed;
			/// <summary>ルートモーションの自分の向きでの速度(m/秒。横移動など)</summary>
			public Vector3 rootVelocity;
			public Event[] events = new Event[0];
			internal AnimationClip m_cClip;
		}
		public sealed class Condition { public string parameter = ""; public string mode = "If"; public float threshold; }
		public sealed class Transition { public string from = ""; public string to = ""; public float exitTime = -1f; public Condition[] conditions = new Condition[0]; }

		public Parameter[] parameters = new Parameter[0];
		public State[] states = new State[0];
		public Transition[] transitions = new Transition[0];

		internal static AnimatorControllerData Parse(byte[] aBytes, string strName)
		{
			var c = JsonSerializer.Deserialize<AnimatorControllerData>(aBytes, new JsonSerializerOptions { IncludeFields = true });
			foreach (var s in c.states)
			{
				s.m_cClip = new AnimationClip { name = s.clip.Length > 0 ? s.clip : strName + "_" + s.name, m_fLength = s.length };
			}
			return c;
		}

		internal State Find(string strName) { return states.FirstOrDefault(s => s.name == strName); }
	}

	/// <summary>データのあるコントローラーの評価(毎フレーム Update の後にプレイヤーループが呼ぶ)</summary>
	public partial class Animator
	{
		Vector3 m_vDeltaPosition;
		/// <summary>前回評価したときのステート内時間(イベントの発火範囲)</summary>
		float m_fEvaluatedTime;
		bool m_bDataStarted;

		AnimatorControllerData Data { get { return runtimeAnimatorController != null ? runtimeAnimatorController.m_cData : null; } }

		AnimatorControllerData.State CurrentStateData()
		{
			var d = Data;
			return d != null ? d.Find(m_strShortName) : null;
		}
		float StateLength()
		{
			var s = CurrentStateData();
			return s != null && s.length > 0f ? s.length : STATE_LENGTH;
		}

		/// <summary>データのあるコントローラーなら、初めて使うときにパラメーターと既定のステートを用意する</summary>
		void EnsureData()
		{
			if (!m_bDataStarted && Data != null) StartData(Data);
		}

		/// <summary>パラメーターの既定値を入れて既定のステートに入る</summary>
		void StartData(AnimatorControllerData d)
		{
			m_bDataStarted = true;
			foreach (var p in d.parameters)
			{
				if (FindParam(p.name) >= 0) continue;
				var eType = (AnimatorControllerParameterType)Enum.Parse(typeof(AnimatorControllerParameterType), p.type);
				m_lstParams.Add(new AnimatorControllerParameter { name = p.name, type = eType, defaultFloat = p.defaultFloat, defaultBool = p.defaultBool });
				m_lstValues.Add(eType == AnimatorControllerParameterType.Bool ? (p.defaultBool ? 1f : 0f) : p.defaultFloat);
			}
			if (m_strFullPath.Length == 0 && d.states.Length > 0) EnterState(d.states[0].name, 0f, false);
		}

		/// <summary>生きているアニメーター(全オブジェクトをたどらないため)</summary>
		static readonly HashSet<Animator> s_setAlive = new HashSet<Animator>();
		public Animator() { s_setAlive.Add(this); }
		internal override void OnDestroyInternal()
		{
			s_setAlive.Remove(this);
			base.OnDestroyInternal();
		}

		/// <summary>シーン中の有効なアニメーターを 1 フレーム分評価する</summary>
		internal static void EvaluateAll(float fDeltaTime)
		{
			foreach (var a in s_setAlive.ToArray())
			{
				var go = a.gameObject;
				if (a.m_bDestroyed || !a.enabled || a.Data == null || go == null || !go.IsInScene || !go.activeInHierarchy) continue;
				a.Evaluate(fDeltaTime);
			}
		}

		/// <summary>クリップのイベント、遷移、ルートモーション</summary>
		void Evaluate(float fDeltaTime)
		{
			var d = Data;
			EnsureData();
			var s = CurrentStateData();
			if (s == null) return;
			float fNow = StateTime();
			FireEvents(s, m_fEvaluatedTime, fNow);
			m_fEvaluatedTime = fNow;
			if (CurrentStateData() == s) Transit(d, s);

			var cNow = CurrentStateData();
			// Root motion here is a fixed speed and velocity per state, scaled by the frame time
			// and the animator speed, whereas Unity takes deltaPosition from the root curves of
			// the playing clip.
			m_vDeltaPosition = cNow != null ? (transform.forward * cNow.rootSpeed + transform.rotation * cNow.rootVelocity) * (fDeltaTime * m_fSpeed) : Vector3.zero;
			var aMove = gameObject.m_lstComponents.OfType<MonoBehaviour>().Where(m => !m.m_bDestroyed && PlayerLoop.FindMethod(m.GetType(), "OnAnimatorMove") != null).ToArray();
			foreach (var m in aMove) PlayerLoop.Call(m, "OnAnimatorMove");
			if (aMove.Length == 0 && applyRootMotion) transform.position += m_vDeltaPosition;
		}

		/// <summary>(前回, 今回] の間にあるイベントを、同じ GameObject のスクリプトの同名メソッドに送る</summary>
		void FireEvents(AnimatorControllerData.State s, float fFrom, float fTo)
		{
			if (s.events.Length == 0 || fTo <= fFrom) return;
			float fLength = s.length > 0f ? s.length : STATE_LENGTH;
			int nLoopFrom = s.loop ? (int)Math.Floor(fFrom / fLength) : 0;
			int nLoopTo = s.loop ? (int)Math.Floor(fTo / fLength) : 0;
			for (int n = nLoopFrom; n <= nLoopTo; n++)
			{
				foreach (var e in s.events)
				{
					float t = e.time + n * fLength;
					if (t < 0f || t <= fFrom && !(fFrom == 0f && t == 0f) || t > fTo) continue;
					if (CurrentStateData() != s) return;
					foreach (var m in gameObject.m_lstComponents.OfType<MonoBehaviour>().ToArray())
					{
						// The event method is called with no argument, unlike Unity, where an
						// animation event can pass its float, int, string or object parameter to a
						// method that takes one.
						if (!m.m_bDestroyed && PlayerLoop.FindMethod(m.GetType(), e.function) != null) PlayerLoop.Call(m, e.function);
					}
				}
			}
		}

		/// <summary>条件の揃った最初の遷移でステートを変える(Any から先に調べる。Any から今のステートへは遷移しない)</summary>
		void Transit(AnimatorControllerData d, AnimatorControllerData.State s)
		{
			float fNormalized = StateTime() / (s.length > 0f ? s.length : STATE_LENGTH);
			foreach (var t in d.transitions.Where(x => x.from == "Any").Concat(d.transitions.Where(x => x.from == s.name)))
			{
				if (t.from == "Any" && t.to == s.name) continue;
				if (t.exitTime >= 0f && fNormalized < t.exitTime) continue;
				if (!t.conditions.All(IsMet)) continue;
				foreach (var c in t.conditions)
				{
					int n = FindParam(c.parameter);
					if (n >= 0 && m_lstParams[n].type == AnimatorControllerParameterType.Trigger) m_lstValues[n] = 0f;
				}
				// Transitions have no duration in this stub and the new state starts at once,
				// whereas Unity cross-fades between the two states over the transition's duration.
				EnterState(t.to, 0f, true);
				return;
			}
		}

		bool IsMet(AnimatorControllerData.Condition c)
		{
			int n = FindParam(c.parameter);
			float v = n < 0 ? 0f : m_lstValues[n];
			switch (c.mode)
			{
				case "If": return v != 0f;
				case "IfNot": return v == 0f;
				case "Greater": return v > c.threshold;
				case "Less": return v < c.threshold;
				case "Equals": return v == c.threshold;
				case "NotEqual": return v != c.threshold;
			}
			return false;
		}
	}
}
