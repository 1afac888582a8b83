/*
 * Spawns small bubbles every rate seconds at y = -66 and big ones every bigRate seconds at y =
 * -70. Each appears at a random x between startX and endX and is created through Map.
 */
using UnityEngine;


public class Bubbles : MonoBehaviour {
    public float startX = -20.0f;
    public float endX = 20.0f;

    private float counter = 0.0f;
    public float rate = 0.1f;

    private float bigCounter = 0.0f;
    public float bigRate = 0.3f;


    private void Update() {
        counter += Time.deltaTime;

        if (counter > rate) {
            // Subtracting rather than resetting keeps the leftover time, so spawns average one per
            // rate seconds.
            counter -= rate;

            Map.Bubbles(new Vector3(startX + (endX - startX) * Random.value, -66.0f, 0.0f), 1);
        }


        bigCounter += Time.deltaTime;

        if (bigCounter > bigRate) {
            bigCounter -= bigRate;

            Map.BubblesBig(new Vector3(startX + (endX - startX) * Random.value, -70.0f, 0.0f), 1);
        }
    }
}
