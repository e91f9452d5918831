/// <summary>
/// Quest progress states count from 0; QuestType below counts from 1.
/// </summary>
public enum QuestState
{
    InProgress,
    Complete,
    ReceivedReward
}

public enum QuestType
{
    stageClear=1,
    dungeonClear=2,
}
