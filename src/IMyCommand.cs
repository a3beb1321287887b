/// <summary>
/// An undoable edit kept on MyCommandStack; ParallelCommand groups several.
/// </summary>
public interface IMyCommand
{
    void Execute();
    void ReDo();
    void UnDo();
    void Clear();
    /// <summary>
    /// Whether the command still holds its data; ParallelCommand.Valid drops children that do not.
    /// </summary>
    bool Valid();
}
