/// <summary>
/// Names button kinds, from ship choices to start, menu and exit, ending with None.
/// </summary>
public enum ButtonType
{
	AwesomeShip,MissileShip,BasicShip,GunShip,ChangeName,Start,Menu,Exit,Quit,None
}
