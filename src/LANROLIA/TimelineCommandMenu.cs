/*
 * Builds a two-level command picker. Start creates one button per TimelineDefine.COMMAND_LIST
 * entry. A top click rebuilds the sub list from that command's sub-command data and highlights the
 * choice, and a sub click highlights its node and forwards the index to the command's
 * OnSelectSubCommand. The two selection indices are static, so the static getters can report the
 * current choice anywhere; they return null until Awake has run. Each list has a filter box that
 * hides non-matching nodes and resizes its content.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


namespace LANROLIA
{
    public class TimelineCommandMenu : MonoBehaviour
    {
        /// <summary>
        /// Keeps the parts of one menu button that selection and filtering need: its root object to
        /// hide, its label to match, and the two backgrounds swapped to show the selected state.
        /// </summary>
        private class UICommandNodeData
        {
            public GameObject m_cObj;
            public Text m_cDisplayName;
            public Image m_cActiveBG;
            public Image m_cDeactiveBG;
        }

        /// <summary>
        /// Extra content height added to the nodes' own height; each node adds 50, so 4 visible
        /// nodes give 4 * 50 + 40 = 240.
        /// </summary>
        private const float FILTER_HEIGHT = 40f;

        [SerializeField]
        private GameObject m_cTopCommandRoot = null;
        [SerializeField]
        private RectTransform m_cTopMenuContentsTrans = null;
        [SerializeField]
        private GameObject m_cTopCommandBaseObj = null;
        [SerializeField]
        private GameObject m_cSubCommandRoot = null;
        [SerializeField]
        private RectTransform m_cSubMenuContentsTrans = null;
        [SerializeField]
        private GameObject m_cSubCommandBaseObj = null;
        [SerializeField]
        private InputField m_cTopCommandFilter = null;
        [SerializeField]
        private InputField m_cSubCommandFilter = null;

        private System.Collections.Generic.List<UICommandNodeData> m_lstTopCommandNodeList =
            new System.Collections.Generic.List<UICommandNodeData>();

        private System.Collections.Generic.List<UICommandNodeData> m_lstSubCommandNodeList =
            new System.Collections.Generic.List<UICommandNodeData>();


        /// <summary>
        /// Static so the static getters can read the current choice; -1 means no top command is
        /// selected.
        /// </summary>
        private static int m_cSelectedTopIndex = -1;

        /// <summary>
        /// Reset to -1 on every top click, because the sub list it indexes is rebuilt then.
        /// </summary>
        private static int m_cSelectedSubIndex = -1;

        //------------------------------------------------------------------------------
        private static TimelineCommandMenu s_cThis = null;
        private static bool s_bSelf = false;
        //------------------------------------------------------------------------------

        private void Awake()
        {
            s_cThis = this;
            // The assignment just before makes this true once Awake has run; until then the static
            // getters return null.
            s_bSelf = s_cThis == null ? false : true;
        }

        void Start()
        {
            m_lstTopCommandNodeList.Clear();

            for (int i = 0; i < TimelineDefine.COMMAND_LIST.Length; i++)
            {
                // Each command is initialised before its display name is read from GetCommandData.
                TimelineDefine.COMMAND_LIST[i].InitCommand();
                
                string strName = TimelineDefine.COMMAND_LIST[i].GetCommandData().m_strDisplayName;

                GameObject cCopyObj = Instantiate(m_cTopCommandBaseObj, m_cTopMenuContentsTrans);
                Transform cCopyTrans = cCopyObj.transform;
                // Suffix is the index with two digits, e.g. index 3 becomes "03".
                cCopyObj.name = cCopyObj.name + (i.ToString("00"));

                Text cText = cCopyTrans.Find("Text_Name").GetComponent<Text>();
                cText.text = strName;

                // Copied into a local so each listener keeps its own index; capturing the loop
                // variable directly would give every button its final value.
                int nCnt = i;
                Button cButton = cCopyTrans.GetComponent<Button>();
                cButton.onClick.AddListener(() => { OnTopCommandClick(nCnt); });

                Image cActive = cCopyTrans.Find("Image_ActiveBG").GetComponent<Image>();
                Image cDeactive = cCopyTrans.Find("Image_DeactiveBG").GetComponent<Image>();
                // Every top node starts unselected.
                cActive.enabled = false;
                cDeactive.enabled = true;

                UICommandNodeData cNodeData = new UICommandNodeData();
                cNodeData.m_cObj = cCopyObj;
                cNodeData.m_cDisplayName = cText;
                cNodeData.m_cActiveBG = cActive;
                cNodeData.m_cDeactiveBG = cDeactive;
                m_lstTopCommandNodeList.Add(cNodeData);
            }

            float fWidth = m_cTopMenuContentsTrans.sizeDelta.x;
            // Uses the full node count, since nothing is filtered yet.
            float fHeight = m_lstTopCommandNodeList.Count * 50f + FILTER_HEIGHT;
            m_cTopMenuContentsTrans.sizeDelta = new Vector2(fWidth, fHeight);

            // Hidden only after cloning, so the clones, made while it was still active, stay
            // visible.
            m_cTopCommandBaseObj.SetActive(false);
            // The sub list stays hidden until a top command with sub-commands is clicked.
            m_cSubCommandRoot.gameObject.SetActive(false);

            // onEndEdit fires when editing finishes, not on each keystroke, so the list is
            // refiltered once per edit.
            m_cTopCommandFilter.onEndEdit.AddListener(delegate (string text)
            {
                TopCommandListFilter(text);
            });

            m_cSubCommandFilter.onEndEdit.AddListener(delegate (string text)
            {
                SubCommandListFilter(text);
            });
        }

        private void TopCommandListFilter(string filter)
        {
            int nFilterCnt = 0;
            foreach (var it in m_lstTopCommandNodeList)
            {
                // IndexOf returns 0 for an empty filter, so clearing the box shows every node
                // again; any other text keeps only names that contain it.
                if (it.m_cDisplayName.text.IndexOf(filter) < 0)
                {
                    it.m_cObj.SetActive(false);
                }
                else
                {
                    ++nFilterCnt;
                    it.m_cObj.SetActive(true);
                }
            }

            float fWidth = m_cTopMenuContentsTrans.sizeDelta.x;
            // Height follows only the visible nodes, e.g. 2 matches give 2 * 50 + 40 = 140.
            float fHeight = nFilterCnt * 50f + FILTER_HEIGHT;
            m_cTopMenuContentsTrans.sizeDelta = new Vector2(fWidth, fHeight);
        }

        private void SubCommandListFilter(string filter)
        {
            int nFilterCnt = 0;

            foreach (var it in m_lstSubCommandNodeList)
            {
                // Same rule as the top list, applied to the nodes of the current sub list.
                if (it.m_cDisplayName.text.IndexOf(filter) < 0)
                {
                    it.m_cObj.SetActive(false);
                }
                else
                {
                    ++nFilterCnt;
                    it.m_cObj.SetActive(true);
                }
            }

            float fWidth = m_cSubMenuContentsTrans.sizeDelta.x;
            float fHeight = nFilterCnt * 50f + FILTER_HEIGHT;
            m_cSubMenuContentsTrans.sizeDelta = new Vector2(fWidth, fHeight);
        }

        // 左クリック時
        private void OnTopCommandClick(int nIndex)
        {
            // 子オブジェクトの削除
            m_cSubCommandFilter.text = string.Empty;

            // The first two children of the sub content stay in place and only those from index 2
            // on are destroyed, so each rebuild starts from the same fixed children.
            for (int i = 2; i < m_cSubMenuContentsTrans.childCount; i++)
            {
                Destroy(m_cSubMenuContentsTrans.GetChild(i).gameObject);
            }

            // Cleared here so the list only ever holds the nodes built below for this top command.
            m_lstSubCommandNodeList.Clear();

            TimelineCommandBase commandBase = TimelineDefine.COMMAND_LIST[nIndex];

            // サブコマンドがあったら
            // 子オブジェクトの選択肢表示
            if (TimelineDefine.COMMAND_LIST[nIndex].ExistSubCommand())
            {
                m_cSubCommandRoot.gameObject.SetActive(true);

                var subCommand = commandBase.GetCommandData().m_lstSubCommandList;

                for (int i = 0; i < subCommand.Count; i++)
                {
                    // Each clone is activated explicitly, because the template is deactivated
                    // after the first build and later clones would copy its inactive state.
                    GameObject go = Instantiate(m_cSubCommandBaseObj, m_cSubMenuContentsTrans);
                    Transform trans = go.transform;
                    go.name = go.name + (i.ToString("00"));
                    go.SetActive(true);

                    Text text = trans.Find("Text_Name").GetComponent<Text>();
                    text.text = subCommand[i].m_strDisplayName;

                    // Local copy for the same reason as in Start: each button must keep its own
                    // index.
                    int nCnt = i;
                    Button button = trans.GetComponent<Button>();
                    button.onClick.AddListener(() => { OnSubCommandClick(nCnt); });

                    Image cActive = trans.Find("Image_ActiveBG").GetComponent<Image>();
                    Image cDeactive = trans.Find("Image_DeactiveBG").GetComponent<Image>();

                    UICommandNodeData cNodeData = new UICommandNodeData();
                    cNodeData.m_cObj = go;
                    cNodeData.m_cDisplayName = text;
                    cNodeData.m_cActiveBG = cActive;
                    cNodeData.m_cDeactiveBG = cDeactive;
                    m_lstSubCommandNodeList.Add(cNodeData);
                }

                float fWidth = m_cSubMenuContentsTrans.sizeDelta.x;
                // E.g. 3 sub-commands give 3 * 50 + 40 = 190.
                float fHeight = m_lstSubCommandNodeList.Count * 50f + FILTER_HEIGHT;
                m_cSubMenuContentsTrans.sizeDelta = new Vector2(fWidth, fHeight);

                m_cSubCommandBaseObj.SetActive(false);
            }
            else
            {
                // Commands without sub-commands hide the sub list, and the cleared node list
                // leaves nothing to select there.
                m_cSubCommandRoot.gameObject.SetActive(false);
            }



            // Turns the previous top highlight off before lighting the new one; clicking the same
            // command again leaves it lit.
            if (m_cSelectedTopIndex >= 0)
            {
                m_lstTopCommandNodeList[m_cSelectedTopIndex].m_cDeactiveBG.enabled = true;
                m_lstTopCommandNodeList[m_cSelectedTopIndex].m_cActiveBG.enabled = false;
            }

            m_lstTopCommandNodeList[nIndex].m_cDeactiveBG.enabled = false;
            m_lstTopCommandNodeList[nIndex].m_cActiveBG.enabled = true;


            m_cSelectedTopIndex = nIndex;
            // Any earlier sub choice belonged to the old list, so it is dropped.
            m_cSelectedSubIndex = -1;

        }

        // 左クリック時
        private void OnSubCommandClick(int nIndex)
        {
            // Same swap as for the top list: unlight the previous sub node, then light the clicked
            // one.
            if (m_cSelectedSubIndex >= 0)
            {
                m_lstSubCommandNodeList[m_cSelectedSubIndex].m_cDeactiveBG.enabled = true;
                m_lstSubCommandNodeList[m_cSelectedSubIndex].m_cActiveBG.enabled = false;
            }

            m_lstSubCommandNodeList[nIndex].m_cDeactiveBG.enabled = false;
            m_lstSubCommandNodeList[nIndex].m_cActiveBG.enabled = true;

            m_cSelectedSubIndex = nIndex;

            // Sub nodes only exist after a top click, so this index points at the command their
            // list was built from.
            TimelineCommandBase cCommand = TimelineDefine.COMMAND_LIST[m_cSelectedTopIndex];
            cCommand.OnSelectSubCommand(nIndex);
        }

        //----------------------------------------------------------------------------------------
        /// <summary>
        /// サブコマンドのメニューリストを非表示にする
        /// </summary>
        public void HideSubCommandMenu()
        {
            m_cSubCommandRoot.gameObject.SetActive(false);

            if (m_cSelectedTopIndex >= 0)
            {
                m_lstTopCommandNodeList[m_cSelectedTopIndex].m_cDeactiveBG.enabled = true;
                m_lstTopCommandNodeList[m_cSelectedTopIndex].m_cActiveBG.enabled = false;
                // Only the top index is reset; the sub index may keep its value, but
                // GetSelectedSubCommand still returns null while the top index is negative.
                m_cSelectedTopIndex = -1;
            }
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// 取り出しコマンド
        /// </summary>
        public static TimelineCommandBase GetSelectedCommand()
        {
            // Null until Awake has run, and null while no top command is chosen.
            if (!s_bSelf) { return null; }

            if (m_cSelectedTopIndex < 0)
            {
                return null;
            }

            TimelineCommandBase cCommand = TimelineDefine.COMMAND_LIST[m_cSelectedTopIndex];
            return cCommand;
        }

        /// <summary>
        /// 選択したサブコマンド情報を返す
        /// </summary>
        public static SubCommandData GetSelectedSubCommand()
        {
            if (!s_bSelf) { return null; }

            if (m_cSelectedTopIndex < 0)
            {
                return null;
            }

            // Both levels must be chosen; the sub index is looked up in the same sub-command list
            // the nodes were built from.
            if (m_cSelectedSubIndex < 0) { return null; }

            TimelineCommandBase cCommand = TimelineDefine.COMMAND_LIST[m_cSelectedTopIndex];
            SubCommandData cSubCommand = cCommand.GetCommandData().m_lstSubCommandList[m_cSelectedSubIndex];
            return cSubCommand;
        }
    }
}
