/*
 * Component holding two inspector-editable lists, one of objects and one of integer table IDs.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetPack : MonoBehaviour {
	public List<Object> m_cAssetList = new List<Object>();
	public List<int> m_cTableIDList = new List<int>();
}
