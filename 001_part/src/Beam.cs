/*
 * Draws a two-point line that starts 8 units wide, narrows linearly to zero over time seconds,
 * then destroys its own GameObject. Setup places the endpoints.
 */
using UnityEngine;


public class Beam : MonoBehaviour {
    public LineRenderer line;

    private float counter = 0;
    public float time = 0.4f;


    public void Setup(Vector3 startPos, Vector3 endPos) {
        line.SetVertexCount(2);
        line.SetPosition(0, startPos);
        line.SetPosition(1, endPos);
        line.SetWidth(8.0f, 8.0f);
    }


    void Update() {
        counter += Time.deltaTime;

        if (counter < time) {

            // The width is the remaining fraction of time times 8. At counter 0.2 with time 0.4 it
            // is 8 * 0.5 = 4.
            line.SetWidth((8.0f * (1.0f - (counter / time))), (8.0f * (1.0f - (counter / time))));

        } else {

            Destroy(gameObject);
        }
    }
}
