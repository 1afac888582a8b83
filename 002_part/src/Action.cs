/*
 * Plain value type pairing an ActionType with a position and direction, copied on assignment.
 */
using UnityEngine;

public struct Action
{
    public ActionType type;
    public Vector3 position;
    public Vector3 direction;

    /// <summary>
    /// Fills all three fields; default construction leaves vectors zero.
    /// </summary>
    public Action(ActionType type, Vector3 position, Vector3 direction)
    {
        this.type = type;
        this.position = position;
        this.direction = direction;
    }
}
