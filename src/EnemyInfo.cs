/// <summary>
/// Holds one enemy's stats: two damage values, HP, move speed, attack delay, gold reward and cycle.
/// CreateEnemyInfo, CreateBombInfo and CreateMimicInfo have Calc.Stage work out HP, damage and gold
/// from the record and stage values, while CreateDungeonBossInfo copies them straight from a
/// BossRecord. All four factories go through CreateInfo, which takes the name, move speed and
/// attack delay from the record. The constructor sets initialHp equal to maxHp, and only SetHp can
/// split them; for example, maxHp 100 with initialHp 60 starts an Enemy at 60 with its bar visible.
/// Bomb and mimic infos get damage2 0 and cycle 0, and boss infos get cycle 0.
/// </summary>
public class EnemyInfo
{
    public EnemyInfo( string stringId, int damage, int damage2, int maxHp, float moveSpeed, float attackDelay, int gold, int cycle )
    {
        this.name = stringId;
        this.damage = damage;
        this.damage2 = damage2;
        this.maxHp = maxHp;
        this.moveSpeed = moveSpeed;
        this.attackDelay = attackDelay;
        this.gold = gold;
        this.cycle = cycle;
        this.initialHp = maxHp;
    }

    public string name                  { get; private set; }
    public int  damage                  { get; private set; }
    public int  damage2                 { get; private set; }
    public int  maxHp                   { get; private set; }
    public int  initialHp               { get; private set; }
    public float moveSpeed              { get; private set; }
    public float attackDelay            { get; private set; }
    public int  gold                    { get; private set; }

    public int  cycle                   { get; private set; }

    public void SetHp( int maxHp, int initialHp )
    {
        this.maxHp      = maxHp;
        this.initialHp  = initialHp;
    }

    public void SetDamage( int damage )
    {
        this.damage     = damage;
    }

    public void SetDamage2( int damage2 )
    {
        this.damage2     = damage2;
    }

    public void SetGold( int gold )
    {
        this.gold       = gold;
    }

    public static EnemyInfo CreateEnemyInfo( EnemyRecord record, int cycle, int stageNum, bool isBoss )
    {
        int hp;
        int damage;
        int damage2;
        int gold;
        Calc.Stage.CalcEnemySpec( record, cycle, stageNum, isBoss, out hp, out damage, out damage2, out gold );

        return CreateInfo( record, hp, damage, damage2, gold, cycle );
    }

    public static EnemyInfo CreateDungeonBossInfo( BossRecord record )
    {
        return CreateInfo( record, record.hp, record.damage, record.damage2, record.gold, 0 );
    }

    public static EnemyInfo CreateBombInfo( EnemyRecord record, int heroHp, int stageNum )
    {
        int hp;
        int damage;
        int gold;
        Calc.Stage.CalcBombSpec( record, heroHp, stageNum, out hp, out damage, out gold );

        return CreateInfo( record, hp, damage, 0, gold, 0 );
    }

    public static EnemyInfo CreateMimicInfo( EnemyRecord record, int stageNum )
    {
        int hp;
        int damage;
        int gold;
        Calc.Stage.CalcMimicSpec( record, stageNum, out hp, out damage, out gold );

        return CreateInfo( record, hp, damage, 0, gold, 0 );
    }

    static EnemyInfo CreateInfo( EnemyRecord record, int hp, int damage, int damage2, int gold, int cycle )
    {
        return new EnemyInfo( record.stringId, damage, damage2, hp, record.moveSpeed, record.attackDelay, gold, cycle );
    }
}
