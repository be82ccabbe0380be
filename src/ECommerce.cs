/// <summary>
/// 機能を共通化したメソッドを定義するクラス。
/// </summary>
public static class ECommerce
{
    /// <summary>
    /// アプリケーションの詳細情報を表示できるかを判定するメソッド。
    /// </summary>
    public static bool ShowApplicationInformation()
    {
        // Always true, so every caller treats the application details as showable.
        return true;
    }
}
