/*
 * Base class for every composite in the NPC behaviour tree. It holds the character, the shared
 * NPC_Param, parent and root links, and lists of child composites, services, decorators and tasks.
 * m_lstOrderNodeList merges composites and tasks in the order they were added, and m_nCurrentIndex
 * selects the one that runs. Update ticks services, then checks decorators, then runs the current
 * node. Subclasses change the flow by overriding CheckDecorator, CheckNextIndex and UpdateList.
 * Reset resets the whole subtree, and ResetComposite acts only on a node with no parent, so
 * callers send it to the root. GetComposite does a depth-first search of composites by type and
 * optional name hash.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
///
/// Compositeノードクラスベース
///
/// </summary>
public abstract class Composite_Base :AI_Node
{
    public enum ECOM_TYPE
    {
        eNONE = -1,
        eSELECTOR,
        eSEQUENCE,
        eLOOP,
        eATTACK,
        eDODGE,
        eEXCEPTION,
        eMETEOR,
        eMOVE,
        eROOT,
        eWHALE,
        eALLY_AREA_MOVE,        //敵チームを避けるためX、Z軸強制分解移動
        eENEMY_AREA_MOVE,       //味方チームを避けるためX、Z軸強制分解移動
        eSEND_POINT,            //ポインタに記録した位置へ移動
        eALLY_DEFENCE,          //味方近くの敵を押す
        eESCAPE,                //敵の近くから離れる
        eOBSTACLE_MOVE,         //障害物が前方にある時
        eOBSTACLE_STOP,         //障害物が目の前にある時
        ePUSH_AND_MOVE_RUSH_VER,//キューブを押した後たまる動作ありのラッシュモード専用移動
        ePLAYER_ATTACK_RUSH_VER,//ラッシュモードプレイヤー専用停止ありの攻撃

    }


    /// <summary>
    /// Character this tree controls; subclasses read its address and write its movement axis and
    /// direction.
    /// </summary>
    protected NPC_Character		        m_cSelf;             // 自分

    /// <summary>
    /// State shared by all nodes of one tree, used to pass positions and paths between decorators
    /// and tasks.
    /// </summary>
    protected NPC_Param                 m_cParam;

    protected string                    m_strName = string.Empty;
    /// <summary>
    /// Computed once from m_strName in the constructor and compared in GetComposite_Inner; -1 is
    /// the "any name" value there.
    /// </summary>
    protected int                       m_nNameHash = -1;

    public SelroZa.BehaviorAIInfoMstd     m_cBehaviorAI;

    /// <summary>
    /// Top of the tree; ResetComposite is called on it so that a reset actually happens.
    /// </summary>
    public Composite_Base               m_cRootConposite;
    public Composite_Base               m_cParentComposite;

    public bool                         m_bNextNodeFlag;
    /// <summary>
    /// Index into m_lstOrderNodeList of the node UpdateList runs; Reset sets it to 0.
    /// </summary>
    public int	                        m_nCurrentIndex;

    public abstract ECOM_TYPE GetComType();

    /// <summary>
    /// ノードを実行した順番に記録する
    /// </summary>
    public List<AI_Node>                m_lstOrderNodeList      = new List<AI_Node>();

    /// <summary>
    /// コンポジット
    /// </summary>
    public List<Composite_Base>         m_listComposites        = new List<Composite_Base>();

    /// <summary>
    /// サービス
    /// </summary>
    public List<Service_Base>           m_listServices          = new List<Service_Base>();

    /// <summary>
    /// 決定
    /// </summary>
    public List<Decorator_Base>         m_listDecorators        = new List<Decorator_Base>();

    /// <summary>
    /// タスク
    /// </summary>
    public List<Task_Base>              m_listTasks             = new List<Task_Base>();

    public Composite_Base(ref NPC_Character cSelf , ref NPC_Param cParam , string strName,ref Composite_Base cParent,ref Composite_Base cRoot, ref SelroZa.BehaviorAIInfoMstd cInfo)
    {
        m_cSelf					        = cSelf;//自分

        m_cParam                        = cParam;

        m_strName				        = strName;
        // strName must not be null, since its hash is taken here.
        m_nNameHash = strName.GetHashCode();
        m_cParentComposite		        = cParent;

        m_cRootConposite                = cRoot;
        m_cBehaviorAI                   = cInfo;

    }

    public virtual bool CheckNextIndex()
    {
        // Default agrees to every advance; Com_Root overrides it to return false.
        return true;
    }

    public override void Update()
    {
        //サービス確認
        UpdateService();

        //決定削除
        if(!CheckDecorator())
        {
            // Any decorator failure resets the whole tree from the root and skips the current
            // node.
            m_cRootConposite.ResetComposite();
            return;
        }

        UpdateList();
    }


    /// <summary>
    /// サービス更新
    /// </summary>
    public virtual void UpdateService()
    {
        for (int i = 0; i < m_listServices.Count; ++i)
        {
            m_listServices[i].Update();
        }
    }

    /// <summary>
    /// 決定チェック
    /// </summary>
    public virtual bool CheckDecorator()
    {

        for (int i = 0; i < m_listDecorators.Count; ++i)
        {
            if (!m_listDecorators[i].CheckIsSuccess())
            {
                // Calls ResetComposite on this node, which does nothing unless it has no parent.
                // The false return lets the caller reset the root.
                ResetComposite();
                return false;
            }
        }

        return true;
    }

    public virtual void UpdateList()
    {
        // No bound check; subclasses must keep m_nCurrentIndex within the order list.
        m_lstOrderNodeList[m_nCurrentIndex].Update();
    }

    /// <summary>
    /// 追加登録
    /// </summary>
    /// <param name="cComposite"></param>
    public void AddComposite(Composite_Base cComposite)
    {
        m_listComposites.Add(cComposite);
        // Goes into both lists, so its order-node index counts the tasks added before it.
        m_lstOrderNodeList.Add(cComposite);
    }

    /// <summary>
    /// 追加登録
    /// </summary>
    /// <param name="cService"></param>
    public void AddService(Service_Base cService)
    {
        // Services are not order nodes; they are ticked every Update regardless of
        // m_nCurrentIndex.
        m_listServices.Add(cService);
    }

    /// <summary>
    /// 追加登録
    /// </summary>
    /// <param name="cDeco"></param>
    public void AddDecorator(Decorator_Base cDeco)
    {
        m_listDecorators.Add(cDeco);
    }

    /// <summary>
    /// 追加登録
    /// </summary>
    /// <param name="cTask"></param>
    public void AddTask(Task_Base cTask)
    {
        m_listTasks.Add(cTask);
        // Shares the order list with composites: a task added after two composites gets order
        // index 2.
        m_lstOrderNodeList.Add(cTask);
    }


    public override void Reset()
    {
        m_bNextNodeFlag = false;
        m_nCurrentIndex = 0;

        for (int i = 0; i < m_lstOrderNodeList.Count; i++)
        {
            // Composites in this list run their own Reset, so the reset cascades through the
            // subtree.
            m_lstOrderNodeList[i].Reset();
        }

        for (int i = 0; i < m_listServices.Count; ++i)
        {
            m_listServices[i].Reset();
        }

        for (int i = 0; i < m_listDecorators.Count; ++i)
        {
            m_listDecorators[i].Reset();
        }

    }

    public void ResetComposite()
    {
        // Only a parentless node, the root, resets; calling this on an inner composite is a no-op.
        if(m_cParentComposite != null)
        {
            return;
        }

        Reset();
    }

    public void ResetTask()
    {
        // Touches tasks only, not child composites, services or decorators, and leaves
        // m_nCurrentIndex as it is.
        for(int i = 0;i < m_listTasks.Count;++i)
        {
            m_listTasks[i].Reset();
        }
    }


    /// <summary>
    /// Returns the first decorator of the given type, or null when none matches or it is not of
    /// Type.
    /// </summary>
    public Type GetDecorator<Type>(Decorator_Base.ETYPE eType) where Type : Decorator_Base
    {
        for (int i = 0; i < m_listDecorators.Count; ++i)
        {
            if (m_listDecorators[i].GetDecoratorType() == eType)
            {
                return m_listDecorators[i] as Type;
            }
        }

        return null;
    }

    public Type GetService<Type>(int nIndex) where Type : Service_Base
    {
        // Bounds check: with 2 services, nIndex 2 gives 1 >= 2, false, so it returns null.
        if(m_listServices.Count - 1 >= nIndex)
        {
            return m_listServices[nIndex] as Type;
        }

        return null;
    }

    /// <summary>
    /// 指定のComトランスフォームがないか確認
    /// </summary>
    /// <typeparam name="Type"></typeparam>
    /// <param name="eType"></param>
    /// <param name="nNameHash"></param>
    /// <returns></returns>
    public Type GetComposite<Type>(ECOM_TYPE eType, int nNameHash) where Type : Composite_Base
    {
        Composite_Base cRtnType;

        //ルートからが引数のタイプまでの子の検索
        if (m_cRootConposite == null)
        {
            cRtnType = GetComposite_Inner(this, eType, nNameHash);
        }
        //アクションからそれ以降
        else
        {
            cRtnType = GetComposite_Inner(m_cRootConposite, eType, nNameHash);
        }

        if(cRtnType == null)
        {
            Type type;
            type = null;

            return type;
        }


        return cRtnType as Type;
    }

    public Type GetComposite<Type>( Composite_Base cObject , ECOM_TYPE eType , int nNameHash) where Type : Composite_Base
    {
        Composite_Base cRtnType = GetComposite_Inner(cObject, eType, nNameHash);

        return cRtnType as Type;
    }

    /// <summary>
    /// Depth-first, preorder: checks cObject first, then each child composite in insertion order,
    /// returning the first match. Tasks are not searched.
    /// </summary>
    private Composite_Base GetComposite_Inner(Composite_Base cObject , ECOM_TYPE eType, int nNameHash = -1)
    {
        if(cObject == null)
        {
            return null;
        }

        //引数に入力されたものなら返す
        if (eType == cObject.GetComType())
        {
            // -1 means match by type only, regardless of name.
            if (nNameHash == -1)
            {
                return cObject;
            }
            else
            {
                if (cObject.GetNameHash() == nNameHash)
                {
                    return cObject;
                }
            }            
        }

        Composite_Base cType = null;

        for(int i = 0,nloop = cObject.m_listComposites.Count; i < nloop ; ++i )
        {
            cType = GetComposite_Inner(cObject.m_listComposites[i], eType,nNameHash);

            if (cType != null)
            {
                return cType;
            }

        }
        
        return null;
    }



    /// <summary>
    /// 移動を一時的に止めている時間を変更する状態かどうかを返す
    /// </summary>
    /// <returns></returns>
    public virtual bool IsMoveStopTimeChange()
    {
        return false;
    }

    private int	GetNameHash()
    {
        return m_nNameHash;
    }

    private string GetName()
    {
        return m_strName;
    }

}//class Composite_Base:AI_Node
