/*
 * Keeps a static registry of manager components, keyed by the integer value of their manager type,
 * and fans out game-event notifications to them. Managers enter and leave the registry through
 * RegisterManager and UnregisterManager. GetManager, GetManagerBehaviour and IsManagerInstance
 * read the same dictionary. Each On...Notify method loops over every registered manager and calls
 * the matching handler on it, so only managers registered at that moment receive the event.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameSystemManager : MonoBehaviour
{

	//管理中のマネージャー
	static private Dictionary<int,ManagerBehaviour> s_lstManagerList = new Dictionary<int, ManagerBehaviour>();


	private void Start()
	{
		// Runs once when this component starts: it sets the time scale back to normal speed and
		// selects graphics tier 2.
		Time.timeScale = 1;
		Graphics.activeTier = UnityEngine.Rendering.GraphicsTier.Tier2;
	}

	// Update is called once per frame
	void Update()
    {

    }

	/// <summary>
	/// 指定したマネージャーを登録する
	/// </summary>
	static public void	RegisterManager(ManagerBehaviour cManager)
	{
		int	nType = (int)cManager.GetManagerType();

		// On a duplicate type the manager registered first stays, and the new one is ignored
		// without any error.
		if (s_lstManagerList.ContainsKey(nType)) { return; }

		s_lstManagerList.Add(nType, cManager);
	}

    /// <summary>
    /// 指定したマネージャーを登録から解除する
    /// </summary>
	static public void	UnregisterManager(ManagerBehaviour cManager)
	{
		int	nType = (int)cManager.GetManagerType();

		// Removal matches by type key only, not by the instance passed in.
		if (!s_lstManagerList.ContainsKey(nType)) { return; }

		s_lstManagerList.Remove(nType);
	}

    /// <summary>
	/// 指定したタイプのマネージャーを取得する
	/// </summary>
	static public Type GetManager<Type>(EMANAGER_TYPE eType) where Type : class
	{
		int	nType = (int)eType;

		// An unregistered type yields null rather than throwing.
		if (!s_lstManagerList.ContainsKey(nType)) { return null; }

		// The `as` cast also yields null when the registered manager is not of the requested
		// class, so callers cannot tell that case from an unregistered type.
		return s_lstManagerList[nType] as Type;
	}

	/// <summary>
	/// 指定したタイプのマネージャーをインスタンスを取得する
	/// </summary>
	static public ManagerBehaviour GetManagerBehaviour(EMANAGER_TYPE eType)
	{
		int nType	= (int)eType;

		if (!s_lstManagerList.ContainsKey(nType)) { return null; }

		return s_lstManagerList[nType];
	}

	/// <summary>
	/// 指定したタイプのマネージャーが存在するか(どこのプレファブでもSetしていればチェックは通る)
	/// </summary>
	static public bool IsManagerInstance(EMANAGER_TYPE eType)
	{
		int	nType = (int)eType;

		if (!s_lstManagerList.ContainsKey(nType)) { return false; }

		return true;
	}

	/// <summary>
	/// チュートリアル開始通知
	/// </summary>
	static public void OnStartTutorialNotify(TutorialManager.ESEQ_STATE eSequence)
	{
		// These loops enumerate the live dictionary, so a handler that registers or unregisters a
		// manager during the loop makes the enumerator throw InvalidOperationException.
		foreach(var cmanagerBehaviour in s_lstManagerList.Values)
        {
			cmanagerBehaviour.OnStartTutorialNotify(eSequence);
        }
	}

	/// <summary>
	/// チュートリアル終了通知
	/// </summary>
	static public void OnEndTutorialNotify(TutorialManager.ESEQ_STATE eSequence)
	{
		foreach (var cmanagerBehaviour in s_lstManagerList.Values)
		{
			cmanagerBehaviour.OnEndTutorialNotify(eSequence);
		}
	}


	/// <summary>
	/// バトル中断の通知
	/// </summary>
    static public void OnBattlePauseNotify()
    {
		foreach (var cmanagerBehaviour in s_lstManagerList.Values)
		{
			cmanagerBehaviour.OnBattlePauseNotify();
		}
	}

	/// <summary>
	/// バトル中断終了の通知
	/// </summary>
	static public void OnBattlePauseEndNotify()
	{
		foreach (var cmanagerBehaviour in s_lstManagerList.Values)
		{
			cmanagerBehaviour.OnBattlePauseEndNotify();
		}
	}

	/// <summary>
	/// フィーバータイムの通知
	/// </summary>
	static public void OnBattleFerverTimeNotify()
    {
		foreach (var cmanagerBehaviour in s_lstManagerList.Values)
		{
			cmanagerBehaviour.OnBattleFerverTimeNotify();
		}
	}

	/// <summary>
	/// 演出用に後半でオブジェクトを飛ばしだす通知
	/// </summary>
	static public void OnHalfTimeNotify()
	{
		foreach (var cmanagerBehaviour in s_lstManagerList.Values)
		{
			cmanagerBehaviour.OnHalfTimeNotify();
		}
	}

	/// <summary>
	/// バトルが終わり次第終了通知(リザルトに移行する前・・・すぐではない)
	/// </summary>
	static public void OnEndBattleSceneNotify()
    {
		foreach (var cmanagerBehaviour in s_lstManagerList.Values)
		{
			cmanagerBehaviour.OnEndBattleSceneNotify();
		}
	}

    /// <summary>
    /// バトルが終わった時通知
    /// </summary>
    static public void OnFinishBattleNotify()
    {
		foreach (var cmanagerBehaviour in s_lstManagerList.Values)
		{
			cmanagerBehaviour.OnFinishBattleNotify();
		}
	}

	/// <summary>
	/// バトルが始まった時に通知
	/// </summary>
	static public void OnStartBattleNotify()
	{
		foreach (var cmanagerBehaviour in s_lstManagerList.Values)
		{
			cmanagerBehaviour.OnStartBattleNotify();
		}
	}

	/// <summary>
	/// バトルが始まりバトルリザルトに変わる時
	/// </summary>
	static public void OnStartBattleResultNotify()
	{
		foreach (var cmanagerBehaviour in s_lstManagerList.Values)
		{
			cmanagerBehaviour.OnStartBattleResultNotify();
		}
	}


	/// <summary>
	/// リザルト状態のまま、再度再挑戦ボタンが押された
	/// </summary>
	static public void OnRestartBattleResultNotify()
	{
		foreach (var cmanagerBehaviour in s_lstManagerList.Values)
		{
			// This forwards to each manager's OnRestartBattleSceneNotify, whose name differs from
			// this method's.
			cmanagerBehaviour.OnRestartBattleSceneNotify();
		}
	}


	/// <summary>
	/// HomeSceneロードの通知
	/// </summary>
	static public void OnHomeSceneLoadedNotify()
	{
		foreach (var cmanagerBehaviour in s_lstManagerList.Values)
		{
			cmanagerBehaviour.OnHomeSceneLoadedNotify();
		}
	}


	/// <summary>
	/// バトル開始のゴングを鳴らした通知
	/// </summary>
	static public void OnBattleFightNotify()
	{
		// Like the other notifiers, delivery order follows the dictionary's enumeration order, so
		// no ordering among managers should be assumed.
		foreach (var cmanagerBehaviour in s_lstManagerList.Values)
		{
			cmanagerBehaviour.OnBattleFightNotify();
		}
	}
}
