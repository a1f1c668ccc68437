// Stand-in for Graph Maker (NGUI-era WMG_Axis_Graph / WMG_Series): the graph and its series hold the values set; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class WMG_Axis_Graph : MonoBehaviour
{
	public List<GameObject> lineSeries = new List<GameObject>();
	public float xAxisLength;
	public float yAxisMaxValue;

	// Series that update their spacing themselves spread their points over the x axis.
	public void forceRefreshGraph()
	{
		foreach (GameObject go in lineSeries)
		{
			WMG_Series s = go != null ? go.GetComponent<WMG_Series>() : null;
			if (s != null && s.AutoUpdateXDistBetween && s.pointValues.Count > 1)
				s.xDistBetweenPoints = xAxisLength / (s.pointValues.Count - 1);
		}
	}
}

public class WMG_Series : MonoBehaviour
{
	public string seriesName;
	public List<Vector2> pointValues = new List<Vector2>();
	public bool AutoUpdateXDistBetween;
	public float xDistBetweenPoints;
}
