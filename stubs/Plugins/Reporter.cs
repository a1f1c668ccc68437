// Stand-in for the Unity-Logs-Viewer Reporter: nothing is drawn in this engine (logs go to the console), so OnGUIDraw has nothing to do.
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public void OnGUIDraw() { }
}
