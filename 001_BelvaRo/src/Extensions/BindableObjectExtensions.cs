/*
 * Adds a typed GetValue extension to Xamarin.Forms bindable objects that casts the stored value to
 * T.
 */
using Xamarin.Forms;

namespace BelvaRo.Extensions
{
    public static class BindableObjectExtensions
    {
        public static T GetValue<T>(this BindableObject bindableObject, BindableProperty property)
        {
            return (T)bindableObject.GetValue(property);
        }
    }
}
