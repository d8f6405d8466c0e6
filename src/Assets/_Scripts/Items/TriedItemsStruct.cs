/// <summary>
/// Records an item ID together with its inventory slot index and the tab it was on.
/// </summary>
public class TriedItemsStruct
{
    public string id;
    public int indexInInvSlots;
    public int currentTab;

    public TriedItemsStruct(string id, int indexInInvSlots, int currentTab)
    {
        this.id = id;
        this.indexInInvSlots = indexInInvSlots;
        this.currentTab = currentTab;
    }
}
