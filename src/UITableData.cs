/*
 * Maps an Id to a text array sized from MainSystem.m_iLanguageNum when each instance is created;
 * its slots start null.
 */
using UnityEngine;

public class UITableData {
	public int			Id;
	public string[]		text = new string[MainSystem.m_iLanguageNum];
}
