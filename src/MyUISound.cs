/*
 * Plays sound effect m_iIndex through the sound manager when this object receives OnClick.
 */
using UnityEngine;

public class MyUISound : MonoBehaviour
{
    public int m_iIndex;


    void OnClick()
    {
        Manager_Sound.getInstance.PlaySFX(m_iIndex);
    }
}
