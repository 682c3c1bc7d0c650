/*
 * Maps "DeclaringType.Method" names to delegates bound to a live owner; AddListener walks from the
 * instance's type up to ExtendMonoBehaviour. With one key per class and method, a later instance
 * of a class replaces an earlier one's entry, and destroying the earlier instance leaves that
 * entry, because its owner no longer matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace DltFramework
{
    /// <summary>
    /// The [AddListenerEvent] methods of live instances, by "Type.Method"; the generated G_ classes call them
    /// through GetListener. A call whose target is not alive throws.
    /// </summary>
    public class ListenerFrameComponent : FrameComponent<ListenerFrameComponent>
    {
        private readonly Dictionary<string, (object owner, Delegate listener)> _listeners = new Dictionary<string, (object, Delegate)>();

        public void AddListener(object owner)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type level = owner.GetType(); level != typeof(ExtendMonoBehaviour); level = level.BaseType)
            {
                foreach (MethodInfo method in level.GetMethods(flags).Where(m => m.IsDefined(typeof(AddListenerEvent))))
                {
                    // Parameter types followed by the return type, as GetDelegateType expects:
                    // void M(int) becomes Action<int>, and int M() becomes Func<int>.
                    Type[] signature = method.GetParameters().Select(p => p.ParameterType).Append(method.ReturnType).ToArray();
                    _listeners[level.Name + "." + method.Name] = (owner, method.CreateDelegate(Expression.GetDelegateType(signature), owner));
                }
            }
        }

        public void RemoveListener(object owner)
        {
            foreach (var pair in _listeners.Where(pair => pair.Value.owner == owner).ToList())
            {
                _listeners.Remove(pair.Key);
            }
        }

        /// <summary>
        /// T must match the created delegate type exactly, or the cast throws; an unknown name
        /// throws KeyNotFoundException.
        /// </summary>
        public T GetListener<T>(string listenerName) where T : Delegate => (T)_listeners[listenerName].listener;
    }
}
