/*
 * Makes a character wander inside an area: it idles for a random 1 to 2 seconds, picks a random
 * point inside the x/z extent of the area object's scale around that object's position, turns
 * toward it, and runs there. Init must run first, because it stores the area object and adds the
 * animation component that FixedUpdate drives. Each physics step runs the handler for the current
 * state and then passes that state to the animator. IDLE and RUN hand control to each other by
 * setting m_eParam.
 */
using UnityEngine;

public class Main_MoveController : MonoBehaviour {

    GameObject m_pColider;
    public float m_fDelaytime;
    public eANI_PARAM m_eParam;
    Player_Anim_Ocr m_pAnim;
    Vector3 m_vTargetPos = Vector3.zero;

    public void Init(GameObject _pCol)
    {
        m_pColider = _pCol;
        // Starting the delay at one physics step makes an IDLE character choose its first target
        // on the first FixedUpdate: the delay of dt minus dt gives 0, which passes the <= 0 check.
        m_fDelaytime = Time.fixedDeltaTime;
        m_pAnim = gameObject.AddComponent<Player_Anim_Ocr>();
        m_pAnim.Init();
    }

	void FixedUpdate ()
    {
        switch (m_eParam)
        {
            case eANI_PARAM.IDLE:                           // 대기
                IDLE();
                break;
            case eANI_PARAM.RUN:                            // 달리기
                RUN();
                break;
        }
            
        m_pAnim.SetAnimation(m_eParam,0f);                  // 애니메이션 재생
	}

    /// <summary>
    /// 타겟으로 달린다.
    /// </summary>
    void RUN()
    {
        // With a 0.02 s physics step, each step moves 0.04 units, so the 0.5 arrival radius is
        // always reached rather than stepped over.
        float fDistance = Vector3.Distance(m_vTargetPos, transform.position);

        if(fDistance < 0.5f)                                     // 타겟과 가까우면
        {
            m_eParam = eANI_PARAM.IDLE;                         // 대기상태로 전환
            // This sets the countdown that IDLE uses before the next target is chosen.
            m_fDelaytime = Random.Range(1f,2f);                 // 새로운 타겟으로 이동하기 까지의 시간
        }
        else
        {
            // The offset is normalized, so speed stays at 2 units per second whatever the
            // distance. Any height difference to the target is closed as well.
            transform.position += (m_vTargetPos - transform.position).normalized * Time.fixedDeltaTime * 2.0f;
        }      
    }

    /// <summary>
    /// 대기상태일때 몇초뒤 새로운 트랙을 찾을 것인가?
    /// </summary>
    void IDLE()
    {
        // If the delay is already at or below zero, IDLE does nothing and the character stays idle
        // until something else changes the state.
        if (m_fDelaytime > 0f)
        {
            m_fDelaytime -= Time.fixedDeltaTime;

            if(m_fDelaytime <= 0f)                                                                  //시간이 지났다면
            {
                m_eParam = eANI_PARAM.RUN;                                                          // 달린다.
                Vector3 vPos = m_pColider.transform.position;                                       // 되돌아가기 위한 처음 위치
                // The spread is half the area's local scale on each side. For example, a scale x
                // of 10 gives an x offset anywhere in -5 to 5 around the area's position.
                vPos.x += Random.Range(-m_pColider.transform.localScale.x/2, m_pColider.transform.localScale.x/2);
                vPos.z += Random.Range(-m_pColider.transform.localScale.z/2, m_pColider.transform.localScale.z/2);
                m_vTargetPos = vPos;                                                                // 타겟 위치 결정
                transform.LookAt(m_vTargetPos);                                                       // 타겟방향으로 바라보도록

                m_fDelaytime = Random.Range(1f, 2f);                                                // 새로운 타겟으로 이동하기 까지의 시간
            }
        }
    }
}
