/*
 * Shows a skill's name or level and its description in the first two child labels, looked up
 * through Character_Table and UI_Table.
 */
using UnityEngine;

public class UI_SkillInfo : MonoBehaviour {
    private const string _sLevel = "LV. ";
    private const string _sFileName = "LocalData/SaveData_SkillInfo";

    public UILabel[] _skillText;

	// Use this for initialization
    void Awake ()
	{
        // Index 0 gets the name or level and index 1 the description, so at least two child labels
        // are needed.
        _skillText = GetComponentsInChildren<UILabel>();
        setEnable(false);
	}

    public void setEnable(bool isEnable)
    {
        // Only false does anything: it blanks both labels; true leaves them as they are.
        if (!isEnable)
        {
            Debug.Log("Text is null");
            _skillText[0].text = null;
            _skillText[1].text = null;
        }
    }

    public void setSkill(int id)
    {
        _skillText[0].text = UI_Table.GetIns.GetString(Character_Table.Getins.pDic[id].SkillNameID);
        _skillText[1].text = UI_Table.GetIns.GetString(Character_Table.Getins.pDic[id].SkillTextID);

        Debug.Log("SkillInfo[" + id + "] Text <" + _skillText[0].text + "> : " + _skillText[1].text);
    }

    public void setSkill_Level(int id, int level)
    {
        // Level 3 shows "LV. 3".
        _skillText[0].text = _sLevel + level.ToString();
        _skillText[1].text = UI_Table.GetIns.GetString(Character_Table.Getins.pDic[id].SkillTextID);
    }
}
