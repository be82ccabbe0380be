// Stand-in for Unity (UnityEngine): Rigidbody, Joint and PhysicMaterial holding what is set; the only simulation is pushing overlapping bodies apart (Physics.Simulate).
using System;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112,
	}

	public enum ForceMode { VelocityChange = 2 }

	/// <summary>剛体。速度では動かさない(ゲームは transform で動かす)。重なりの押し出しだけ Physics.Simulate がする</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; } = Vector3.zero;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float drag { get; set; }
		public RigidbodyConstraints constraints { get; set; }

		/// <summary>VelocityChange: 質量に関係なく速度を直接変える。キネマティックなら何もしない</summary>
		public void AddForce(float x, float y, float z, ForceMode mode)
		{
			if (isKinematic) return;
			velocity += new Vector3(x, y, z);
		}
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}

	public class PhysicMaterial : Object { }
}
