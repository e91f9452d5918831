/// <summary>
/// Boss ids in two numbered blocks: BaseBoss 1 through CannibalBear 20, then BossLittleDevil 1001
/// through BossHydra 1006.
/// </summary>
public enum BossId
{
    // Royal Palace
    BaseBoss = 1,
    BKnight,
    BloodyCreature,
    Scholar,
    Cyclops,
    Explorer,
    Howling,
    MagicArmor,
    MagicCreature,
    Mutant,
    Savagery,
    Puppeteer,
    Predator,
    PoisonMage,
    Brumby,
    Soldier,
    Necromancer,
    Fighter,
    Wolfman,
    CannibalBear,

    // Hell
    BossLittleDevil = 1001,
    BossGolem,
    BossDevilWoman,
    BossDevilMan,
    BossSoulCollector,
    BossHydra,
}
