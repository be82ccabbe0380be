using UnityEngine;
using UnityEngine.UI;

public class DebugScrollController : MonoBehaviour
{
    /// <summary>
    /// ベースになるオブジェクト
    /// </summary>
    private GameObject m_cBaseObj;

    /// <summary>
    /// 作りたくない
    /// </summary>
    public DebugScrollController()
    {

    }

    // Use this for initialization
    private void Awake()
    {
        // Needs a direct child named "BaseNode". Otherwise Find returns null and .gameObject
        // throws.
        m_cBaseObj = transform.Find("BaseNode").gameObject;
    }

    /// <summary>
    /// ScrollRectの中にNodeを作る
    /// </summary>
    /// <param name="nCreateCount"> 作る数 </param>
    public void CreateNode(int nCreateCount,string ButtonName)
    {
        // ScrollRectの空のオブジェクトに
        RectTransform scroll = this.transform as RectTransform;

        // ボタンを自動生成
        for (int i = 0; i < nCreateCount; ++i)
        {
            // ベースObjを複製
            GameObject rObj = Instantiate(m_cBaseObj) as GameObject;

            // Assigning parent keeps the clone's world position, not its local layout position.
            rObj.transform.parent = scroll;

            // クリックされたとき呼ばれるように
            int index = i;
            rObj.GetComponent<Button>().onClick.AddListener
                (
                () => 
                {
                    OnClick(index);
                }
                );
        }
    }

    /// <summary>
    /// クリックされたときに呼ばれる関数
    /// </summary>
    /// <param name="nIndex"> 押したやつのIndex番号 </param>
    public void OnClick(int nIndex)
    {
        
    }
}
