/*
 * Builds and searches a per-hierarchy table of RalroTixComponentRefer entries.
 * EditorSetupAllComponentRefer walks every node under this GameObject depth first, keeps the root
 * entry apart in m_ComponentReferRoot and puts every other node in m_ComponentReferList, then
 * sorts that list by name hash. The SearchNode overloads rely on that order for a binary search by
 * hash, falling back to a linear scan when a hash matches a different name. Each successful lookup
 * calls ReferUpdate with this object, so m_UpdateCount, advanced through AddUpdateCount, decides
 * when cached transform snapshots are refreshed.
 */
using System;
using UnityEngine;

using UnityEngine.UI;


namespace TimingEvent
{
	// コンポーネント管理者、定型データ参照管理.
	[Serializable]
	public class RalroTixComponentReferObj : MonoBehaviour
	{
		public RalroTixComponentRefer 		m_ComponentReferRoot;
		public RalroTixComponentRefer[]	m_ComponentReferList;
		
		/// <summary>
		/// Shared counter compared by each entry's ReferUpdate; raising it makes every entry
		/// refresh on its next lookup.
		/// </summary>
		public uint						m_UpdateCount;

	    public void EditorSetupAllComponentRefer()
	    {
	        // Reset so the recursive walk appends into a fresh list instead of extending an
	        // earlier setup.
	        this.m_ComponentReferList = null;
	        this.EditorAttachNode(this.gameObject.transform);

	        RalroTixTemplateList<RalroTixComponentRefer> a_cList = new RalroTixTemplateList<RalroTixComponentRefer>(this.m_ComponentReferList);

	        // Ascending order by hash is what the binary search in SearchNode(string, uint)
	        // depends on.
	        a_cList.Sort(delegate (RalroTixComponentRefer cA, RalroTixComponentRefer cB)
	        {
	            if (cA.m_ObjectNameHashCode < cB.m_ObjectNameHashCode)
	            {
	                return -1;
	            }
	            else if (cA.m_ObjectNameHashCode > cB.m_ObjectNameHashCode)
	            {
	                return 1;
	            }
	            return 0;
	        });

	        this.m_ComponentReferList = a_cList.ToArray();
	    }

	    public void EditorAttachNode(Transform cRootNode)
		{
			RalroTixComponentRefer	cComponentRefer;

	        cComponentRefer = this.CreateComponentReferFromNode(cRootNode);
	        // Only the node this component sits on becomes the root entry, so the list never holds
	        // the root and name or special-node searches cannot return it.
	        if (this.gameObject.transform == cRootNode)
	        {
	            this.m_ComponentReferRoot = cComponentRefer;
	        }
	        else
	        {
	            RalroTixComponentRefer[] cNewComponentRefer = new RalroTixComponentRefer[] { cComponentRefer };
	            // Appends the new entry by building a combined list from the old array and the
	            // one-element array, then converting back to an array.
	            RalroTixTemplateList<RalroTixComponentRefer> a_cList = new RalroTixTemplateList<RalroTixComponentRefer>(this.m_ComponentReferList, cNewComponentRefer);
	            this.m_ComponentReferList = a_cList.ToArray();
	        }

	        // Children are visited after their parent, in child index order; the later sort
	        // discards this order.
	        for (int i1=0 ; i1<cRootNode.childCount ; ++i1)
			{
	            this.EditorAttachNode(cRootNode.GetChild( i1));
	        }
		}

	    public void AddUpdateCount()
	    {
	        this.m_UpdateCount++;
	        // Wraps to 0 once it passes 10000, so the counter cycles through 0..10000.
	        if(this.m_UpdateCount > 10000)
	        {
	            this.m_UpdateCount = 0;
	        }
	    }

	    public RalroTixComponentRefer CreateComponentReferFromNode(Transform cRootNode)
	    {
	        RalroTixComponentRefer.SPECIAL_NODE eNodeName = RalroTixComponentRefer.SPECIAL_NODE.NONE;
	        // Only these exact, case-sensitive node names set a special tag; every other node gets
	        // NONE.
	        switch (cRootNode.name)
	        {
	            case "mn_c_main": eNodeName = RalroTixComponentRefer.SPECIAL_NODE.CHARA_MAIN; break;
	            case "mn_c_head": eNodeName = RalroTixComponentRefer.SPECIAL_NODE.CHARA_HEAD; break;
	            case "face": eNodeName = RalroTixComponentRefer.SPECIAL_NODE.CHARA_FACE; break;
	        }

	        RalroTixComponentRefer	cComponentRefer			= new RalroTixComponentRefer();
	        cComponentRefer.m_ObjectName				= cRootNode.name;
	        cComponentRefer.m_ObjectNameHashCode		= RalroTixHashCodeUtil.CreateHashCode( cComponentRefer.m_ObjectName);
	        cComponentRefer.m_RefTransform				= cRootNode;
	        cComponentRefer.m_SpecialNode				= eNodeName;
	        // Each lookup goes through AttachComponent, so components missing on the node leave
	        // their fields null.
	        cComponentRefer.AttachComponentAnimation();
	        cComponentRefer.AttachComponentAnimator();
	        cComponentRefer.AttachComponentMeshFilter();
	        cComponentRefer.AttachComponentMeshRenderer();
	        cComponentRefer.AttachComponentSkinnedMeshRenderer();

	        // Shadow mode is read from the MeshRenderer first, then the SkinnedMeshRenderer, and
	        // stays Off for nodes with neither.
	        cComponentRefer.m_MeshShadowCastingMode     = UnityEngine.Rendering.ShadowCastingMode.Off;
	        if (cComponentRefer.m_RefMeshRenderer != null)
	        {
	            cComponentRefer.m_MeshShadowCastingMode = cComponentRefer.m_RefMeshRenderer.shadowCastingMode;
	        }
	        else if (cComponentRefer.m_RefSkinnedMeshRenderer != null)
	        {
	            cComponentRefer.m_MeshShadowCastingMode = cComponentRefer.m_RefSkinnedMeshRenderer.shadowCastingMode;
	        }

	        return (cComponentRefer);
	    }

	    // ノード情報を取得する.
	    public void SetupRootNodeSafety()
		{
			// An existing root is left untouched; only a missing one is built from this transform.
			if(this.m_ComponentReferRoot != null)
			{
				return;
			}
	        this.m_ComponentReferRoot = this.CreateComponentReferFromNode(this.transform);
	    }
		
		// ルートノード情報を取得する.
		public RalroTixComponentRefer SearchRootNode()
		{
			// Returns null until the list has been built.
			if(this.m_ComponentReferList == null)
			{
				return( null);
			}
			this.m_ComponentReferRoot.ReferUpdate( this);
			return( this.m_ComponentReferRoot);
		}
		
		// ノード情報を取得する.
		public RalroTixComponentRefer SearchNode( RalroTixComponentRefer.SPECIAL_NODE eSpecialNode)
		{
			// Linear scan in hash order, so when several nodes carry the same tag the one with the
			// lowest name hash is returned.
			for(int i1=0 ; i1<this.m_ComponentReferList.Length ; ++i1)
			{
				RalroTixComponentRefer	cComponentRefer = this.m_ComponentReferList[ i1];
				if(cComponentRefer.m_SpecialNode != eSpecialNode)
				{
					continue;
				}
	            cComponentRefer.ReferUpdate( this);
	            return( cComponentRefer);
			}
			return( null);
		}

		// ノード情報を取得する.
		public RalroTixComponentRefer SearchNode(string strNodeName)
		{
			return( this.SearchNode( strNodeName, RalroTixHashCodeUtil.CreateHashCode( strNodeName)));
		}
		
		// ノード情報を取得する.
		public RalroTixComponentRefer SearchNode(RalroTixHashCodeObj cNodeHashCodeObj)
		{
			// Uses the hash stored in the struct rather than recomputing it from m_Text.
			return( this.SearchNode( cNodeHashCodeObj.m_Text, cNodeHashCodeObj.m_TextHashCode));
		}
		
		// ノード情報を取得する.
		public RalroTixComponentRefer SearchNode(string strNodeName, uint unNodeNameHashCode)
		{
			// Binary search over the half-open range [nStart, nEnd) of the hash-sorted list.
			bool	bNameMis = false;
			int		nStart = 0;
			int		nEnd = this.m_ComponentReferList.Length;
			while(nStart<nEnd)
			{
				int	nCenter = (nStart+nEnd)/2;
				if(this.m_ComponentReferList[nCenter].m_ObjectNameHashCode == unNodeNameHashCode)
				{
					// Equal hashes with different names arise, for example, for names that differ
					// only in letter case, because GetByteCode folds case; the search then drops
					// to the full scan below.
					if(this.m_ComponentReferList[nCenter].m_ObjectName != strNodeName)
					{
						// HashCode一致、中身が違う_
						Debug.LogError("HashCode Same Error ... "+strNodeName+" , "+this.m_ComponentReferList[nCenter].m_ObjectName);
						bNameMis = true;
						break;
					}
	                this.m_ComponentReferList[nCenter].ReferUpdate( this);
	                return( this.m_ComponentReferList[nCenter]);
				}
				if(unNodeNameHashCode < this.m_ComponentReferList[nCenter].m_ObjectNameHashCode)
				{
					nEnd = nCenter;
				}else
				{
					nStart = nCenter+1;
				}
			}
			
			// No hash match at all means the name is absent, so the slow scan is skipped.
			if(!bNameMis)
			{
				return( null);
			}

			// HashCodeが同じ値のものの中から総当たりで探す.
			for(int i1=0 ; i1<this.m_ComponentReferList.Length ; ++i1)
			{
				// Checks every entry, comparing the hash and then the exact name, and returns the
				// first that matches both.
				RalroTixComponentRefer	cComponentRefer = this.m_ComponentReferList[ i1];
				if(cComponentRefer.m_ObjectNameHashCode != unNodeNameHashCode)
				{
					continue;
				}
				if(cComponentRefer.m_ObjectName != strNodeName)
				{
					continue;
				}
	            cComponentRefer.ReferUpdate( this);
	            return( cComponentRefer);
			}
			return( null);
		}
	}
}
