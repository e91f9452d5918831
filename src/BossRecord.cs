/// <summary>
/// Enemy row for bosses that adds a second damage value and includes it in the ToString text.
/// </summary>
public class BossRecord : EnemyRecord {
    public int damage2 { get; set; }

	public override string ToString()
	{
		return string.Format("[BossRecord: id={0}, stringId={1}, damage={2}, hp={3}, moveSpeed={4}, attackDelay={5}, gold={6}, damage2={7}",
			id, stringId, damage, hp, moveSpeed, attackDelay, gold, damage2);
	}
}
