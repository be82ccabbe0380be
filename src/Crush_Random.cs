/*
 * Each time its Animator state is entered, sets the Crush_Param integer to 0, 1 or 2 at random,
 * since the upper bound 3 is exclusive.
 */
using UnityEngine;

public class Crush_Random : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		int value = Random.Range(0, 3);
		animator.SetInteger("Crush_Param", value);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateExit(animator, stateInfo, layerIndex);
	}
}
