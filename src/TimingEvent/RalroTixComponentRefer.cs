/*
 * Holds cached references to one scene node's Transform and its animation and mesh components,
 * plus a snapshot of the node's world position and rotation. RalroTixComponentReferObj builds one
 * of these per node and fills the component fields through the AttachComponent methods. It calls
 * ReferUpdate whenever a search returns the node, so the snapshot is refreshed at most once per
 * owner update count. SetNodeActive switches animation and rendering for the node, and
 * ReferRecycleInit clears the references so an instance can be reused.
 */
using System;
using UnityEngine;


namespace TimingEvent
{
	[Serializable]
	public class RalroTixComponentRefer
	{
		/// <summary>
		/// Tags nodes whose names the owner treats specially; CreateComponentReferFromNode sets it
		/// from the node name and SearchNode(SPECIAL_NODE) looks it up.
		/// </summary>
		public enum SPECIAL_NODE
		{
			NONE,
			CHARA_MAIN,
			CHARA_HEAD,
			CHARA_FACE
		};

		public string		m_ObjectName				= string.Empty;
		/// <summary>
		/// Hash of m_ObjectName from RalroTixHashCodeUtil.CreateHashCode; the owner sorts its list
		/// by this value and binary-searches on it.
		/// </summary>
		public uint			m_ObjectNameHashCode;
		
		public Transform	m_RefTransform;
		public Animation	m_RefAnimation;
		public Animator		m_RefAnimator;
		public AnimatorOverrideController	m_RefOverrideCntrl;

		// Mesh関連.
		public SkinnedMeshRenderer	m_RefSkinnedMeshRenderer;
		public MeshRenderer			m_RefMeshRenderer;
		public MeshFilter			m_RefMeshFilter;
		/// <summary>
		/// Not serialized, so it is null after deserialization until code assigns it.
		/// </summary>
		[NonSerialized]
		public Material[] 			m_ParamMeshMaterials;	// 差し替えに使用される情報(指定 MaterialはmanageObjによる管理とする).
		public SPECIAL_NODE			m_SpecialNode;
		public UnityEngine.Rendering.ShadowCastingMode		m_MeshShadowCastingMode;	// シャドウキャスティングモード.
		/// <summary>
		/// A refer without a Transform counts as broken; ReferUpdate returns early and
		/// AttachComponent returns null in that state.
		/// </summary>
		public bool IsError()
		{
			return( this.m_RefTransform == null);
		}
		
		// このノードを操作可能状態にする.
		public void SetNodeActive(bool bActive)
		{
			// Enabled flags are written only when they differ from bActive; the probe and shadow
			// settings below are written on every call, and the Animator is not touched.
			if (this.m_RefAnimation != null && this.m_RefAnimation.enabled != bActive)
			{
				this.m_RefAnimation.enabled = bActive;
			}
			if (this.m_RefSkinnedMeshRenderer != null && this.m_RefSkinnedMeshRenderer.enabled != bActive)
			{
				this.m_RefSkinnedMeshRenderer.enabled = bActive;
			}
			if (this.m_RefMeshRenderer != null && this.m_RefMeshRenderer.enabled != bActive)
			{
				this.m_RefMeshRenderer.enabled = bActive;
			}
			if (this.m_RefMeshRenderer != null)
			{
				// Light probe use follows bActive, while reflection probes and shadow receiving
				// are forced off whether the node is being activated or deactivated.
				this.m_RefMeshRenderer.useLightProbes = bActive;
				this.m_RefMeshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
				this.m_RefMeshRenderer.receiveShadows = false;
			}
			if(this.m_RefSkinnedMeshRenderer != null)
			{
				this.m_RefSkinnedMeshRenderer.useLightProbes = bActive;
				this.m_RefSkinnedMeshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
				this.m_RefSkinnedMeshRenderer.receiveShadows = false;
			}
		}
		
		/// <summary>
		/// Snapshot written by ReferUpdate; not serialized, so it returns to its initializer after
		/// load.
		/// </summary>
		[NonSerialized]
		public Vector3		m_ParamTransformPos			= Vector3.zero;
		[NonSerialized]
		public Quaternion	m_ParamTransformRot			= Quaternion.identity;
		/// <summary>
		/// Owner update count at the last snapshot; compared with
		/// RalroTixComponentReferObj.m_UpdateCount to skip repeated refreshes within one update.
		/// </summary>
		[NonSerialized]
		public uint			m_ComponentReferUpdateNum;
		/// <summary>
		/// Clears names, references, the position snapshot, the special tag and the counter so a
		/// pooled instance starts empty; the rotation snapshot, override controller and shadow mode
		/// are not reset here.
		/// </summary>
		public void ReferRecycleInit()
		{
			this.m_ObjectName = string.Empty;
			this.m_ObjectNameHashCode = 0;
			
			this.m_RefTransform = null;
			this.m_RefAnimation = null;
			this.m_RefAnimator = null;
			this.m_RefSkinnedMeshRenderer = null;
			this.m_RefMeshRenderer = null;
			this.m_RefMeshFilter = null;
			this.m_ParamTransformPos = Vector3.zero;

			this.m_SpecialNode = SPECIAL_NODE.NONE;
			this.m_ComponentReferUpdateNum = 0;

			this.m_ParamMeshMaterials = null;
		}

		public void ReferUpdate(RalroTixComponentReferObj cOwnerReferObj, bool bFixUpdate = false)
		{
			if(this.m_RefTransform == null)
			{
				return;
			}
			
			// With no owner the count is taken as 0, so the refresh runs only when the stored
			// count is not 0 or bFixUpdate is set.
			uint	unOwnerRefUpdateNum = 0;
			if(cOwnerReferObj != null)
			{
				unOwnerRefUpdateNum = cOwnerReferObj.m_UpdateCount;
			}
			if(!bFixUpdate)
			{
				// Example: owner count 5 and stored count 5 means this update was already
				// captured, so the cached values are kept; after AddUpdateCount makes it 6, the
				// next call copies the transform again.
				if(this.m_ComponentReferUpdateNum == unOwnerRefUpdateNum)
				{
					// 更新済.
					return;
				}
			}
			
			// 情報書き換え.
			this.m_ComponentReferUpdateNum = unOwnerRefUpdateNum;
			{
				// World-space values are stored, not local ones.
				this.m_ParamTransformPos = this.m_RefTransform.position;
				this.m_ParamTransformRot = this.m_RefTransform.rotation;
			}
		}
		
		// コンポーネントを貼り付ける.
		public Animator AttachComponentAnimator()
		{
			return( this.AttachComponent<Animator> (ref this.m_RefAnimator));
		}
		
		// コンポーネントを貼り付ける.
		public Animation AttachComponentAnimation()
		{
			return( this.AttachComponent<Animation> (ref this.m_RefAnimation));
		}
		
		// コンポーネントを貼り付ける.
		public SkinnedMeshRenderer AttachComponentSkinnedMeshRenderer()
		{
			return( this.AttachComponent<SkinnedMeshRenderer> (ref this.m_RefSkinnedMeshRenderer));
		}
		
		// コンポーネントを貼り付ける.
		public MeshRenderer AttachComponentMeshRenderer()
		{
			return( this.AttachComponent<MeshRenderer> (ref this.m_RefMeshRenderer));
		}
		
		// コンポーネントを貼り付ける.
		public MeshFilter AttachComponentMeshFilter()
		{
			return( this.AttachComponent<MeshFilter> (ref this.m_RefMeshFilter));
		}
		
		// コンポーネントを貼り付ける.
		private T AttachComponent<T>(ref T rcComponent)
			where T : Component
		{
			// A field that is already set is returned without a lookup; when GetComponent finds
			// nothing the field stays null, so a later call looks again.
			if(rcComponent != null)
			{
				// 既に登録済み.
				return(rcComponent);
			}
			if(this.m_RefTransform == null)
			{
				return( null);
			}
			rcComponent = this.m_RefTransform.GetComponent<T>();
			return( rcComponent);
		}
	}
}
