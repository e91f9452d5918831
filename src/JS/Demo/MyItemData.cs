/*
 * Holds one item's name as a plain public field.
 */
namespace JS.Demo
{
    public class MyItemData
    {
        public string name;
    }
}
