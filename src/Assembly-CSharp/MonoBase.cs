/*
 * Base for event components: RegisterEvent and SendEvent go through EventManager.Instance,
 * subclasses override Execute to handle events, and OnDestroy removes the component from every
 * code. EventManager.Init must run before any registration.
 */
using Sirenix.OdinInspector;

/// <summary>
/// 所有需要收发事件的组件的基类
/// </summary>
public class MonoBase : SerializedMonoBehaviour
{
    public virtual void Init()
    {
    }

    protected void RegisterEvent(string code)
    {
        EventManager.Instance.AddListener(code, this);
    }

    protected void SendEvent(string code, object args = null)
    {
        EventManager.Instance.OnSendEvent(code, args);
    }

    public virtual void Execute(string eventcode, object args)
    {
    }

    protected virtual void OnDestroy()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener(this);
        }
    }
}
