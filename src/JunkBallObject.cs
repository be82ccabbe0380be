/*
 * A special block that reports the junk ball cube ID and block type. Its skill invocation does
 * nothing.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Object_Move_Action))]
public class JunkBallObject : SpecialBlock 
{
	/// <summary>
	/// 生成するブロックのキューブID取得関数.
	/// </summary>
	/// <returns>Stage.ECUBE_IDのID.</returns>
	public override Stage.ECUBE_ID GetCreateCubeID()
	{
		return Stage.ECUBE_ID.eID_JUNK_BALL_001;
	}

	public override SpecialBlock.EBLOCK_TYPE GetBlockType()
	{
		return EBLOCK_TYPE.eJUNK_BALL;
	}

	public override void SpecialSkill_Invoke ()
	{
		// ジャンクボールは生成時に効果が発揮されるので発動時にやることはない
		return;
	}
}
