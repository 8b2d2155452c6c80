using System;

namespace SyraRia.AUTH
{
    /// <summary>
    /// Contains the list of Extension Methods present in the Authentication Namespace.
    /// These methods help to reduce the code size and make it more formatted 
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Checks if the item exists in the array of strings. Only an exact
        /// match of the string counts. 
        /// </summary>
        /// <param name="stringList">Array of strings to be searched</param>
        /// <param name="item">String to be searched</param>
        /// <returns></returns>
        public static bool Contains(this string[] stringList, string item)
        {            
            // Stops at the first exact, case-sensitive match; an empty array gives false.
            foreach (string data in stringList)
            {
                // Equals is called on item, so item must not be null; null entries in the array
                // never match.
                if (item.Equals(data))
                {
                    return true;
                }
            }           
            return false;
        }
    } 
}
