/// <summary>
/// Names music kinds for menu, stage and win, with None last.
/// </summary>
public enum MusicType{Menu,Stage,Win,None}
