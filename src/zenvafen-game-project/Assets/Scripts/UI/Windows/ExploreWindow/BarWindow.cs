public class BarWindow : ShopWindowBase {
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
