/// <summary>
/// Different types of buttons available.
/// </summary>
public enum ButtonType
{
    /// <summary>
    /// Values are implicit and count up from 0, so Unity serializes fields of these enums as those
    /// integers; reordering or inserting members shifts saved inspector choices.
    /// </summary>
    GodShip,
    MissileShip,
    BasicShip,
    GunShip,
    ChangeName,
    Start,
    Menu,
    Exit,
    Quit,
    /// <summary>
    /// None comes last, so its value equals the number of real buttons: 9.
    /// </summary>
    None
}

/// <summary>
/// Different types of explosions available.
/// </summary>
public enum ExplosionType
{
    Laser,
    LaserBig,
    Missle,
    PhotonTorpedo,
    GoodShip,
    EvilShip,
    DeathStar,
    None
}

/// <summary>
/// Different types of available music.
/// </summary>
public enum MusicType
{
    Menu,
    Stage,
    Win,
    None
}

/// <summary>
/// Different types of ships available.
/// </summary>
public enum ShipType
{
    AlliedBattleFortress,
    AlliedBattleShip,
    AlliedGunShip,
    AlliedMissileCarrier,
    AlliedCorvette,
    AlliedFighter,
    AxisBattleFortress,
    AxisBattleShip,
    AxisBomber,
    AxisBigBomber,
    AxisFighter,
    AxisGunShip,
    AxisDeathstar,
    /// <summary>
    /// As the last member, None equals the number of ship types: 13.
    /// </summary>
    None
}

/// <summary>
/// Different types of sound effects available.
/// </summary>
public enum SoundType
{
    Hit,
    No,
    Shoot,
    Laser,
    Missile,
    Explode,
    Beep,
    Sexy,
    End,
    Charge,
    None
}
