/*
 * Jumps to the scene at build index nextLevel when Fire2 is pressed.
 */
using UnityEngine;

public class TildaThrough : MonoBehaviour
{
    public int nextLevel = 5;

    void Update()
    {
        if (Input.GetButtonDown("Fire2"))
        {
            Application.LoadLevel(nextLevel);
        }
    }
}
