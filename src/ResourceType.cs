/// <summary>
/// A catalogue resource's "type"; Goods.CalcAttachmentTypeBy turns these into the hole place
/// types and any other value into Floor.
/// </summary>
public enum ResourceType
{
    Door,
    Win,
    WallOpen,
}
