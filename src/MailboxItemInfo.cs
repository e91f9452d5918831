/*
 * One mailbox entry read from JSON by Newtonsoft, with each property bound to the JSON key in its
 * attribute.
 */
using Newtonsoft.Json;

public class MailboxItemInfo 
{
	[JsonProperty("item_msg")]
	public MailboxItemCategory itemCategory { get; private set; }

	[JsonProperty("id_item")]
	public int itemId   { get; private set; }	

	[JsonProperty("p_idx")]
	public int itemIdx  { get; private set; }

	[JsonProperty("dia")]
	public int diaCount { get; private set; }

	public override string ToString()
	{
		return string.Format("[MailboxItemInfo: itemCategory={0}, itemId={1}, itemIdx={2}, diaCount={3}]", itemCategory, itemId, itemIdx, diaCount);
	}
}
