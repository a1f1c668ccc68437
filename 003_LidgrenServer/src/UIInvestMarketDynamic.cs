/*
 * Hides its own GameObject as soon as it starts.
 */
using UnityEngine;

public class UIInvestMarketDynamic : MonoBehaviour {
		
	void Start()
	{
		gameObject.SetActive(false);
	}
	
	void Update()
	{
	}
}
