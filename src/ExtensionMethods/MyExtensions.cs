/*
 * Declares one static method that takes a ray and returns zero.
 */
using UnityEngine;
 
namespace ExtensionMethods
{
    public static class MyExtensions
    {
		public static int intersectWhere(Ray r)
		{
			return 0;
		}
    }
}
