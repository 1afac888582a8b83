/// <summary>
/// Names action states such as walking, attacking, jumping and dying, ending with None.
/// </summary>
public enum ActionType
{
	Idle,Walk,Attack,Fall,Die,Slide,Jump,Float,DieLaser,DieFire,None
}
