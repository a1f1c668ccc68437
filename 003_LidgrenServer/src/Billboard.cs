using UnityEngine;


// Makes objects always turn towards the camera they are being viewed by.
public class Billboard : MonoBehaviour
{
    public Camera m_Camera;
    public bool yOnly;
    public bool frontFacing = true;

    void Awake()
    {
        if (!m_Camera)
        {
            m_Camera = Camera.main;
        }
    }

    void Update()
    {
        // Copies the camera's view direction instead of aiming at its position, so billboards stay
        // parallel; frontFacing false reverses them.
        Vector3 dir = (m_Camera.transform.rotation * (frontFacing ? Vector3.forward : Vector3.back));
        if (yOnly)
            dir.y = 0;

        transform.LookAt(transform.position + dir,
             m_Camera.transform.rotation * Vector3.up);
    }
}
