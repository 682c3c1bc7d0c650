using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DltFramework
{
    public static class DataFrameComponent
    {
        /// <summary>Seconds as "mm:ss", for example 90 gives "01:30".</summary>
        public static string TimeConversionToString(int seconds) => $"{seconds / 60:00}:{seconds % 60:00}";

        /// <summary>Every T in the loaded scene, on inactive objects too; T may be an interface.</summary>
        public static List<T> Hierarchy_GetAllObjectsInScene<T>()
        {
            var result = new List<T>();
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                result.AddRange(root.GetComponentsInChildren<T>(true));
            }
            return result;
        }

        /// <summary>The first T in the loaded scene, or null.</summary>
        public static T Hierarchy_GetObjectsInScene<T>()
        {
            List<T> all = Hierarchy_GetAllObjectsInScene<T>();
            return all.Count > 0 ? all[0] : default;
        }

        public static string String_FirstCharToUpper(string value) =>
            string.IsNullOrEmpty(value) ? value : char.ToUpper(value[0]) + value.Substring(1);
    }
}
