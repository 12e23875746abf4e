/*
 * Holds one folder entry's caption, data string, image index and indent level, all set together by
 * the constructor and changeable afterwards.
 */
namespace AlnoZa.MediaUtils
{
    public class MyFolderItem
    {
        public string caption { set; get; }
        public string data { set; get; }
        public int imageIndex { set; get; }
        public int indent { set; get; }

        public MyFolderItem(string _caption,string _data,int _imageIndex,int _indent)
        {
            caption = _caption;
            data = _data;
            imageIndex = _imageIndex;
            indent = _indent;
        }
    }
}
