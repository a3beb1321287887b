/// <summary>
/// Creates one shared T lazily with new T() on first access, checking for null both before and
/// inside a lock on a private object.
/// </summary>
public class X_Singleton<T> where T : new()
{
    private static T s_singleton = default(T);
    private static object s_objectLock = new object();

    public static T Instance
    {
        get
        {
            if (s_singleton == null)
                lock (s_objectLock)
                {
                    if (s_singleton == null)
                        s_singleton = new T();
                }
            return s_singleton;
        }
    }
    protected X_Singleton() { }
}
