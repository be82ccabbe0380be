/*
 * Turns a create request into one call to TileManager.CreateCubeObject on the next Update. The
 * request is then cleared, so each Start gives one attempt.
 */
using UnityEngine;

/// <summary>
/// ジャンクポイントを使って目の前にキューブ(ジャンクボール)を作る
/// </summary>
public class InputAction_CreateJunkBall : Chara_InputAction
{
	public InputAction_CreateJunkBall()
	{
	}

	public override void Start(Character cChara)
	{
		m_bStartFlag = true;
	}

	public override void Update(Character cChara)
	{
		if (!m_bStartFlag)
		{
			return;
		}
		m_bStartFlag = false;

		// 生成できない時はTileManagerが通知を出す
		TileManager.CreateCubeObject(cChara);
	}
}
