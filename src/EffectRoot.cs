/*
 * Drives a group of child particle systems as one effect. OnValidate, which Reset also calls,
 * caches every child ParticleSystem and Renderer, including inactive ones, along with an Animation
 * on the same object. Play, Stop, Clear, Simulate and the start rotation and color setters all go
 * through ParticlesAction, which applies one action to each cached system. Start records whether
 * an Animation was cached, and Play starts it only when that flag is set. The query methods scan
 * the cached array: the effect counts as alive or looping if any one system is, and its duration
 * is the longest one.
 */
using UnityEngine;

/// <summary>
/// エフェクトをまとめた親エフェクトのクラス
/// 親コンポーネントにアタッチ、子にプレハブを複数配置
/// </summary>
public class EffectRoot : MonoBehaviour
{
	[Header("↓自動で設定されます")]
	public ParticleSystem[]		m_cParticles = null;		//パーティクルエフェクト（OnValidate時に自動取得されます）
	public Renderer[]			m_cRenderers = null;		//レンダラー（OnValidate時に自動取得されます）
	public Animation			m_cAnimation = null;		//アニメーション（OnValidate時に自動取得されます）
	private bool				m_bHasAnimation = false;

	void Start()
	{
		// This flag is fixed once at Start, so an Animation assigned after Start is not played by
		// Play.
		this.m_bHasAnimation = (m_cAnimation != null);
	}

    public void Reset()
    {
		OnValidate();
    }

    public void OnValidate()
	{
		// These arrays stay null until OnValidate or Reset has run, and every method that loops
		// over them needs them set.
		m_cParticles	= GetComponentsInChildren<ParticleSystem>(includeInactive: true);
		m_cRenderers	= GetComponentsInChildren<Renderer>(includeInactive: true);
		m_cAnimation	= GetComponent<Animation>();
	}

	//エフェクト開始
	public void Play()
	{
		ParticlesAction(ps => ps.Play());

		if (m_bHasAnimation)
		{
			// StopAll stops any other clip on the component before the default clip plays.
			m_cAnimation.Play(PlayMode.StopAll);
		}
	}

	public void PlaySkinnedMesh(SkinnedMeshRenderer cSkinnedMeshRender)
	{
		ParticlesAction(ps => {
			ParticleSystem.ShapeModule shape = ps.shape;
			// The shape module is a struct that writes through to the system, so assigning through
			// the local copy changes the live particle system.
			shape.skinnedMeshRenderer = cSkinnedMeshRender;
			ps.Play();
		  });
	}

	//エフェクト停止
	public void Stop()
	{
		ParticlesAction(ps => ps.Stop());
	}

	//エフェクトクリア
	public void Clear()
	{
		ParticlesAction(ps => ps.Clear());
	}

	//エフェクトの生存確認
	public bool IsAlive()
	{
		for (int i=0; i<m_cParticles.Length; i++)
		{
			if (m_cParticles[i].IsAlive())
			{
				return true;
			}
		}
		return false;
	}

	//エフェクトが一つでもLoopかどうか
	public bool IsLoop()
	{
		for (int i=0; i<m_cParticles.Length; i++)
		{
			if (m_cParticles[i].main.loop)
			{
				return true;
			}
		}
		return false;
	}

	//一番長いエフェクトの長さを返す
	public float GetDuration()
	{
		// Starts at zero, so an empty array returns 0, and systems with equal durations keep the
		// first value found.
		float longestTime = 0.0f;
		for (int i=0; i<m_cParticles.Length; i++)
		{
			if (longestTime < m_cParticles[i].main.duration)
			{
				longestTime = m_cParticles[i].main.duration;
			}
		}
		return longestTime;
	}

	//エフェクトを指定の時間までスキップ
	public void Simulate(float t, bool withChildren = true, bool restart = true)
	{
		ParticlesAction(ps => ps.Simulate(t, withChildren, restart));
	}

	public void ParticlesAction(System.Action<ParticleSystem> action)
	{
		for (int i=0; i<m_cParticles.Length; i++)
		{
			action(m_cParticles[i]);
		}
	}

	public void RendererAction(System.Action<Renderer> action)
	{
		for (int i = 0; i < m_cRenderers.Length; i++)
		{
			action(m_cRenderers[i]);
		}
	}

	public void SetStartRotation(float fRot)
    {
		ParticlesAction(ps =>
		{
			var main = ps.main;
			// Uses single-axis rotation; fRot is stored as given, so it must already be in the
			// unit that startRotation expects.
			main.startRotation3D = false;
			var rotation = main.startRotation;
			rotation.mode = ParticleSystemCurveMode.Constant;
			rotation.constant = fRot;
			main.startRotation = rotation;
		});
	}

	public void SetStartRotation(ref Vector3 vAngle)
	{
		// The vector is copied to a local because a lambda cannot capture a ref parameter.
		Vector3 vTemp = vAngle;
		ParticlesAction(ps =>
		{
			var main = ps.main;
			main.startRotation3D = true;
			var rotationX = main.startRotationX;
			rotationX.mode = ParticleSystemCurveMode.Constant;
			// Converts degrees to radians; for example, 90 degrees becomes about 1.5708.
			rotationX.constant = (vTemp.x * Mathf.Deg2Rad);
			main.startRotationX = rotationX;
			var rotationY = main.startRotationY;
			rotationY.mode = ParticleSystemCurveMode.Constant;
			rotationY.constant = (vTemp.y * Mathf.Deg2Rad);
			main.startRotationY = rotationY;
			var rotationZ = main.startRotationZ;
			rotationZ.mode = ParticleSystemCurveMode.Constant;
			rotationZ.constant = (vTemp.z * Mathf.Deg2Rad);
			main.startRotationZ = rotationZ;
		});
	}

	public void SetStartColor(ref Color cColor)
    {
		// Copied to a local for the same reason: a ref parameter cannot be used inside the lambda.
		Color cRef = cColor;
		ParticlesAction(ps =>
		{
			var main = ps.main;
			var color = main.startColor;
			color.mode = ParticleSystemGradientMode.Color;
			color.color = cRef;
			main.startColor = color;
		});
	}
}
