/// <summary>
/// Members number from zero in this order, so inserting one shifts the rest.
/// </summary>
public enum ItemType
{
    Food,
    Medicine,
    MiJi,
    Speical,
}
