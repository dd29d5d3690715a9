/// <summary>
/// Base for plain (non-MonoBehaviour) singletons: the first GetInstance() creates the one instance.
/// </summary>
public class SingleTon<T> where T : new()
{
    private static T _instance;

    public static T GetInstance()
    {
        if (_instance == null)
        {
            _instance = new T();
        }
        return _instance;
    }
}
