using System;

namespace BimManager.Core.UT.Generic
{
    public static class GenericExtensions
    {

        /// <summary> Extension method to check if a string is null or empty </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(this string str)
        {
            // This works on a null string, because the extension call passes the receiver without
            // dereferencing it.
            return string.IsNullOrEmpty(str);
        }

        /// <summary> Extension method to check if a string is null or empty and return alternative value
        /// </summary>
        /// <param name="str"></param>
        /// <param name="alt">Alt</param>
        /// <returns></returns>
        public static string IfNullOrEmpty(this string str, Func<string> alt)
        {
            // alt runs only when str is null or empty.
            return (!string.IsNullOrEmpty(str) ? str : alt.Invoke());
        }
    }
}
