/*
 * Shows a reusable single-choice list panel through the static Open and Close. Open rebuilds one
 * button per name from a template, sets the header and keeps a callback. A click highlights that
 * row and passes its index to the callback. A filter box hides rows whose name lacks the typed
 * text and resizes the content. Awake registers the instance and starts the panel hidden, so Open
 * must come after Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace LANROLIA
{
    /// <summary>
    /// Per-row parts kept so rows can be destroyed on the next Open, matched by the filter and
    /// highlighted on click.
    /// </summary>
    public class CommonListData
    {
        public Transform m_cTrans;
        public Image m_cActive;
        public Image m_cDeactive;
        public Text m_cName;
        public Button m_cButton;
    }

    public class TimelineCommonListView : MonoBehaviour
    {
        public delegate void OnListViewClick(int nIndex);

        [SerializeField]
        private Text m_cHeaderName = null;
        [SerializeField]
        private RectTransform m_cContentsTrans = null;
        [SerializeField]
        private GameObject m_cNodeBase = null;
        [SerializeField]
        private InputField m_cFilter = null;

        private System.Collections.Generic.List<CommonListData> m_lstViewList = new System.Collections.Generic.List<CommonListData>();

        private OnListViewClick m_onClick = null;

        /// <summary>
        /// Set in Awake; the static Open and Close route through it, so they need an instance that
        /// has already woken.
        /// </summary>
        private static TimelineCommonListView s_cThis = null;

        private const float FILTER_HEIGHT = 40f;

        private const float COMMAND_HEIGHT = 50f;

        void Awake()
        {
            s_cThis = this;
            // s_cThis is already set on the line before, so the static Close works and the panel
            // starts hidden.
            Close();

            m_cFilter.onEndEdit.AddListener(delegate (string text)
            {
                Filter(text);
            });
        }

        private void Filter(string filter)
        {
            int nFilterCnt = 0;
            foreach (var it in m_lstViewList)
            {
                // Empty text shows every row; e.g. 5 rows with 2 matches leave a height of 2 * 50
                // + 40 = 140.
                if (it.m_cName.text.IndexOf(filter) < 0)
                {
                    it.m_cTrans.gameObject.SetActive(false);
                }
                else
                {
                    ++nFilterCnt;
                    it.m_cTrans.gameObject.SetActive(true);
                }
            }

            float fWidth = m_cContentsTrans.sizeDelta.x;
            float fHeight = nFilterCnt * COMMAND_HEIGHT + FILTER_HEIGHT;
            m_cContentsTrans.sizeDelta = new Vector2(fWidth, fHeight);
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 表示
        /// </summary>
        public static void Open(string strTitle, string[] aNames, OnListViewClick onClick)
        {
            s_cThis.Open_Inner(strTitle, aNames, onClick);
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public static void Close()
        {
            s_cThis.Close_Inner();
        }

        //---------------------------------------------------------------------------
        /// <summary>
        /// 表示
        /// </summary>
        public void Open_Inner(string strTitle, string[] aNames, OnListViewClick onClick)
        {
            // Clears the filter text so a new list opens unfiltered.
            m_cFilter.text = string.Empty;

            //--------------------------------------------
            // コモンリストの表示
            //--------------------------------------------
            gameObject.SetActive(true);

            // The template stays inactive; each clone is activated on its own below.
            m_cNodeBase.SetActive(false);

            // 前回の分を消去
            foreach (CommonListData data in m_lstViewList)
            {
                // Destroy removes the old rows at the end of the frame, while Clear drops them
                // from the list at once, so they no longer take part in filtering or clicks.
                Destroy(data.m_cTrans.gameObject);
            }

            m_lstViewList.Clear();

            for (int i = 0; i < aNames.Length; i++)
            {
                CommonListData cData = new CommonListData();
                GameObject go = Instantiate(m_cNodeBase, m_cContentsTrans);
                go.SetActive(true);

                cData.m_cTrans = go.transform;
                cData.m_cButton = go.GetComponent<Button>();
                cData.m_cActive = go.transform.Find("Image_ActiveBG").GetComponent<Image>();
                cData.m_cDeactive = go.transform.Find("Image_DeactiveBG").GetComponent<Image>();
                cData.m_cName = go.transform.Find("Text_Name").GetComponent<Text>();
                cData.m_cName.text = aNames[i];

                // Local copy so each row's listener keeps its own index instead of the loop's
                // final value.
                int nIndex = i;
                cData.m_cButton.onClick.AddListener(() => { this.OnClick(nIndex); });

                m_lstViewList.Add(cData);
            }

            float fWidth = m_cContentsTrans.sizeDelta.x;
            // E.g. 3 names give 3 * 50 + 40 = 190.
            float fHeight = m_lstViewList.Count * COMMAND_HEIGHT + FILTER_HEIGHT;
            m_cContentsTrans.sizeDelta = new Vector2(fWidth, fHeight);

            // 名前
            m_cHeaderName.text = strTitle;

            // クリック時のコールバック
            m_onClick = onClick;
        }

        //左クリック時
        public void OnClick(int nIndex)
        {
            // 全てのレイアウトを非表示
            foreach (CommonListData data in m_lstViewList)
            {
                data.m_cActive.enabled = false;
                data.m_cDeactive.enabled = true;
            }

            // 引数1にアクティブレイアウトを表示
            m_lstViewList[nIndex].m_cActive.enabled = true;
            // The index is the position in aNames and does not change with filtering, so the
            // callback can index that same array.
            m_lstViewList[nIndex].m_cDeactive.enabled = false;

            // Callback from the last Open, invoked without a null check.
            m_onClick(nIndex);
        }

        //---------------------------------------------------------------------------
        /// <summary>
        /// 非表示
        /// </summary>
        public void Close_Inner()
        {
            gameObject.SetActive(false);
        }

        //------------------------------------------------------------------------------
    }
}
