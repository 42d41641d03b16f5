/*
 * Plays music and sound effects from a prefab loaded from Resources and kept across scenes. Music
 * uses the root AudioSource and effects use the child named Effect, both drawing clips from the
 * same m_pClip array. Load must run before any play or mute call because it fetches those sources.
 */
using UnityEngine;

public class Manager_Sound : MonoBehaviour
{
    static private Manager_Sound instance = null;
    AudioSource    m_pAudio;
    AudioSource    m_pEffct;

    public AudioClip[] m_pClip;

    public static Manager_Sound getInstance
    {
        get
        {
            if (instance == null)
            {
                Debug.Log("is Null");
                Debug.Log(Resources.Load("Sounds/Manager_Sound").name + "  ? ? ?  " );
                // The prefab must carry a Manager_Sound component; this getter does not call Load.
                GameObject obj = Instantiate(Resources.Load("Sounds/Manager_Sound")) as GameObject;
                Debug.Log(Resources.Load("Sounds/Manager_Sound").name + " Load");
                obj.transform.position = Vector3.zero;
                instance = obj.GetComponent<Manager_Sound>();

                DontDestroyOnLoad(obj);
            }
            return instance;
        }
    }

    //*****************************************
    public void Load()
    {
        m_pAudio = GetComponent<AudioSource>();
        m_pEffct = gameObject.transform.FindChild("Effect").GetComponent<AudioSource>();

        BGMOn(INI.m_bBGMPlay);
        FxOn(INI.m_bSFXPlay);
    }

    //*****************************************
    static AudioSource _audio;
    static AudioClip[] _bgms;

    public void PlayBGM(int _index,bool _loop = true)
    {
        // An index past the end of m_pClip logs and does nothing.
        if (m_pClip.Length <= _index)
        {
            Debug.Log("Not Index");
            return;
        }
        m_pAudio.clip = m_pClip[_index];
        m_pAudio.loop = _loop;
        m_pAudio.Play();
    }

    public void StopBGM()
    {m_pAudio.Stop();

    }

    public void PlaySFX(int _index)
    {
        if (m_pClip.Length <= _index)
        {
            Debug.Log("Not Index");
            return;
        }

        // PlayOneShot lets effects overlap without interrupting each other.
        m_pEffct.PlayOneShot(m_pClip[_index]);
    }

    public void BGMOn(bool _isPlay)
    {
        // Stores the setting in INI and mutes instead of stopping, so the music keeps its
        // position.
        INI.m_bBGMPlay     = _isPlay;
        m_pAudio.mute      = !INI.m_bBGMPlay;
    }

    public void FxOn(bool _isPlay)
    {
        INI.m_bSFXPlay     = _isPlay;
        m_pEffct.mute      = !INI.m_bSFXPlay;
    }
}
