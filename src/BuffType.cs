public enum BuffType
{
    Attack,				//공격력
    Defense,			//방어력
    Gold,				//골드
    Heal,				//회복력
    Bloodsucking,   //흡혈

    Push,				//밀쳐내는 힘
}
