/*
 * Abstract base whose subclasses each supply a per-tick Update and a Reset.
 */
using UnityEngine;

public abstract class AI_Node
{
	protected AI_Node() { }

	public abstract void Update();

	public abstract void Reset();
}
