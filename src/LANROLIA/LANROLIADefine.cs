using UnityEngine;

namespace LANROLIA
{
    //! コマンドの種類
    [System.Serializable]
    public enum ECOMMAND_TYPE
    {
        /// <summary>
        /// Values run implicitly from 0 and serialized data keeps the number, so add members only
        /// at the end; inserting or reordering remaps saved commands.
        /// </summary>
        eNONE,                  //!< なし
        eCHARA,                 //!< キャラクター
        eACTIVE,                //!< アクティブ化
        eDEACTIVE,              //!< 非アクティブ化
        ePOS,                   //!< 座標
        eSCALE,                 //!< スケール
        eANGLE,                 //!< 角度
        eCHARA_MOTION,          //!< キャラクターモーション
        eUI,                    //!< UI
        eCAMERA,                //!< カメラ
        eEFFECT,                //!< エフェクト
        eBGM,                   //!< BGM
        eSE,                    //!< SE
        eTIME,                  //!< 時間
        eTIME_SCALE,            //!< タイムスケール
        eEVENT,                 //!< イベント
        eEVENT_FUNC,            //!< イベント関数
        eOBJECT,                //!< オブジェクト
        eMOVE_ON_SPLINE,        //!< スプライン移動
        eOTHER,                 //!< その他
    };

    //! UIコマンドの動作
    [System.Serializable]
    public enum ECOMMAND_UIBEHAVIOUR
    {
        /// <summary>
        /// Stored by number like ECOMMAND_TYPE, so add new behaviours only at the end.
        /// </summary>
        eNONE,                  //!< なし
        eFADE_IN_BLACK,         //!< 黒フェードイン
        eFADE_OUT_BLACK,        //!< 黒フェードアウト
        eFADE_IN_WHITE,         //!< 白フェードイン
        eFADE_OUT_WHITE,        //!< 白フェードアウト
        eTRANSITION_FADEIN,     //!< トランジションフェードイン
        eTRANSITION_FADEOUT,    //!< トランジションフェードアウト
        ePICTURE_STORY_CLEAR,   //!< 紙芝居クリア
    };

    //! イベントID
    [System.Serializable]
    public enum EEVENT_ID
    {
        /// <summary>
        /// Because eNONE is -1, eENEMY_DESTROY is 0, so an unset field or default(EEVENT_ID) means
        /// eENEMY_DESTROY, not eNONE.
        /// </summary>
        eNONE = -1,             //!< なし
        eENEMY_DESTROY,         //!< 敵破壊
        eCAMERA_SHAKE,          //!< カメラ揺れ
        eBOSS_COCKPIT_IN,       //!< ボスのコックピットに入る
    };

    //! float用線形補完情報構造体.
    public struct FloatLerp
    {
        public float m_fNext;               //!< 次点
        public float m_fStart;              //!< 前回点
        public float m_fStartTime;          //!< 線形補完開始時間
        public float m_fChangeTime;         //!< 補完にかける時間
        /// <summary>
        /// Copies of this struct share one curve object; in default(FloatLerp) it is null.
        /// </summary>
        public AnimationCurve m_cCurve;     //!< 補完カーブ
    };

    //! メニュークリック時のイベント
    public delegate void OnMenuClickEvent(int nIndex);

    //! Vector用線形補完情報構造体.
    public struct Vector3Lerp
    {
        public Vector3 m_vNext;             //!< 次点
        public Vector3 m_vStart;            //!< 前回点
        public float m_fStartTime;          //!< 線形補完開始時間
        public float m_fChangeTime;         //!< 補完にかける時間
        /// <summary>
        /// Copies of this struct share this array.
        /// </summary>
        public AnimationCurve[] m_cCurve;   //!< 補完カーブ
    };
}
//---<EOF>---
