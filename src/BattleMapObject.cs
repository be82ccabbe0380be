/*
 * Exposes a battle map's inspector-assigned references (camera post-processing profiles, tile
 * root, block materials, light and background objects) through plain getters; nothing here assigns
 * or checks them, so an unset field comes back as null.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class BattleMapObject : MonoBehaviour
{

	[SerializeField]
	private PostProcessingProfile m_cMainCameraPostProcessingProfile;
	[SerializeField]
	private PostProcessingProfile m_cMapCameraPostProcessingProfile;

	[SerializeField]
	private GameObject m_cTileRoot;

	[SerializeField]
	private Material m_cMetalBlockMaterial;

	[SerializeField]
	private Material m_cNormalBlockMaterial;

	[SerializeField]
	private GameObject m_cLightObject;
	/// <summary>
	/// Renaming this serialized field would make Unity drop the value already saved in scenes or
	/// prefabs.
	/// </summary>
	[SerializeField]
	private GameObject m_cBackgroundtObject;
	public GameObject GetLightObject() { return m_cLightObject; }
	public GameObject GetBackgroundObject() { return m_cBackgroundtObject; }

	public PostProcessingProfile GetMainCameraPostProcessingProfile() { return m_cMainCameraPostProcessingProfile; }

	public PostProcessingProfile GetMapCameraPostProcessingProfile() { return m_cMapCameraPostProcessingProfile; }

	public GameObject GetTileRoot() { return m_cTileRoot; }

	public Material GetMetalBlockMaterial() { return m_cMetalBlockMaterial; }

	public Material GetNormalBlockMaterial() { return m_cNormalBlockMaterial; }
}
