/// <summary>
/// Plain class singleton. Instance is created on first use; the latest object constructed becomes
/// the instance, so a newly made and loaded object replaces the old one for every reader.
/// </summary>
public class Singleton<T> where T : Singleton<T>, new()
{
    private static T s_instance;

    protected Singleton()
    {
        s_instance = (T)this;
    }

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                new T();
            }
            return s_instance;
        }
    }
}
