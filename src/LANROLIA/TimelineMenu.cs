/*
 * Drives the timeline editor's top menu: it hides and shows the right-hand panel and runs the
 * overwrite save, save-as and load flows through TimelineEditorManager. Start wires each button to
 * OnMenuButtonClick or to a dialog handler, then closes the dialogs. Save-as and load open a modal
 * panel and set m_bClickLock, so menu clicks are ignored until save-as decide or cancel, a
 * successful load, or a load cancel clears the lock. Save, save-as and load are refused while
 * TimelinePlayableMenu reports playback. The load list is rebuilt from a template row each time it
 * opens, and the file name label shows the name last saved or loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace LANROLIA
{
    public class TimelineMenu : MonoBehaviour
    {
        /// <summary>
        /// 再生、ループ確認バーを隠すためのViewの位置
        /// </summary>
        private const float HIDDEN_PLAYABLE_WINDOW_POS_Y = -350f;
        /// <summary>
        /// ボタンの種類
        /// </summary>
        private enum EBUTTON_TYPE
        {
            /// <summary>
            /// 右側の詳細メニューを隠す
            /// </summary>
            eHIDE,
            /// <summary>
            /// 右側の詳細メニューを表示
            /// </summary>
            eSHOW,
            /// <summary>
            /// 上書き保存
            /// </summary>
            eOVERWRITE_SAVE,
            /// <summary>
            /// 名前をつけて保存
            /// </summary>
            eSAVEAS,
            /// <summary>
            /// ロード
            /// </summary>
            eLOAD,

        }

        /// <summary>
        /// The hide and show buttons take turns: eHIDE and eSHOW each activate one and deactivate
        /// the other, and Start begins with the show button hidden.
        /// </summary>
        [SerializeField]
        private Button m_cMenuHideButton;

        [SerializeField]
        private Button m_cMenuShowButton;

        /// <summary>
        /// Overwrite save writes under TimelineEditorManager.s_strLoadFilename, so it stays hidden
        /// until a successful save-as or load.
        /// </summary>
        [SerializeField]
        private Button m_cSaveButton;

        [SerializeField]
        private Button m_cSaveAsButton;

        [SerializeField]
        private Button m_cLoadButton;

        /// <summary>
        /// Save-as panel holding the name input and the decide and cancel buttons; eSAVEAS shows it
        /// and OnSaveAsMenuClick hides it.
        /// </summary>
        [SerializeField]
        private GameObject m_cSaveAsRoot;

        [SerializeField]
        private Button m_cSaveAsDecideButton;

        [SerializeField]
        private Button m_cSaveAsCancelButton;

        [SerializeField]
        private InputField m_cSaveAsNameInput;

        [SerializeField]
        private GameObject m_cLoadListViewRoot;

        /// <summary>
        /// Parent of the load rows; its height is recomputed whenever rows are built or filtered,
        /// so the scroll range fits the visible rows.
        /// </summary>
        [SerializeField]
        private RectTransform m_cLoadListViewContentsTrans;

        /// <summary>
        /// Template row, cloned once per asset file; it is deactivated after cloning so only clones
        /// show, and its height sets the list height.
        /// </summary>
        [SerializeField]
        private GameObject m_cLoadEventDataNodeBase;

        [SerializeField]
        private Button m_cLoadEventCancelButton;

        [SerializeField]
        private InputField m_cLoadListFilter;
        
        [SerializeField]
        private Text m_cDebugFileNameText;

        /// <summary>
        /// True while the save-as or load panel is open; OnMenuButtonClick returns at once while it
        /// is set.
        /// </summary>
        private bool m_bClickLock;

        /// <summary>
        /// Rows from the last SetupLoadEventData; a row's position here is the index it passes to
        /// TimelineEditorManager.Load, and its text is what the filter searches.
        /// </summary>
        private List<TimelineLoadNodeData> m_lstLoadNodeList = new List<TimelineLoadNodeData>();

        private void Start()
        {
            // Each menu button forwards one fixed button type to the shared handler.
            m_cMenuHideButton.onClick.AddListener(() =>
            {
                OnMenuButtonClick(EBUTTON_TYPE.eHIDE);
            });

            m_cMenuShowButton.onClick.AddListener(() =>
            {
                OnMenuButtonClick(EBUTTON_TYPE.eSHOW);
            });

            m_cSaveButton.onClick.AddListener(() =>
            {
                OnMenuButtonClick(EBUTTON_TYPE.eOVERWRITE_SAVE);
            });

            m_cSaveAsButton.onClick.AddListener(() =>
            {
                OnMenuButtonClick(EBUTTON_TYPE.eSAVEAS);
            });

            m_cLoadButton.onClick.AddListener(() =>
            {
                OnMenuButtonClick(EBUTTON_TYPE.eLOAD);
            });

            m_cLoadEventCancelButton.onClick.AddListener(() =>
            {
                OnCancelLoadAsset();
            });

            // Decide and cancel share one handler, told apart by the flag: false saves, true
            // cancels.
            m_cSaveAsDecideButton.onClick.AddListener(() =>
            {
                OnSaveAsMenuClick(false);
            });

            m_cSaveAsCancelButton.onClick.AddListener(() =>
            {
                OnSaveAsMenuClick(true);
            });

            // Filtering runs when editing ends, not on every keystroke.
            m_cLoadListFilter.onEndEdit.AddListener((string text) =>
            {
                LoadListFilter(text);
            });

            // Start state: both dialogs closed, overwrite save hidden until a file name exists,
            // and the file name label empty.
            m_cLoadListViewRoot.SetActive(false);
            m_cSaveAsRoot.SetActive(false);
            m_cMenuShowButton.gameObject.SetActive(false);
            m_cSaveButton.gameObject.SetActive(false);

            SetDebugShow();
            m_cSaveAsNameInput.text = string.Empty;
        }

        private void OnMenuButtonClick( EBUTTON_TYPE eType )
        {
            // Ignores every menu button, hide and show included, while a modal panel holds the
            // lock.
            if (m_bClickLock)
            {
                return;
            }

            RectTransform cPlayableMenuTrans = TimelineEditorManager.GetPlayableMenu().transform as RectTransform;
            TimelineCommandMenu cCommandMenu = TimelineEditorManager.GetCommandMenu();

            switch (eType)
            {
                //右側を閉じる
                case EBUTTON_TYPE.eHIDE:
                    m_cMenuHideButton.gameObject.SetActive(false);
                    m_cMenuShowButton.gameObject.SetActive(true);
                    // The playback bar is pushed 350 units down out of view instead of being
                    // deactivated; eSHOW puts it back at 0,0.
                    cPlayableMenuTrans.anchoredPosition = new Vector2(0f, HIDDEN_PLAYABLE_WINDOW_POS_Y);
                    cCommandMenu.gameObject.SetActive(false);
                    m_cDebugFileNameText.gameObject.SetActive(false);
                    break;

                //右側を表示
                case EBUTTON_TYPE.eSHOW:
                    m_cMenuShowButton.gameObject.SetActive(false);
                    m_cMenuHideButton.gameObject.SetActive(true);
                    cPlayableMenuTrans.anchoredPosition = new Vector2(0f, 0f);
                    cCommandMenu.gameObject.SetActive(true);
                    m_cDebugFileNameText.gameObject.SetActive(true);
                    break;

                //名前をつけて保存
                case EBUTTON_TYPE.eSAVEAS:
                    // While playing, save-as and load do nothing, and no lock is taken.
                    if( TimelinePlayableMenu.IsPlaying() == false )
                    {
                        m_cSaveAsRoot.SetActive(true);
                        SetClickLock(true);
                    }
                    break;

                //上書き保存
                case EBUTTON_TYPE.eOVERWRITE_SAVE:
                    if( TimelinePlayableMenu.IsPlaying() == false )
                    {
                        // Saves under the name from the last save-as or load and passes true as
                        // the second flag, where save-as passes false.
                        TimelineEditorManager.Save(TimelineEditorManager.s_strLoadFilename, true);
                    }
                    break;

                //ロード
                case EBUTTON_TYPE.eLOAD:
                    if( TimelinePlayableMenu.IsPlaying() == false )
                    {
                        SetupLoadEventData();
                        SetClickLock(true);
                    }
                    break;
            }
        }

        private void OnSaveAsMenuClick( bool bCancel )
        {
            // Cancel clears the file name label. Decide with an empty name returns early and
            // leaves the panel open and the lock set; both other paths reset the input, close the
            // panel and release the lock.
            if (bCancel)
            {
                SetDebugShow();
            }
            else
            {
                string strSaveName = m_cSaveAsNameInput.text;

                if (string.IsNullOrEmpty(strSaveName))
                {
                    return;
                }

                TimelineEditorManager.Save(strSaveName, false);
                // After save-as the label shows the new name, and overwrite save becomes
                // available.
                SetDebugShow(strSaveName);
				m_cSaveButton.gameObject.SetActive(true);
			}

            m_cSaveAsNameInput.text = string.Empty;
            m_cSaveAsRoot.SetActive(false);
            SetClickLock(false);
        }

        /// <summary>
        /// ロード用のイベントデータの作成
        /// </summary>
        private void SetupLoadEventData()
        {
            // The filter is cleared first, so every freshly built row starts visible.
            m_cLoadListFilter.text = string.Empty;

            m_cLoadListViewRoot.SetActive(true);

            // Destroy is deferred to the end of the frame in Unity, but the list is cleared at
            // once, so old rows are never reused.
            foreach (TimelineLoadNodeData cItem in m_lstLoadNodeList)
            {
                Destroy(cItem.m_cObj);
            }
            m_lstLoadNodeList.Clear();

            RectTransform cBaseNodeTrans = m_cLoadEventDataNodeBase.transform as RectTransform;

            int nIndex = 0;
            string[] aFileList = TimelineEditorManager.GetLoadAssetsList();

            foreach (string file in aFileList)
            {
                // Clones are parented to the content transform. The template is inactive after an
                // earlier run, so each clone is activated.
                GameObject obj = Instantiate(m_cLoadEventDataNodeBase, m_cLoadListViewContentsTrans);

                // Name and label are the asset path with the editor event-data folder prefix
                // removed; e.g. that prefix followed by sample becomes sample.
                obj.name = file.Replace("Assets/ImportAssets/LANROLIAEditor/EventData/", string.Empty);
                obj.SetActive(true);

                // A per-iteration copy, so each closure keeps its own index; capturing nIndex
                // would give every button the final count.
                int nLocalIndex = nIndex;

                Button btn = obj.GetComponent<Button>();
                {
                    btn.onClick.AddListener(() =>
                    {
                        OnSelectedLoadAsset(nLocalIndex);
                    });
                }

                // Each row needs a child named Text_Name with a Text component.
                Text txt = obj.transform.Find("Text_Name").GetComponent<Text>();
                {
                    txt.text = obj.name;
                }
                m_lstLoadNodeList.Add( new TimelineLoadNodeData() { m_cObj = obj, m_cText = txt } );
                nIndex += 1;
            }

            m_cLoadEventDataNodeBase.SetActive(false);

            float fWidth = m_cLoadListViewContentsTrans.sizeDelta.x;
            float fHeight = cBaseNodeTrans.sizeDelta.y;
            // Height is the template row height times the file count, plus 50; e.g. 40-unit rows
            // and 6 files give 290.
            m_cLoadListViewContentsTrans.sizeDelta = new Vector2(fWidth, (fHeight * aFileList.Length) + 50f);

            // Both editor menus are hidden while the list is open; a successful selection or a
            // cancel shows them again.
            TimelineEditorManager.GetPlayableMenu().gameObject.SetActive(false);
            TimelineEditorManager.GetCommandMenu().gameObject.SetActive(false);
        }

        /// <summary>
        /// ロードリストのフィルター
        /// </summary>
        private void LoadListFilter( string filter )
        {
            int nShowCount = 0;
            foreach ( TimelineLoadNodeData cItem in m_lstLoadNodeList )
            {
                // IndexOf(string) compares case-sensitively under the current culture, and an
                // empty filter matches every row.
                if( cItem.m_cText.text.IndexOf(filter) < 0 )
                {
                    cItem.m_cObj.SetActive(false);
                }
                else
                {
                    nShowCount += 1;
                    cItem.m_cObj.SetActive(true);
                }
            }

            float fWidth = m_cLoadListViewContentsTrans.sizeDelta.x;
            // A fixed 50 per visible row plus 40; e.g. 3 matches give 190.
            float fHeight = nShowCount * 50f + 40;
            m_cLoadListViewContentsTrans.sizeDelta = new Vector2(fWidth, fHeight);
        }

        /// <summary>
        /// ロード選択時の接語
        /// </summary>
        private void OnSelectedLoadAsset(int nIndex)
        {
            // Load receives the row's position in the file list as built and reports success.
            bool bResult = TimelineEditorManager.Load( nIndex );

            if( bResult )
            {
                TimelineEditorManager.GetPlayableMenu().gameObject.SetActive(true);
                TimelineEditorManager.GetCommandMenu().gameObject.SetActive(true);
                m_cLoadListViewRoot.SetActive(false);
                m_cSaveButton.gameObject.SetActive(true);
                SetClickLock(false);
                SetDebugShow(TimelineEditorManager.s_strLoadFilename);
            }
            else
            {
                // On failure only the label is cleared; the list stays open and the lock stays
                // set, so the user can pick another file or cancel.
                SetDebugShow();
            }
        }

        /// <summary>
        /// ロード選択時処理キャンセル
        /// </summary>
        private void OnCancelLoadAsset()
        {
            // Cancel restores both menus and releases the lock, but leaves the file name label as
            // it was.
            m_cLoadListViewRoot.SetActive(false);
            TimelineEditorManager.GetPlayableMenu().gameObject.SetActive(true);
            TimelineEditorManager.GetCommandMenu().gameObject.SetActive(true);

            SetClickLock(false);
        }

        /// <summary>
        /// クリック出来ないようにロックする
        /// </summary>
        public void SetClickLock(bool bLock)
        {
            m_bClickLock = bLock;
        }

        /// <summary>
        /// デバッグ用のファイル名表示
        /// </summary>
        private void SetDebugShow(string strFileName = null)
        {
            // Null clears the label; any other string, even an empty one, is shown after the
            // prefix.
            if(strFileName != null)
            {
                m_cDebugFileNameText.text = "ファイル名：" + strFileName;
            }
            else
            {
                m_cDebugFileNameText.text = string.Empty;
            }
        }
    }
}
