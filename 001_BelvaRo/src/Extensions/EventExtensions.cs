/*
 * Helpers that raise events but skip the call when no handler is attached.
 */
using System;
using BelvaRo.Helpers;

namespace BelvaRo.Extensions
{
    public static class EventExtensions
    {
        /// <summary>
        /// Wraps the value in EventArgs&lt;T&gt;, so callers pass the payload directly instead of
        /// building the args object.
        /// </summary>
        public static void Invoke<T>(this EventHandler<EventArgs<T>> handler, object sender, T value)
        {
            if (handler != null)
            {
                handler(sender, new EventArgs<T>(value));
            }
        }

        /// <summary>
        /// Reports whether any subscriber was called: true after invoking a non-null handler, false
        /// when nothing is attached.
        /// </summary>
        public static bool TryInvoke<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            if (handler != null)
            {
                handler(sender, args);
                return true;
            }
            return false;
        }
    }
}
