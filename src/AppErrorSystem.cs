/*
 * Looks up the error entry by the enum's integer value and resolves its dialog and full-screen
 * message texts.
 */
using UnityEngine;

// エラーコードシステムを利用したエラー報告インターフェース
public class AppErrorSystem
{
	//エラー通知
	public static void Show( ErrorSystem.EERROR_CODE_ID eID )
	{
		int					nID				= (int)eID;
		ErrorCodeInfoData	cData			= ErrorCodeInfo.s_cData[nID];
		string				strDialog		= GameTextManager.GetText( cData.dialog_message );
		string				strFullScreen	= GameTextManager.GetText( cData.fullscreen_message );
	}
}
