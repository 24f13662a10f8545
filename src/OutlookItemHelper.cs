using Microsoft.Office.Interop.Outlook;

/// <summary>
/// Reads the identity of Outlook items.
/// </summary>
static class OutlookItemHelper
{
    /// <summary>
    /// Gets the item's entry id.
    /// </summary>
    /// <param name="item">The Outlook appointment item.</param>
    /// <returns>The entry id.</returns>
    public static string GetEntryId(AppointmentItem item)
    {
        // MeetingItem keys its register by this value, so Register and Find must see the same id
        // for one item.
        return item.EntryID;
    }
}
