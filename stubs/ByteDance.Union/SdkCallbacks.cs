// Stand-in for the ByteDance LightGame SDK (ByteDance.Union): calls into the game's callback objects.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace ByteDance.Union
{
    // The callback interfaces are declared in the game's own assembly (LGCallbacks.cs), so they are reached by name.
    internal static class SdkCallbacks
    {
        internal static object Call(object target, string interfaceName, string method, params object[] args)
        {
            var type = target.GetType().GetInterface("ByteDance.Union." + interfaceName)
                ?? throw new ArgumentException($"{target.GetType()} does not implement {interfaceName}");
            try
            {
                return type.GetMethod(method).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
