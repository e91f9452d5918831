/*
 * Name-value game info row stored through SimpleSQL, keyed by the name.
 */
using SimpleSQL;

public class GameInfo
{
    [PrimaryKey]
    public string Name { get; set; }
    public string Value { get; set; }
}
