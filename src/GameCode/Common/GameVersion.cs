/*
 * Holds the current three-part version in a static field that SetVersion sets. Before any call it
 * is the default struct, so it prints as "0.0.0".
 */
using UnityEngine;

namespace GameCode.Common
{
    /// <summary>
    /// 游戏版本控制
    /// <param name="big">第一版本号，修改需要重新发布安装包。源文件版本号，只能递增修改不能减少</param>
    /// <param name="middle">第二版本号，版本内容改变需要同意增加，资源版本号，只能递增修改不能减少</param>  
    /// <param name="small">第三版本号，保证在同源文件版本号和资源版本号完全相同的情况下后续版本的顺序，资源版本号，只能递增修改不能减少</param>
    /// </summary>
    public class GameVersion
    {
        static Version currentVersion;

        public static Version CurrentVersion { get { return currentVersion; } }

        public static void SetVersion(Version ver)
        {
            currentVersion = ver;
        }

        public static void SetVersion(int big, int mid,int sml)
        {
            // All three fields are assigned before the struct is passed on, as C# requires for an
            // unassigned local.
            Version v;
            v.Big = big;
            v.Middle = mid;
            v.Small = sml;
            SetVersion(v);
        }

        public struct Version
        {
            public int Big;
            public int Middle;
            public int Small;

            public override string ToString()
            {
                // Joins the parts with dots, e.g. 1, 2 and 3 give "1.2.3".
                return Big + "." + Middle + "." + Small;
            }
        }

    }
}
