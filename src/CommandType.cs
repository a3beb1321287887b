/// <summary>
/// The kind of an undo/redo command (IMyCommand implementers' GetCommandType).
/// </summary>
public enum CommandType
{
    NULL,
    DrawWall,
    GenerateGoods,
}
