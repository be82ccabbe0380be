/// <summary>
/// Holds a sally flag, false at first, and a freshly created field address.
/// </summary>
public class RespawnData
{
	// 出撃フラグ
	public bool m_bSallyFlag;
	// アドレス
	public FieldAddress m_cAddress = new FieldAddress();

	public RespawnData() { }
}
