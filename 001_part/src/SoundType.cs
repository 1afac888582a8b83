/// <summary>
/// Names sound kinds such as hit, shoot and explode, ending with None.
/// </summary>
public enum SoundType
{
	Hit,No,Shoot,Laser,Missile,Explode,Beep,Sexy,End,Charge,None
}
