/*
 * Seven layer names kept as string constants: hero and enemy damage receivers, damage dealers
 * toward each side, a hero sensor, and map points.
 */
using UnityEngine;

public static class Layers {

	public const string HeroDamaged = "HeroDamaged";
	public const string EnemyDamaged = "EnemyDamaged";
	public const string HeroSensor = "HeroSensor";
	public const string DamagingToEnemy = "DamagingToEnemy";
	public const string DamagingToHero = "DamagingToHero";
	public const string MapPointSensor = "MapPointSensor";
	public const string MapPoint = "MapPoint";
}
