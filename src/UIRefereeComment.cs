/*
 * Shows the referee's speech bubble on its right or left side and keeps it following the referee
 * on screen. SetRefereeChara must be called before SetRightMessage or SetLeftMessage, which read
 * the referee's position without a null check. Showing one side hides the other. UpdateUI
 * repositions the visible bubble each frame, and Close parks both bubbles and forgets the referee.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRefereeComment : UIPartsBase
{
	[System.Serializable]
	public class CommentData
	{
		public GameObject				m_cObj				= null;
		public RectTransform			m_cRectTrans		= null;
		public Text						m_cMessageText		= null;
		public AdjustSizeTransText		m_cAdjustSizeTransText = null;
		public bool						m_vViewFlag			= false;

		/// <summary>
		/// Hides a bubble by moving it to GlobalParam.s_vDisablePos2 and clearing its flag, without
		/// deactivating its object.
		/// </summary>
		public void Reset()
		{
			m_vViewFlag = false;
			m_cRectTrans.anchoredPosition = GlobalParam.s_vDisablePos2;
		}
	}

    [SerializeField]
    private CommentData m_cRightComment = new CommentData();

    [SerializeField]
    private CommentData m_cLeftComment = new CommentData();

    /// <summary>
    /// Added to the referee's screen position each frame, placing the bubble 60 units down.
    /// </summary>
    private readonly Vector2 OFFSET = new Vector2( 0, -60.0f );

    private RefereeCharacter	m_cSelf			= null;
	private float				m_fDeltaTime	= 0.0f;

	private void Start()
	{
		RegisterUI( UI.EUI_PARTS_ID.eBATTLE_REFEREE_COMMENT );

        // Bubble parts are taken from direct children named RightComment and LeftComment,
        // replacing the serialized values when such children exist.
        for( int i = 0; i < transform.childCount; ++i ) {
            Transform cChild = transform.GetChild( i );
            if( cChild.name == "RightComment" ) {
                m_cRightComment.m_cObj                  = cChild.gameObject;
                m_cRightComment.m_cRectTrans            = cChild.GetComponent<RectTransform>();
                m_cRightComment.m_cMessageText          = cChild.GetComponentInChildren<Text>();
                m_cRightComment.m_cAdjustSizeTransText  = cChild.GetComponent<AdjustSizeTransText>();
            } else if( cChild.name == "LeftComment" ) {
                m_cLeftComment.m_cObj                   = cChild.gameObject;
                m_cLeftComment.m_cRectTrans             = cChild.GetComponent<RectTransform>();
                m_cLeftComment.m_cMessageText           = cChild.GetComponentInChildren<Text>();
                m_cLeftComment.m_cAdjustSizeTransText   = cChild.GetComponent<AdjustSizeTransText>();
            }
        }

        SetActive( false );
	}

	protected override void UpdateUI()
	{
		// Nothing moves until a referee is assigned, and Close clears it again.
		if( m_cSelf == null ) {
			return;
		}

		Camera cCamera = CameraManager.GetUICamera();

        Vector3 worldPos = m_cSelf.GetSelfTrans().localPosition;

		if( m_cRightComment.m_vViewFlag ) {
			m_cRightComment.m_cRectTrans.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay(
				ref worldPos,
				cCamera
			) + OFFSET;
		}
		if( m_cLeftComment.m_vViewFlag ) {
			m_cLeftComment.m_cRectTrans.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay(
				ref worldPos,
				cCamera
			) + OFFSET;
		}
	}

	public void SetRightMessage( string strMessage )
	{
		// Only one bubble is shown at a time, so a visible left bubble is reset first.
		if( m_cLeftComment.m_vViewFlag ) {
			 m_cLeftComment.Reset();
		}

		m_cRightComment.m_cMessageText.text = strMessage;
		m_cRightComment.m_vViewFlag = true;

		Vector3 worldPos = m_cSelf.GetSelfTrans().localPosition;
		Camera cCamera = CameraManager.GetUICamera();

		// The first placement sets anchoredPosition without OFFSET; the next UpdateUI then sets
		// position with OFFSET added.
		m_cRightComment.m_cRectTrans.anchoredPosition = UIUtility.ToScreenPositionCaseScreenSpaceOverlay( ref worldPos, cCamera );
		// UpdateSize runs after the text is assigned so it sees the new message.
		m_cRightComment.m_cAdjustSizeTransText.UpdateSize();
	}

	public void SetLeftMessage( string strMessage )
	{
		if( m_cRightComment.m_vViewFlag ) {
			 m_cRightComment.Reset();
		}

		m_cLeftComment.m_vViewFlag = true;
		m_cLeftComment.m_cMessageText.text = strMessage;

		Vector3 worldPos = m_cSelf.GetSelfTrans().localPosition;
		Camera cCamera = CameraManager.GetUICamera();

		m_cLeftComment.m_cRectTrans.anchoredPosition = UIUtility.ToScreenPositionCaseScreenSpaceOverlay( ref worldPos, cCamera );
		m_cLeftComment.m_cAdjustSizeTransText.UpdateSize();
	}

	public void SetRefereeChara( ref RefereeCharacter cChara )
	{
		m_cSelf = cChara;
	}

	protected override void Close()
	{
		m_cLeftComment.m_vViewFlag = false;
		m_cLeftComment.m_cRectTrans.anchoredPosition = GlobalParam.s_vDisablePos2;
		m_cRightComment.m_vViewFlag = false;
		m_cRightComment.m_cRectTrans.anchoredPosition = GlobalParam.s_vDisablePos2;

		// Dropping the referee stops UpdateUI until SetRefereeChara is called again.
		m_cSelf = null;
		m_fDeltaTime = 0.0f;
	}

	protected override void Open()
	{
		SetActive( true );
	}

	/// <summary>
	/// Unlike Close, this keeps the referee, so bubbles can be shown again at once.
	/// </summary>
	public void Reset()
	{
		m_cLeftComment.Reset();
		m_cRightComment.Reset();
	}
}
