/*
 * Scrolls the texture on this object's mesh renderer by moving the material's main texture offset
 * each frame, at a set rate per second on each axis.
 */
using UnityEngine;

public class ScrollingTexture : MonoBehaviour
{
    public float xSpeed = 0.2f;
    public float ySpeed;
    private MeshRenderer mRenderer;
    private float x;
    private float y;

    void Start()
    {
        mRenderer = GetComponent(typeof(MeshRenderer)) as MeshRenderer;
        // A moving axis starts at a random offset between 0 and 1, while a still axis keeps the
        // material's own offset.
        if (xSpeed != 0)
        {
            x = Random.value;
        }
        else
        {
            x = mRenderer.material.mainTextureOffset.x;
        }
        if (ySpeed != 0)
        {
            y = Random.value;
        }
        else
        {
            y = mRenderer.material.mainTextureOffset.y;
        }
    }

    void Update()
    {
        // The offset grows by speed times frame time. For example, at xSpeed 0.2 it moves 0.2 per
        // second whatever the frame rate.
        x += xSpeed * Time.deltaTime;
        y += ySpeed * Time.deltaTime;
        mRenderer.material.mainTextureOffset = new Vector2(x, y);
    }
}
