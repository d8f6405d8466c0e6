/// <summary>
/// 序号对应 VFXManager.vfxPrefabs
/// </summary>
public enum VFXName
{
    Blood,
    Blade,
    CraftingFlare,
}
