/// <summary>
/// Keys for stored player values, implicitly numbered 0 to 20 before DamageLv. Several blocks match
/// other enums by value: DamageLv through GoldLv equal StatType (100 to 103), Scroll_ keys equal
/// ScrollId, ArtifactLv_ keys equal ArtifactId, and EquipWeapon through EquipRing equal ItemType
/// (1000 to 1005), so an id converts between them by integer cast. Own keys step by ten from 10000.
/// </summary>
public enum InfoType
{
	// Currencies
    Gold,
    Diamond,
	Soulstone,

	EquippedPetId,

	TargetStage,
	SelectedStage,
	ClearDungeons,
	ClearFloors,
    InfiniteSpeedUp,

    AdSkip = 9,

    // Skin
    InUseSkinId = 10,
	OwnWealthSkinIds,
    OwnMoneySkinIds,

	// Time
    LastWoodBoxAdWatchTime,
    LastDiamondAdWatchTime,
    
	// Sound
    BgmVolume,
    SoundVolume,
    AutoAttackOn,
    GameSpeedUpOn,
    GameSpeedUpRemainTime,

	// tutorial
	TutorialComplete,

	DamageLv = 100,
	HpLv = 101,
	DodgeLv =102,
	GoldLv = 103,


	// scroll
	Scroll_Heal = 300,
	Scroll_Meteor = 310,

	// artifact
	ArtifactLv_BossHpDown = 500,
	ArtifactLv_BossDamageDown = 510,
	ArtifactLv_AutoAttackSpeedUp = 520,

	EquipWeapon = 1000,
	EquipArmor = 1001,
	EquipHelmet = 1002,
	EquipShield = 1003,
	EquipNecklace = 1004,
	EquipRing = 1005,

	OwnWeapon = 10000,
	OwnArmor = 10010,
	OwnHelmet = 10020,
	OwnShield = 10030,
	OwnNecklace = 10040,
	OwnRing = 10050,
}
