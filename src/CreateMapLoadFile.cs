/*
 * An empty Unity component: its Start and Update hooks do nothing.
 */
using UnityEngine;

public class CreateMapLoadFile : MonoBehaviour {

    void Start()
    {

    }
    void Update()
    {

    }
}
