// Stand-in for Dynamic Bone (DynamicBone, DynamicBoneCollider): the components hold their colliders; no bones are simulated.
using System.Collections.Generic;
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
	public List<DynamicBoneCollider> m_Colliders = new List<DynamicBoneCollider>();
}

public class DynamicBoneCollider : MonoBehaviour
{
}
