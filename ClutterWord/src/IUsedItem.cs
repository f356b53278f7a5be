/*
 * A settable identifier and use count for an item.
 */
namespace ClutterWord
{
    interface IUsedItem
    {
        int ID { get; set; }
        int TimesUsed { get; set; }
    }
}
