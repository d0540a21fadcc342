using UnityEngine;
using System.Collections.Generic;

public class StringUtils
{
    /// <summary>
    /// Splits on every occurrence; consecutive separators give empty entries, and a string without
    /// the separator gives a one-item list.
    /// </summary>
    public static List<string> split(string s,string separator)
    {
        List<string> res = new List<string>();

        bool cont = true;
        while(cont)
        {

            int i = s.IndexOf(separator);
            if (i != -1 && i < s.Length)
            {
                res.Add(s.Substring(0, i));
                // With an empty separator IndexOf returns 0, and skipping at least one character
                // keeps the loop moving until s is empty.
                s = s.Substring(i + Mathf.Max(separator.Length, 1));
            }
            else
            {
                res.Add(s);
                cont = false;
            }
        }

        return res;
    }
}
