/// <summary>
/// 跨场景常驻的单例 第一个实例保留 之后重复的实例连同物体一起销毁
/// </summary>
public class Singleton<T> : MonoBase where T : Singleton<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        // The first instance wins and survives scene loads through DontDestroyOnLoad.
        if (Instance == null)
        {
            Instance = (T)this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            // A later duplicate destroys its whole GameObject, along with every component on it.
            Destroy(gameObject);
        }
    }
}
