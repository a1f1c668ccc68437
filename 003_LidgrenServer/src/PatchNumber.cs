/*
 * Writes the patch's 1-based number to a TextMesh at start. A timed coroutine, starting after a
 * random delay of up to one second, fades the text's alpha every 0.2 seconds by its horizontal
 * distance from the main camera.
 */
using UnityEngine;
using System.Collections;

public class PatchNumber : MonoBehaviour {

	public TextMesh textMesh;
	public Patch patch;
	public Camera mainCamera;

	public float minRange = 30.0f;
	public float maxRange = 30.0f;

	// Use this for initialization
	void Start () 
	{
		mainCamera = Camera.main;
		textMesh.text = "" + (patch.index + 1);
	}

	// Update is called once per frame
	void Update () 
	{
	}

	IEnumerator TimedUpdate()
	{
		yield return new WaitForSeconds(Random.Range(0.0f, 1.0f));

		while (true)
		{
			Vector3 delta = mainCamera.transform.position - transform.position;
			delta.y = 0;
			float distance = delta.magnitude;

			Color color = textMesh.color;
			if ( distance < this.minRange )
			{
				color.a = 1.0f;
			}
			else if ( distance > this.maxRange )
			{
				color.a = 0.0f;
			}
			else
			{
				// The alpha falls linearly between the ranges: with minRange 20 and maxRange 40, a
				// distance of 30 gives 1 - 10/20 = 0.5.
				color.a = 1.0f - (distance - this.minRange) / (this.maxRange - this.minRange);
			}
			textMesh.color = color;

			yield return new WaitForSeconds(0.2f);
		}
	}
}
