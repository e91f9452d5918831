/*
 * A page in the dungeon scroll view that shows a boss name with its stage number. Clicking it
 * switches to that dungeon and loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonPage : Page<DungeonPage, DungeonPageInfo>
{
	[SerializeField]
	private Text _bossName;

	public int dungeonId { get; private set; }

	protected override void OnInit(DungeonPageInfo data)
	{
		dungeonId = data.dungeonId;
		_bossName.text = $"{data.bossName} ({data.stageNum})";
	}

	public void OnButtonClicked()
	{
		// The dungeon mode must be set before the scene load so the game scene can read it.
		Data.SetDungeonMode(dungeonId);
		Util.LoadScene(Util.SceneType.Game);
	}
}
