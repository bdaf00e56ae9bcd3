using System.Linq;
using System.Net;
using System.Reflection;

namespace BelvaRo.Extensions
{
    public static class ExtensionMethods
    {

        /// <summary>
        /// Joins non-null runtime properties as Name=value, URL-encoding only values; e.g. A=1,
        /// B=null, C="x y" gives A=1&amp;C=x+y.
        /// </summary>
        public static string GetQueryString(this object obj)
        {
            var props = from p in obj.GetType().GetRuntimeProperties()
                        where p.GetValue(obj, null) != null
                        select p.Name + "=" + WebUtility.UrlEncode(p.GetValue(obj, null).ToString());

            return string.Join("&", props.ToArray());
        }

    }
}
