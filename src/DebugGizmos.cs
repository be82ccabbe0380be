/*
 * Draws debug shapes by reusing a fixed pool of mesh objects instead of Unity gizmos. Awake fills
 * the pool with four kinds of shape: solid and wire spheres and cubes. Each Draw call claims the
 * first free pooled object of its kind and places, scales and colors it. Update frees every
 * claimed object and parks it at the disable position, so a shape stays visible only if it is
 * drawn again every frame. A shape drawn by a script whose Update runs before this one is hidden
 * again before rendering, so visibility depends on script execution order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// デバッグ表示する用クラス
/// </summary>
public class DebugGizmos : MonoBehaviour
{
    /// <summary>
    /// The pool holds MAX_COUNT objects of each kind, 200 in all. A Draw call made after all
    /// objects of its kind are claimed in the same frame does nothing.
    /// </summary>
    private const int MAX_COUNT = 50;
    private const float ALPHA = 0.3f;
    /// <summary>
    /// Turns a radius into a uniform scale. For example, a radius of 1.5 gives a scale of 3 on
    /// every axis.
    /// </summary>
    private const float SCALE_RATE = 2.0f;

    public enum EGIZOMS_TYPE
    {
        eCUBE = 0,
        eSPHERE,
        eCUBE_WIRE,
        eSPHERE_WIRE,
    }

    public class GizmosData
    {
        public EGIZOMS_TYPE m_eType;
        public Transform m_cTrans;
        public MeshRenderer m_cRenderer;
        public bool m_bActive;
    }

    [SerializeField]
    private GameObject m_cSphereBase;

    [SerializeField]
    private GameObject m_cCubeBase;

    [SerializeField]
    private Material m_cNormalMaterial = null;

    [SerializeField]
    private Material m_cWireMaterial = null;

    static DebugGizmos s_cThis = null;
    /// <summary>
    /// The order is sphere/cube pairs first, then wire-sphere/wire-cube pairs. Draw calls scan the
    /// list and filter by m_eType, so order only decides which free object is picked.
    /// </summary>
    static List<GizmosData> s_lstGizmosList = new List<GizmosData>();
    /// <summary>
    /// When false, every Draw call returns before touching the pool, so nothing new appears.
    /// </summary>
    static public bool s_bVisualize = true;

    // Use this for initialization
    void Awake()
    {
        s_cThis = this;

        // Solid shapes use copies of m_cNormalMaterial; wire shapes are built in the next loop
        // from m_cWireMaterial.
        for (int count = 0; count < DebugGizmos.MAX_COUNT; count++)
        {
            GizmosData data;
            data = new GizmosData();
            data.m_cTrans = Object.Instantiate(m_cSphereBase.transform, this.transform);
            data.m_cRenderer = data.m_cTrans.GetComponent<MeshRenderer>();
            // Each pooled renderer gets its own Material copy, so setting one shape's color does
            // not recolor the others.
            data.m_cRenderer.material = new Material(m_cNormalMaterial);
            data.m_eType = EGIZOMS_TYPE.eSPHERE;
            data.m_bActive = false;
            // Unused objects are kept at the shared disable position rather than deactivated.
            data.m_cTrans.position = GlobalParam.s_vDisablePos3;
            s_lstGizmosList.Add(data);
            data = new GizmosData();
            data.m_cTrans = Object.Instantiate(m_cCubeBase.transform, this.transform);
            data.m_cRenderer = data.m_cTrans.GetComponent<MeshRenderer>();
            data.m_cRenderer.material = new Material(m_cNormalMaterial);
            data.m_eType = EGIZOMS_TYPE.eCUBE;
            data.m_bActive = false;
            data.m_cTrans.position = GlobalParam.s_vDisablePos3;
            s_lstGizmosList.Add(data);
        }

        for (int count = 0; count < DebugGizmos.MAX_COUNT; count++)
        {
            GizmosData data;
            data = new GizmosData();
            data.m_cTrans = Object.Instantiate(m_cSphereBase.transform, this.transform);
            data.m_cRenderer = data.m_cTrans.GetComponent<MeshRenderer>();
            data.m_cRenderer.material = new Material(m_cWireMaterial);
            data.m_eType = EGIZOMS_TYPE.eSPHERE_WIRE;
            data.m_bActive = false;
            data.m_cTrans.position = GlobalParam.s_vDisablePos3;
            s_lstGizmosList.Add(data);
            data = new GizmosData();
            data.m_cTrans = Object.Instantiate(m_cCubeBase.transform, this.transform);
            data.m_cRenderer = data.m_cTrans.GetComponent<MeshRenderer>();
            data.m_cRenderer.material = new Material(m_cWireMaterial);
            data.m_eType = EGIZOMS_TYPE.eCUBE_WIRE;
            data.m_bActive = false;
            data.m_cTrans.position = GlobalParam.s_vDisablePos3;
            s_lstGizmosList.Add(data);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Resets only claimed entries. Free ones are already parked.
        for (int count = 0; count < s_lstGizmosList.Count; count++)
        {
            GizmosData data = s_lstGizmosList[count];
            if (!data.m_bActive)
                continue;
            data.m_bActive = false;

            data.m_cTrans.position = GlobalParam.s_vDisablePos3;
        }
    }

    public static void DrawSphere(Vector3 vPos, float fRadius, Color cColor, float fAlpha = ALPHA, string strName = "DrawSphereWire")
    {
        if (!s_bVisualize)
            return;
        // Linear scan for the first free entry of the right type. Once one is claimed, the loop
        // breaks, so one call claims at most one object.
        for (int count = 0; count < s_lstGizmosList.Count; count++)
        {
            GizmosData data = s_lstGizmosList[count];
            if (data.m_bActive)
                continue;
            if (data.m_eType != EGIZOMS_TYPE.eSPHERE)
                continue;
            data.m_bActive = true;
            data.m_cTrans.position = vPos;
            // The object's scale is the diameter. For example, a radius of 0.5 gives a scale of
            // 0.5 × 2 = 1.
            data.m_cTrans.localScale = GlobalParam.vOne * fRadius * SCALE_RATE;
            // The fAlpha argument replaces the alpha of cColor; only its RGB is kept.
            data.m_cRenderer.material.color = new Color(cColor.r, cColor.g, cColor.b, fAlpha);
            data.m_cTrans.name = strName;
            break;
        }
    }

    public static void DrawCube(Vector3 vPos, Vector3 vSize, Quaternion qRot, Color cColor, float fAlpha = ALPHA, string strName = "DrawCubeWire")
    {
        if (!s_bVisualize)
            return;
        for (int count = 0; count < s_lstGizmosList.Count; count++)
        {
            GizmosData data = s_lstGizmosList[count];
            if (data.m_bActive)
                continue;
            if (data.m_eType != EGIZOMS_TYPE.eCUBE)
                continue;
            data.m_bActive = true;
            data.m_cTrans.position = vPos;
            data.m_cTrans.localScale = vSize;
            data.m_cTrans.rotation = qRot;
            data.m_cRenderer.material.color = new Color(cColor.r, cColor.g, cColor.b, fAlpha);
            data.m_cTrans.name = strName;
            break;
        }
    }

    public static void DrawSphereWire(Vector3 vPos, float fRadius, Color cColor, float fAlpha = ALPHA, string strName = "DrawSphereWire")
    {
        if (!s_bVisualize)
            return;
        for (int count = 0; count < s_lstGizmosList.Count; count++)
        {
            GizmosData data = s_lstGizmosList[count];
            if (data.m_bActive)
                continue;
            if (data.m_eType != EGIZOMS_TYPE.eSPHERE_WIRE)
                continue;
            data.m_bActive = true;
            data.m_cTrans.position = vPos;
            data.m_cTrans.localScale = GlobalParam.vOne * fRadius * 2;
            // The color goes to the material's _LineColor property instead of its main color, so
            // it only shows if the wire material's shader uses that property.
            data.m_cRenderer.material.SetColor("_LineColor", new Color(cColor.r, cColor.g, cColor.b, fAlpha));
            data.m_cTrans.name = strName;
            break;
        }
    }

    public static void DrawCubeWire(Vector3 vPos, Vector3 vSize, Quaternion qRot, Color cColor, float fAlpha = ALPHA, string strName = "DrawCubeWire")
    {
        if (!s_bVisualize)
            return;
        for (int count = 0; count < s_lstGizmosList.Count; count++)
        {
            GizmosData data = s_lstGizmosList[count];
            if (data.m_bActive)
                continue;
            if (data.m_eType != EGIZOMS_TYPE.eCUBE_WIRE)
                continue;
            data.m_bActive = true;
            data.m_cTrans.position = vPos;
            data.m_cTrans.localScale = vSize;
            data.m_cTrans.rotation = qRot;
            data.m_cRenderer.material.color = new Color(cColor.r, cColor.g, cColor.b, fAlpha);
            data.m_cTrans.name = strName;
            break;
        }
    }
}
