/*
 * Base for behaviour tree composites: each holds services, decorators and one ordered node list
 * that mixes child composites and tasks in add order. A tick runs every service, then checks every
 * decorator, and only if all pass updates the node at the current index. Resets flow down from the
 * parentless root, which rewinds every index and resets every node, service and decorator beneath
 * it.
 */
using System.Collections.Generic;
using System;
public class B_CompositeBase : AI_Node
{
    protected string m_strName = string.Empty;  // コンポジット名

    protected BossCharacter m_cBoss = null;        // BOSS本文
    protected BossParam m_cParam = null;        // BOSSAI本文
	public B_CompositeBase m_cRootComposite = null;     // ルートコンポジット
	public B_CompositeBase m_cParentComposite = null;   // 親のコンポジット

	public bool m_bNextNodeFlag = false;

    /// <summary>
    /// Index into m_lstOrderNodeList of the node UpdateList runs; Reset sets it back to 0.
    /// </summary>
    public int m_nCurrentIndex = 0;     // 何番目のタスクか

    /// <summary>
    /// Composites and tasks share this list in add order, so an index here differs from the ones
    /// GetComposite and GetTask use.
    /// </summary>
    public List<AI_Node> m_lstOrderNodeList = new List<AI_Node>();
        public List<B_CompositeBase> m_lstComposites = new List<B_CompositeBase>();     // 子供のコンポジットリスト
        public List<B_ServiceBase> m_lstServices = new List<B_ServiceBase>();           // サービスリスト
        public List<B_DecoratorBase> m_lstDecorators = new List<B_DecoratorBase>();     // デコレーターリスト
        public List<B_TaskBase> m_lstTasks = new List<B_TaskBase>();                    // タスクリスト

    public B_CompositeBase(ref BossCharacter cChara,ref BossParam cParam, ref B_CompositeBase cRoot,ref B_CompositeBase cParent, string strName)
    {
        m_cBoss = cChara;
        m_cParam = cParam;
		m_cRootComposite = cRoot;
		m_cParentComposite = cParent;
        m_strName = strName;
    }

    public override void Update()
    {
        UpdateService();                    // サービスの更新処理

        // A failing decorator ends this tick before the current node runs and asks the root to
        // reset the tree.
        if (!CheckDecorator())              // デコレーターの判定
        {
			m_cRootComposite.ResetComposite();         // Root（先祖）のリセット
            return;
        }

        UpdateList();                       // リストの更新処理
    }

    public virtual void UpdateService()
    {
        for (int i = 0; i < m_lstServices.Count; i++)
        {
            m_lstServices[i].Update();
        }
    }

    public virtual bool CheckDecorator()
    {
        for (int i = 0; i < m_lstDecorators.Count; i++)
        {
            if(m_lstDecorators[i].CheckDecorator() == false)
            {
                // Only acts when this composite has no parent; for children, the reset comes from
                // the root call in Update.
                ResetComposite();
                return false;
            }
        }

        return true;
    }

	public virtual bool CheckNextIndex()
	{
		return true;
    }


    /// <summary>
    /// リストの更新処理
    /// </summary>
    public virtual void UpdateList()
    {
        // A composite needs at least one node before it is ticked, since an index past the list's
        // end throws.
        m_lstOrderNodeList[m_nCurrentIndex].Update();
    }


    //-----------------------------------------------------

    //取得系

    //サービス
    public Type GetService<Type>(int nIndex) where Type : B_ServiceBase
    {
        // Returns null both when the index is past the end and when the stored service is not of
        // the requested type; GetTask and GetComposite behave the same way.
        if (m_lstServices.Count > nIndex)
        {
            return m_lstServices[nIndex] as Type;
        }
        return null;
    }

    //タスク
    public Type GetTask<Type>(int nIndex) where Type : B_TaskBase
    {
        if (m_lstTasks.Count > nIndex)
        {
            return m_lstTasks[nIndex] as Type;
        }
        return null;
    }

    //コンポジット
    public Type GetComposite<Type>(int nIndex) where Type : B_CompositeBase
    {
        if (m_lstComposites.Count > nIndex)
        {
            return m_lstComposites[nIndex] as Type;
        }
        return null;
    }

    // 子供のコンポジットのリストのセット
    public void AddComposite(B_CompositeBase cComposite)
    {
        m_lstComposites.Add(cComposite);
        m_lstOrderNodeList.Add(cComposite);
    }
    // サービスリストのセット
    public void AddService(B_ServiceBase cSer)
    {
        m_lstServices.Add(cSer);
    }

    // デコレーターリストのセット
    public void AddDecorator(B_DecoratorBase cDec)
    {
        m_lstDecorators.Add(cDec);
    }
    // タスクのリストのセット
    public void AddTask(B_TaskBase cTask)
    {
        m_lstTasks.Add(cTask);
        m_lstOrderNodeList.Add(cTask);

    }


    // コンポジットのリセット
    public void ResetComposite()
	{
		// Child composites do nothing here; only the root, with no parent, performs the recursive
		// Reset.
		if(m_cParentComposite != null)
		{
			return;
		}
        Reset();
    }

    public override void Reset()
    {
        m_nCurrentIndex = 0;
        // Child composites reset their own lists in turn, so one call from the root reaches every
        // node in the tree.
        for (int i = 0; i < m_lstOrderNodeList.Count; i++)
        {
            m_lstOrderNodeList[i].Reset();
        }
        for (int i = 0; i < m_lstServices.Count; i++)
        {
            m_lstServices[i].Reset();
        }
        for (int i = 0; i < m_lstDecorators.Count; i++)
        {
            m_lstDecorators[i].Reset();
        }
    }

}
