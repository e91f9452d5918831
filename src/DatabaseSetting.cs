/*
 * Name-value setting row stored through SimpleSQL, keyed by the name.
 */
using SimpleSQL;

public class DatabaseSetting
{
    [PrimaryKey]
    public string Name { get; set; }
    public string Value { get; set; }
}
