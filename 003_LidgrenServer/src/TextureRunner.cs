/*
 * Scrolls a material's main texture offset by speed each frame and wraps each component into 0..1.
 * It restores the starting offset on quit, because edits to a shared material affect every
 * renderer that uses it.
 */
using UnityEngine;

public class TextureRunner : MonoBehaviour
{

    public Vector2 speed;
    public Material mat;
    public Vector2 initial;
    public Vector2 current;
    public bool coordinated;

    // Use this for initialization
    void Start()
    {
        if (mat == null)
        {
            mat = renderer.sharedMaterial;
        }
        if (mat != null)
        {
            initial = mat.mainTextureOffset;
            current = initial;
        }
    }
    void OnApplicationQuit()
    {
        if (mat != null)
        {
            mat.mainTextureOffset = initial;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (mat != null)
        {
            if (coordinated)
            {
                // Coordinated mode derives the offset from Time.time, so runners with the same
                // speed stay in step. Otherwise the offset adds up per-frame steps.
                current = Time.time * speed;
            }
            else
            {
                current += speed * Time.deltaTime;
            }
            // Wrapping example: x of 1.3 becomes 0.3, and -0.2 becomes 0.8. A value of exactly 1
            // is kept.
            while (current.x < 0)
            {
                current.x += 1;
            }
            while (current.x > 1)
            {
                current.x -= 1;
            }
            while (current.y < 0)
            {
                current.y += 1;
            }
            while (current.y > 1)
            {
                current.y -= 1;
            }
            mat.mainTextureOffset = current;
        }
    }
}
