using UnityEngine;

// Effects drawn over the UI: an overlay world (the root object named "OverlayParticles") seen
// through the scene's ParticlesDisplayer. The root's children, by name:
//   "DungeonBosses"          - one child per dungeon, in the order of the dungeon popup's pages;
//   "UpgradeEffect"          - the stat upgrade effect for the expanded stat panel;
//   "UpgradeEffectCollapsed" - the same for the collapsed panel;
//   "ContinuousParticles"    - looping particles shown where a card was picked.
// Effects start when their object is activated (see Effect), so showing one again restarts it.
public static class OverlayParticles
{
	const string RootName = "OverlayParticles";

	public static void ShowDungeonBoss(int index, bool locked)
	{
		ParticlesDisplayer displayer = GetDisplayer();
		displayer.ResetPosition();
		// A locked dungeon shows its boss as a dark silhouette.
		displayer.SetFlashColor(locked ? Const.CustomColor.silhouette : Const.CustomColor.transparent);

		Transform bosses = GetPart("DungeonBosses");
		for (int i = 0; i < bosses.childCount; i++)
		{
			bosses.GetChild(i).gameObject.SetActive(i == index);
		}
	}

	public static void HideAllDungeonBoss()
	{
		Transform bosses = GetPart("DungeonBosses");
		for (int i = 0; i < bosses.childCount; i++)
		{
			bosses.GetChild(i).gameObject.SetActive(false);
		}
	}

	public static void InitDisplayerFlashColor()
	{
		GetDisplayer().SetFlashColor(Const.CustomColor.transparent);
	}

	public static void ShowUpgradeEffect(bool collapsed)
	{
		GetDisplayer().ResetPosition();
		Replay(GetPart(collapsed ? "UpgradeEffectCollapsed" : "UpgradeEffect"));
	}

	public static void ShowContinuousParticles(Vector3 position)
	{
		GetDisplayer().MoveToPosition(position);
		Replay(GetPart("ContinuousParticles"));
	}

	static ParticlesDisplayer GetDisplayer()
	{
		return Object.FindObjectOfType<ParticlesDisplayer>();
	}

	static Transform GetPart(string name)
	{
		Transform root = GameObject.Find(RootName).transform;
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if (child.name == name) return child;
		}
		return null;
	}

	static void Replay(Transform effect)
	{
		effect.gameObject.SetActive(false);
		effect.gameObject.SetActive(true);
	}
}
