using UnityEngine;
using UnityEngine.UI;

public class GetTransformValue : MonoBehaviour
{
    // コンソールに表示したいObjを入れさせる
    [SerializeField]
    public GameObject m_cObj;

    [SerializeField]
    public string m_strName = string.Empty;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ViewPosition()
    {
        // Overwrites m_strName with the position in Vector3.ToString format, so the inspector
        // shows it.
        m_strName = m_cObj.transform.position.ToString();
    }
}
