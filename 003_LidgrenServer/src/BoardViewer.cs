/*
 * Base board view holding a BoardManager and generation progress state; its virtual generation and
 * position methods are defaults for subclasses, returning the origin and a one-point route.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardViewer : MonoBehaviour {
	
	public bool ready;
	
	public BoardManager boardData;
	public bool mapGenerated;
	
	public int generationCurProgress = 0;
	/// <summary>
	/// Defaults to 1 so generationProgress does not divide by zero before a total is set; e.g. 3 of
	/// 4 steps gives 0.75.
	/// </summary>
	protected int generationTotalProgress = 1;
	public float generationProgress{ get {return (float) generationCurProgress / (float) generationTotalProgress; } }
	
	public string generateMessage = string.Empty;
	

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void initBoard(BoardManager boardData)
	{
		this.boardData = boardData;
	}
	
	public virtual void generatePatch()
	{
		generationCurProgress = 0;
		ready = true;
		mapGenerated = false;
	}
	
	public virtual Vector3	getPosition(int patchIdx, int playerIdx)
	{
		return Vector3.zero;
	}

	public virtual Vector3	getPositionDetail(int patchIdx, int playerIdx){
		return Vector3.zero;
	}
	
	public virtual List<Vector3> getRoute(int patchIdx, int playerIdx, bool isDestination)
	{
		List<Vector3> route = new List<Vector3>();
		// The single origin point keeps the default route non-empty.
		route.Add(Vector3.zero);
		return route;
	}
}
