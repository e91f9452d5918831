/// <summary>
/// Mailbox item ids in blocks: shop items 1 to 6, event items from 201, and bug rewards from 301.
/// </summary>
public enum MailboxItemId
{
    shopDia01 = 1,
    shopDia02,
    shopDia03,
    shopDia04,
    shopDia05,
    shopDia06,

	eventDia01=201,
	eventDia02,
	eventDia03,
	eventDia04,
	eventDia05,
	eventDia06,
	eventDia07,
	eventDia08,
	eventDia09,

	bugRewardDia01=301,
	bugRewardDia02,
	bugRewardDia03,
	bugRewardDia04,
	bugRewardDia05,
}
