// Stand-in for Unity (UnityEngine): Rigidbody, Joint and PhysicMaterial holding what is set; Physics.Simulate moves non-kinematic bodies by velocity and gravity and pushes overlapping bodies apart.
using System;
using System.Collections.Generic;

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

	/// <summary>剛体。キネマティックでなければ Physics.Simulate が速度と重力で動かし、重なりを押し出す</summary>
	public class Rigidbody : Component
	{
		/// <summary>生きている剛体(物理のステップで動かすため)</summary>
		internal static readonly HashSet<Rigidbody> s_setAlive = new HashSet<Rigidbody>();
		public Rigidbody() { s_setAlive.Add(this); }
		internal override void OnDestroyInternal()
		{
			s_setAlive.Remove(this);
			base.OnDestroyInternal();
		}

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
