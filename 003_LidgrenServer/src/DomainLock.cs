using UnityEngine;

public class Domainlock : MonoBehaviour
{
    /// <summary>
    /// Host name and redirect address, editable per instance in the Inspector.
    /// </summary>
    public string domain = "sample-host.example";
    public string redirectUrl = "http://sample-host.example";

    void Awake()
    {
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
