/*
 * Serializable master data: a holder wrapping an array of icon entries, each naming a category,
 * folder and file.
 */
using System;
namespace SelroZa
{
    [Serializable]
    public class IconInfoMstd : MstdBase
    {
        public IconInfo[] data;
    }

    [Serializable]
    public class IconInfo : InfoBase
    {
        public Byte category;
        public String folder;
        public String file_name;
    }
}
