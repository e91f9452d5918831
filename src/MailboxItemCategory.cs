/// <summary>
/// Mail categories numbered 1 to 3: in-app, event and bug-reward mail.
/// </summary>
public enum MailboxItemCategory
{
	mail_inapp = 1,
	mail_event = 2,
	mail_bugreward = 3,
}
