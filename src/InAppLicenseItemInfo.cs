/*
 * Holds one item id and prints it as a bracketed debug string.
 */
using SimpleJSON;

public class InAppLicenseItemInfo
{
    public int id_item { get; set; }

    public override string ToString()
    {
        return string.Format("[InAppLicenseItemInfo: id_item={0}]", id_item);
    }
}
