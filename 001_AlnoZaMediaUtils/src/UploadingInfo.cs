/*
 * Carries plain settable values: two flags, title, description and tag strings, an integer
 * category and a long visual type.
 */
using System;

namespace AlnoZa.MediaUtils
{
    public class UploadingInfo
    {
        public bool Info { get; set; }
        public bool info_Private { get; set; }
        public String info_Title { get; set; }
        public String info_Description { get; set; }
        public String info_Tags { get; set; }
        public int info_Category { get; set; }
        public long info_VisualType { get; set; }
    }
}
