/*
 * Cycles the renderer's main texture through frames at framesPerSecond, wrapping by taking the
 * index modulo the frame count.
 */
using UnityEngine;

public class Sequence_Textures : MonoBehaviour
{
	public Texture2D[] frames;
	public int framesPerSecond = 10;
	
	
	void Update()
	{
		int index = (int)(Time.time * framesPerSecond);
		index = index % frames.Length;
		GetComponent<Renderer>().material.mainTexture = frames[index];
	}
}
