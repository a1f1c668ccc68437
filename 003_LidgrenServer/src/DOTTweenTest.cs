/*
 * Test harness for DOTween movement, driven by two inspector flags that act as one-shot triggers.
 * When a flag is set, Update clears it, puts the object back at the origin and starts either one
 * tween or a five-step sequence.
 */
using UnityEngine;
using DG.Tweening;

public class DOTTweenTest : MonoBehaviour 
{
	public bool moveOne;
	public bool moveSequence;
	public float duration = 1.0f;

	// Use this for initialization
	void Awake ()
	{
		// Only moveSequence is cleared here, so a moveOne saved as true in the scene still fires
		// on the first frame.
		moveSequence = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(moveSequence)
		{
			moveSequence = false;
			
			transform.position = Vector3.zero;
			
			// Steps play one after another toward absolute targets. Because they are speed-based,
			// duration means units per second, so with duration 1 the (5,5,0) to (-10,-5,0) leg
			// (about 18 units) takes about 18 seconds.
			Sequence seq = DOTween.Sequence();
			seq.Append(transform.DOMove(new Vector3(0, 0, 0), duration).SetEase(Ease.Linear).SetRecyclable(true).SetRelative(false).SetSpeedBased(true));
			seq.Append(transform.DOMove(new Vector3(5, 0, 0), duration).SetEase(Ease.Linear).SetRecyclable(true).SetRelative(false).SetSpeedBased(true));
			seq.Append(transform.DOMove(new Vector3(5, 5, 0), duration).SetEase(Ease.Linear).SetRecyclable(true).SetRelative(false).SetSpeedBased(true));
			seq.Append(transform.DOMove(new Vector3(-10, -5, 0), duration).SetEase(Ease.Linear).SetRecyclable(true).SetRelative(false).SetSpeedBased(true));
			seq.Append(transform.DOMove(new Vector3(0, 0, 0), duration).SetEase(Ease.Linear).SetRecyclable(true).SetRelative(false).SetSpeedBased(true));
			seq.SetSpeedBased(true).PlayForward();
		}

		if(moveOne)
		{
			moveOne = false;
			
			transform.position = Vector3.zero;
			
			transform.DOMove(new Vector3(5, 0, 0), duration).SetEase(Ease.Linear).SetRecyclable(true).SetRelative(false).SetSpeedBased(true);
		}
	}
}
