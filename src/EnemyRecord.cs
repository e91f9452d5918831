/*
 * Enemy stats row stored through SimpleSQL: damage, hp, move speed, attack delay and gold drop,
 * keyed by id.
 */
using SimpleSQL;

public class EnemyRecord
{
    [PrimaryKey]
    public int id { get; set; }
    public string stringId { get; set; }
    public int damage { get; set; }
    public int hp { get; set; }
    public float moveSpeed { get; set; }
    public float attackDelay { get; set; }
    public int gold { get; set; }

    /// <summary>
    /// Renders every column as name=value pairs; BossRecord overrides it to add damage2.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[EnemyRecord: id={0}, stringId={1}, damage={2}, hp={3}, moveSpeed={4}, attackDelay={5}, gold={6}]",
            id, stringId, damage, hp, moveSpeed, attackDelay, gold);
    }
}
