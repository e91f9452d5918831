/// <summary>
/// Music tracks with BGIntro at 0 and BGWave at 2, so 1 names none.
/// </summary>
public enum MusicType {
	BGIntro,
	BGWave = 2,
    BGBoss,
}
