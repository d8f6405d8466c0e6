/*
 * Tells whether any tried item in the list has the given ID.
 */
using System.Collections.Generic;

public static class ThisProjectExtension
{
    public static bool ContainsID(List<TriedItemsStruct> triedItems, string id)
    {
        return triedItems.Exists(x => x.id == id);
    }
}
