using System;

namespace DltFramework
{
    /// <summary>Registers the method, for each live instance, for the generated G_ class of its type to call.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AddListenerEvent : Attribute
    {
    }
}
