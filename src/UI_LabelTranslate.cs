/*
 * On each enable, sets the sibling UILabel's text from UI_Table in the current language.
 */
using UnityEngine;
public class UI_LabelTranslate : MonoBehaviour
{
	public int m_iStringIndex;
	
	void OnEnable()
	{
		UILabel t_label = GetComponent<UILabel>();
		if( t_label != null )
			t_label.text = UI_Table.GetIns.GetString( m_iStringIndex );
	}
}
