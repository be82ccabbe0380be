/*
 * Abstract MonoBehaviour base; subclasses supply Initialize and the per-frame Update.
 */
using UnityEngine;

public abstract class UIBehabior : MonoBehaviour
{
	public abstract void Initialize();

	public abstract void Update();
}
