/// <summary>
/// Game modes numbered from 1: Stage, Dungeon, then SoulTower at 3.
/// </summary>
public enum GameMode {
	Stage = 1,
	Dungeon,
	SoulTower,
}
