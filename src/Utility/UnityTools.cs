using System.Globalization;
using UnityEngine;

namespace UtilityTool
{
    public static class UnityTools
    {
        /// <summary>
        /// "x,y" to a Vector2; a missing y reads as 0.
        /// </summary>
        public static Vector2 String2Vector2(string strValue)
        {
            string[] parts = strValue.Split(',');
            float x = float.Parse(parts[0].Trim(), CultureInfo.InvariantCulture);
            float y = parts.Length > 1 ? float.Parse(parts[1].Trim(), CultureInfo.InvariantCulture) : 0f;
            return new Vector2(x, y);
        }
    }
}
