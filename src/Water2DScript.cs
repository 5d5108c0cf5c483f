/*
 * Shifts the material's main texture offset by speed per second each frame; rend.material gives
 * this renderer its own material instance.
 */
using UnityEngine;

public class Water2DScript : MonoBehaviour
{
    private Renderer rend;
    private Material mat;

    void Awake()
    {
        rend = GetComponent<Renderer>();
        mat = rend.material;
    }

    public Vector2 speed = new Vector2(0.01f, 0);
    void LateUpdate()
    {
        var offset = Time.deltaTime * speed;
        mat.mainTextureOffset += offset;
    }
}
