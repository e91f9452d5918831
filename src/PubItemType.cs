/// <summary>
/// Pub item kinds numbered 1 to 3: scroll, pet, artifact.
/// </summary>
public enum PubItemType
{
    scroll = 1,
    pet,
    artifact,
}
