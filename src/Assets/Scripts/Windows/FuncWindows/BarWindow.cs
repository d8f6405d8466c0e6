/*
 * A shop whose sell button opens the seller window for food, and which adds green and blue food,
 * weighted by item level, to the items the base class prepares.
 */
using UnityEngine.UI;

public class BarWindow : ShopWindowBase {
    public override void Init() {
        base.Init();
        fullPack.Find("SellButton").GetComponent<Button>().onClick.AddListener(() => OpenSellerWindow(ItemType.Food));
    }

    public override void InitPossibleItem() {
        base.InitPossibleItem();

        foreach (var item in DataBaseAccess.AllFood) {
            var info = item.Value;
            if (info.itemLevel == ItemLevel.green || info.itemLevel == ItemLevel.blue) {
                allPossibleItems.Add(info, StaticData.Weight(info.itemLevel));
            }
        }
    }
}
