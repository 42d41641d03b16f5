/*
 * Stage timer: Update adds up elapsed time while play is running, shows it as mm:ss and maps it
 * onto a rank bar that falls through three bands set by the stage's RewardTime. EndStage stores
 * the final time in MainSystem._clearTime, which the stage-clear panel shows, and then calls
 * Utillity.SetStageRank.
 */
using UnityEngine;

public class UI_TimeAttack : MonoBehaviour {

    private float _curTime;
    private UILabel _timeLabel;
    private UIProgressBar _rankUI;

	void Start () {

        _curTime     = 0.0f;
        _timeLabel   = GetComponent<UILabel>();
        _rankUI      = transform.Find("Fill").GetComponent<UIProgressBar>();
	}

    void Update()
    {
        if (MainSystem._isPause || MainSystem._stageClear || MainSystem._isStory || MainSystem._isBattle) return;

        _curTime += Time.deltaTime;

        int min  = (int)_curTime / 60;
        int sec  = (int)_curTime % 60;

        string strMin = min.ToString();
        string strSec = sec.ToString();
        if (min < 10)
        {
            strMin = '0' + min.ToString();
        }
        if (sec < 10)
        {
            strSec = '0' + sec.ToString();
        }
        _timeLabel.text = strMin + ':' + strSec;

        float rate           = 1f;
        float rewardTime     = Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].RewardTime;

        // The bands join without gaps: 1.0 down to 0.65 before RewardTime, 0.65 down to 0.35 until
        // RewardTime times timeRate[0], 0.35 down to 0 until RewardTime times timeRate[1], and 0
        // after that. Example: a RewardTime of 60 at 30 seconds gives 0.5 * 0.35 + 0.65 = 0.825.
        if(_curTime < rewardTime)
        {
            rate = (rewardTime - _curTime) / (rewardTime);
            rate = rate * 0.35f + 0.65f;
        }
        else if (_curTime < rewardTime * INI.timeRate[0])  // 보상 넘어간 경우 
        {
            float timeOffSet = (rewardTime * INI.timeRate[0] - rewardTime );
            rate = (timeOffSet - (_curTime - rewardTime)) / timeOffSet;
            rate = rate * 0.3f + 0.35f;
        }
        else if( _curTime < rewardTime * INI.timeRate[1] )
        {
            float timeOffSet = (rewardTime * INI.timeRate[1] - rewardTime * INI.timeRate[0]);
            rate = (timeOffSet - (_curTime - rewardTime * INI.timeRate[0])) / timeOffSet;
            rate = rate * 0.35f;
        }
        else
        {
            rate = 0f;
        }

        _rankUI.value = rate;
    }

    public void EndStage()
    {
        MainSystem._clearTime = _curTime;
        Utillity.SetStageRank();
    }
}
