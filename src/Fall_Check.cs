/*
 * Drops a cube after a delay: Start(float) arms the start phase and sets the low-height
 * multiplier, Update waits out m_fDelayTime, then accelerates the cube downward each frame until
 * it lands, resets itself and calls the cube's OnFallLanding.
 */
using UnityEngine;

public class Fall_Check : Cube_Action
{
    public Fall_Check(float fDelayTime){
        m_fDelayTime = fDelayTime;  
    }

	public override void Start(float fVel)
	{
		base.Start();
		m_fConstTimes = fVel;
	}


	public override void Update(NormalCube cCube)
	{
		if (m_bUpdateFlag)
		{
			Vector3 vPos = cCube.transform.localPosition;
			// Acceleration scales from 3 to 30 as fall_speed goes from 0 to 100; fall_speed 50
			// gives Lerp(3, 30, 0.5) = 16.5 per second.
			float fVel = Mathf.Lerp(3f, 30f, cCube.GetSelfCubeInfo().fall_speed / 100f);
			m_fVelocityY += fVel * GlobalParam.s_DeltaTime;

			// 高さが３未満の場合は落下速度に倍率をかける
			if (vPos.y < 3)
			{
				// The multiplier compounds every frame below height 3; with the default 1.1,
				// velocity rises a further 10 percent per frame on top of the acceleration.
				m_fVelocityY *= m_fConstTimes;
			}

			Vector3 vFall = -GlobalParam.vUp * m_fVelocityY * GlobalParam.s_DeltaTime;
			BattleUtility.CheckNaN(ref vFall);
			cCube.transform.localPosition += vFall;

			bool bLanding = false;

			// 着地判定
			if (vPos.y <= 0)
			{
                SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_LANDING);
                // vPos is the height before this frame's fall, so landing is seen on the frame
                // after the cube passes 0, and the cube is snapped back to 0.
                cCube.transform.localPosition = new Vector3(vPos.x, 0, vPos.z);

				bLanding = true;
			}

			// 金属床上
			if (cCube.GetCreateCubeID() != Stage.ECUBE_ID.eID_RUSH_HISSATSU)
			{
				cCube.GetFieldAddress(ref m_cCubeFieldAddress);
				bool bExistMetalFloor = TileManager.ExistMetalCubeObject(m_cCubeFieldAddress.x, m_cCubeFieldAddress.y);
				if (bExistMetalFloor && vPos.y <= 0.8f)
				{
					cCube.transform.localPosition = new Vector3(vPos.x, 0.8f, vPos.z);
					bLanding = true;
				}
			}

			// 着地処理
			if (bLanding == true)
			{
				Reset();
				cCube.OnFallLanding();
			}
		}
		else if (m_bStartFlag)
		{
			m_fCurrentTime += GlobalParam.s_DeltaTime;

			// 開始前の時
			if (m_fCurrentTime >= m_fDelayTime)
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_FALL);
				m_bUpdateFlag = true;
				m_bStartFlag = false;
			}
		}
	}

	public override void Finish(NormalCube cCube)
	{
		Reset();
		m_bStartFlag = false;
		m_bUpdateFlag = false;
	}

	private void Reset()
	{
		m_fCurrentTime = 0f;
		m_fVelocityY = 0f;
		m_bStartFlag = false;
		m_bUpdateFlag = false;
	}
	float m_fDelayTime;
    float m_fCurrentTime;

	float m_fVelocityY;
	float m_fConstTimes = 1.1f;

	FieldAddress m_cCubeFieldAddress = new FieldAddress();
}
