/// <summary>
/// Base of the UI messages (X_Message).
/// </summary>
public interface X_IMessage
{
}
