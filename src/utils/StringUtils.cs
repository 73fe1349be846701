/*
 * Returns a path's file name with its directory and last extension removed.
 */
using System.IO;

namespace utils
{
    public class StringUtils
    {
        public static string remExt(string filename){
            return Path.GetFileNameWithoutExtension(filename);
        }
    }
}
