/// <summary>
/// Binds the generic paging scroll view to dungeon pages and their info objects.
/// </summary>
public class DungeonPagingScrollViewController : PagingScrollViewController<DungeonPage, DungeonPageInfo>
{
}
