/*
 * A shop whose sell button opens the seller window for medicine, and which adds green, blue and
 * purple medicines, weighted by item level, to the items the base class prepares.
 */
using UnityEngine.UI;

public class DoctorWindow : ShopWindowBase {
    public override void Init() {
        base.Init();
        fullPack.Find("SellButton").GetComponent<Button>().onClick.AddListener(() => OpenSellerWindow(ItemType.Medicine));
    }

    public override void InitPossibleItem() {
        base.InitPossibleItem();

        foreach (var item in DataBaseAccess.AllMedis) {
            var info = item.Value;
            if (info.itemLevel == ItemLevel.green || info.itemLevel == ItemLevel.blue || info.itemLevel == ItemLevel.purple) {
                allPossibleItems.Add(info, StaticData.Weight(info.itemLevel));
            }
        }
    }
}
