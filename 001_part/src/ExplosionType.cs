/// <summary>
/// Names explosion kinds, by weapon or by ship, ending with None.
/// </summary>
public enum ExplosionType
{
	Laser,LaserBig,Missle,PhotonTorpedo,GoodShip,EvilShip,DeathStar,None
}
