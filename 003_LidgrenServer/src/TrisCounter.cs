using UnityEngine;

public class TrisCounter : MonoBehaviour
{
    public int trisCount;

    // Use this for initialization
    void Start()
    {
        Count();
    }

    // Update is called once per frame
    void Update()
    {
    }

    [ContextMenu("Execute")]
    public void Count()
    {
        MeshFilter theFilter = GetComponent<MeshFilter>();
        if ((bool)theFilter)
        {
            // Counts triangle indices, three per triangle: a 12-triangle cube gives 36.
            trisCount = theFilter.sharedMesh.triangles.Length;
        }
    }
}
