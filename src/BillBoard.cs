using UnityEngine;

public class BillBoard : MonoBehaviour {

    // Use this for initialization
    void Start () {
	}

	// Update is called once per frame
	void Update () {
        // Copying the camera's rotation keeps the object parallel to the screen.
        transform.rotation = Camera.main.transform.rotation;
    }
}
