using UnityEngine;

/// <summary>
/// おもちゃ箱の中身の挙動のベース
/// </summary>
public abstract class Junk_Action
{
    /// <summary>
    ///  挙動を適用する
    /// </summary>
    public abstract void Update( JunkObject cObj );

    /// <summary>
    /// コンストラクタ
    /// </summary>
    protected Junk_Action() { }


    /// <summary>
    /// 開始関数
    /// </summary>
    public virtual void Start() { m_bStartFlag = true; }

    /// <summary>
    /// 開始関数
    /// </summary>
    public virtual void Start( JunkObject cObj ) { }


    /// <summary>
    /// Set by the parameterless Start; Start(JunkObject) leaves it unchanged.
    /// </summary>
    protected bool m_bStartFlag;
}
