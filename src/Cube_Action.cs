using UnityEngine;

/// <summary>
/// 直方体の挙動の基底クラス
/// </summary>
public abstract class Cube_Action
{
    /// <summary>
    /// 更新関数
    /// </summary>
    public abstract void Update( NormalCube cCube );

    /// <summary>
    /// コンストラクタ
    /// </summary>
    protected Cube_Action(){}


    /// <summary>
    /// 開始関数
    /// </summary>
    public virtual void Start() { m_bStartFlag = true; }

	/// <summary>
	/// 開始関数
	/// </summary>
	/// <param name="cCube"> 対象キューブ </param>
	public virtual void Start(NormalCube cCube){ }


	/// <summary>
	/// 開始関数
	/// </summary>
	/// <param name="fVal"> 各コンストラクタによって使い方が違うはず </param>
	public virtual void Start(float fVal) { }


    /// <summary>
    /// 強制実行を止める関数
    /// </summary>
    public virtual void Stop()
    {
        // Clears both flags, so neither a pending start nor a running update continues.
        m_bStartFlag = false;
        m_bUpdateFlag = false;
    }



	/// <summary>
	/// 終了関数
	/// </summary>
	/// <param name="cCube"> 対象キューブ </param>
	public virtual void Finish(NormalCube cCube) {}

	/// <summary>
	/// The parameterless Start raises only this flag; each subclass decides when to raise
	/// m_bUpdateFlag.
	/// </summary>
	protected bool m_bStartFlag;
    protected bool m_bUpdateFlag;
}
