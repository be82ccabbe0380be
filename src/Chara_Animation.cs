/*
 * Forwards parameterless action calls to the Character found in the parents or given by
 * SetCharacter. Each call is skipped when no character is linked.
 */
using UnityEngine;

public class Chara_Animation : MonoBehaviour
{
	[SerializeField]
	private Character m_cChara;

	private bool m_bHasChara;

	private void Awake()
	{
		m_cChara = GetComponentInParent<Character>();
		m_bHasChara = m_cChara != null;
	}

	private void Update()
	{
	}

	private void PushAction()
	{
		// Pushes are also suppressed while a timeline event is playing.
		if (TimelineEventManager.IsPlaying() || !m_bHasChara)
		{
			return;
		}
		m_cChara.PushAction();
	}

	private void PetitPushAction()
	{
		if (m_bHasChara)
		{
			m_cChara.PetitPushAction();
		}
	}

	private void ThrowJunk()
	{
		if (m_bHasChara)
		{
			m_cChara.ThrowJunk();
		}
	}

	public void SetCharacter(ref Character cChara)
	{
		m_cChara = cChara;
		m_bHasChara = m_cChara != null;
	}
}
