/*
 * Extension that turns an AddControllerOption into its declared member name, the key used for
 * option lookup.
 */
using System;

namespace CaoProv.Amazon.AWSS3.Configuration
{
    public static class AddControllerOptionExtended
    {
        public static string ToStr(this AddControllerOption value)
        {
            string strname = Enum.GetName(typeof(AddControllerOption), value);
            // Null means the value matches no declared member, such as an out-of-range integer
            // cast to the enum.
            if (strname == null)
            {
                throw new ArgumentException();
            }
            return strname;
        }
    }
}
