// Stand-in for the Unity engine: UI (InputField.ContentType), AOT.MonoPInvokeCallbackAttribute, and the namespaces the scripts import.
using System;

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public enum ContentType { Standard = 0, IntegerNumber = 2, Alphanumeric = 4, EmailAddress = 6, Password = 7 }
    }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}

// Namespaces that src/ imports but whose types it does not use; one placeholder each so that the `using` resolves.
namespace UnityEngine.Events { internal static class Placeholder { } }
namespace UnityEngine.EventSystems { internal static class Placeholder { } }
namespace UnityEngine.SceneManagement { internal static class Placeholder { } }
namespace UnityEngine.Playables { internal static class Placeholder { } }
