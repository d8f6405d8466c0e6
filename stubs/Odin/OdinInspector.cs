// Stand-in for Odin Inspector (Sirenix.OdinInspector): the two Serialized* base classes and the attributes the game
// uses. Attributes only mark code (no editor here). A SerializedScriptableObject loaded by Resources reads Odin's JSON
// form (see JsonUtility.cs: any field type, dictionaries, "$type"); there is no Odin binary format.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedScriptableObject : ScriptableObject { }

    public abstract class SerializedMonoBehaviour : MonoBehaviour { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string name) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ToggleLeftAttribute : Attribute { }
}
