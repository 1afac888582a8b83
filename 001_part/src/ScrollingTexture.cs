/*
 * Scrolls the material's main texture offset at xSpeed and ySpeed per second. A moving axis starts
 * at a random offset, so copies don't scroll in step. An axis with speed zero keeps the material's
 * existing offset.
 */
using UnityEngine;

public class ScrollingTexture : MonoBehaviour {
    private MeshRenderer mRenderer;
    public float xSpeed = 0.2f;
    public float ySpeed = 0f;
    private float x;
    private float y;


    private void Start() {
        mRenderer = GetComponent(typeof(MeshRenderer)) as MeshRenderer;

        if (xSpeed != 0) {
            x = Random.value;
        } else {
            x = mRenderer.material.mainTextureOffset.x;
        }


        if (ySpeed != 0) {
            y = Random.value;
        } else {
            y = mRenderer.material.mainTextureOffset.y;
        }
    }
    

    private void Update() {
        x += xSpeed * Time.deltaTime;
        y += ySpeed * Time.deltaTime;


        mRenderer.material.mainTextureOffset = new Vector2(x, y);
    }
}
