/*
 * Deactivates this GameObject once its ParticleSystem, children included, is no longer alive,
 * checking every delaytime seconds from a coroutine started on each enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestory : MonoBehaviour
{

    public float delaytime = 0.5f;

    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(delaytime);
            if (!GetComponent<ParticleSystem>().IsAlive(true))
            {
                // Deactivating stops this coroutine, so the next OnEnable starts a fresh loop.
                gameObject.SetActive(false);
            }
        }
    }
}
