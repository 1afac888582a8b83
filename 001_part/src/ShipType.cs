/// <summary>
/// Names ship kinds: allied ones first, then axis ones, then AxisDeathstar, with None last.
/// </summary>
public enum ShipType
{
	//allies
	AlliedBattleFortress,AlliedBattleShip,AlliedGunShip,
	AlliedMissileCarrier,AlliedCorvette,AlliedFighter,
	
	//axis
	AxisBattleFortress,AxisBattleShip,AxisBomber,
	AxisBigBomber,AxisFighter,AxisGunShip,
	
	AxisDeathstar,None
}
