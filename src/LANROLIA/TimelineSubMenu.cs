/*
 * Provides a single context menu that reuses a fixed pool of child buttons. Open converts a screen
 * point into the parent rect's local space through the editor camera, places the panel there, and
 * binds one pooled button per entry to that entry's callback. Close moves the panel far off screen
 * instead of deactivating it. Start records the last started instance as the static target, so the
 * static Open and Close work only after Start; while the menu is open, releasing the left or right
 * mouse button closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace LANROLIA
{
    public class SubMenuButtonData
    {
        public OnMenuClickEvent m_cEvent;
        public string m_strName;

        public SubMenuButtonData(string strName, OnMenuClickEvent cEvent)
        {
            m_cEvent = cEvent;
            m_strName = strName;
        }
    }

    public class TimelineSubMenu : MonoBehaviour
    {
        /// <summary>
        /// Static handle set in Start; both static methods go through it.
        /// </summary>
        static TimelineSubMenu s_cThis = null;

        private bool m_bOpen = false;
        private RectTransform m_cRectTrans = null;
        private Button[] m_aButtonList;
        List<SubMenuButtonData> m_lstButtonList;

        private void Start()
        {
            s_cThis = this;
            m_cRectTrans = GetComponent<RectTransform>();
            m_aButtonList = GetComponentsInChildren<Button>();

            Close();
        }

        private void Update()
        {
            if (m_bOpen)
            {
                if( Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) )
                {
                    Close();
                }
            }
        }

        static public void Open(Vector3 vWorldPos, List<SubMenuButtonData> lstButtonList)
        {
            s_cThis.Open_Inner(vWorldPos, lstButtonList);
        }

        static public void Close()
        {
            s_cThis.Close_Inner();
        }
        
        public void Open_Inner(Vector3 vWorldPos, List<SubMenuButtonData> lstButtonList)
        {
            // Opening while already open is ignored, and more entries than pooled buttons abort
            // with an error.
            if (m_bOpen)
            {
                return;
            }

            if( lstButtonList.Count > m_aButtonList.Length )
            {
                Debug.LogError("[TimelineSubMenu]イベント数がボタンより多いです");
                return;
            }

            m_bOpen = true;

            RectTransform cRootTrans = m_cRectTrans.parent as RectTransform;
            Camera cEditor = TimelineEditorManager.GetEditorCamera();
            Vector2 vLocalPos = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(cRootTrans, vWorldPos, cEditor, out vLocalPos);

            m_cRectTrans.localPosition = vLocalPos;
            
            m_lstButtonList = lstButtonList;
            foreach (Button cButton in m_aButtonList)
            {
                cButton.gameObject.SetActive(false);
            }

            // Earlier listeners are removed, so each button calls only its current entry's
            // callback, passing that entry's index.
            for( int i = 0; i < m_lstButtonList.Count; ++i )
            {
                int nIndex = i;

                m_aButtonList[i].gameObject.SetActive(true);
                m_aButtonList[i].onClick.RemoveAllListeners();
                m_aButtonList[i].onClick.AddListener(() =>
                {
                    m_lstButtonList[nIndex].m_cEvent(nIndex);
                });

                Text txt = m_aButtonList[i].GetComponentInChildren<Text>();
                txt.text = m_lstButtonList[i].m_strName;
            }            
        }
        
        public void Close_Inner()
        {
            // The panel is moved far away instead of deactivated, so Update keeps running.
            m_cRectTrans.position = Vector3.one * 10000f;
            m_bOpen = false;

            m_lstButtonList = null;
        }       
    }
}
