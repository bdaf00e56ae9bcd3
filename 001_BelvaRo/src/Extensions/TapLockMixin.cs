/*
 * Lets a tap handler claim a flag so repeated taps are ignored until it is released; the flag
 * lives in a struct held by the implementing type.
 */
using Xamarin.Forms;

namespace BelvaRo.Extensions
{
    public interface ITapLockMixin
    {
        TapLockMixinVars TapLockMixinVars { get; set; }
    }

    public struct TapLockMixinVars
    {
        public bool Locked;
    }

    public static class TapLockMixinExtensions
    {
        public static bool AcquireTapLock(this ITapLockMixin obj)
        {
            // TapLockMixinVars is a struct, so the value is copied out, changed and written back
            // through the property; changing vars alone would leave obj unchanged.
            var vars = obj.TapLockMixinVars;
            if (!vars.Locked)
                if (vars.Locked = true)
                {
                    obj.TapLockMixinVars = vars;
                    return vars.Locked;
                }
            return false;
        }

        public static void ReleaseTapLock(this ITapLockMixin obj)
        {
            var vars = obj.TapLockMixinVars;
            vars.Locked = false;
            obj.TapLockMixinVars = vars;
        }
    }
    
}
