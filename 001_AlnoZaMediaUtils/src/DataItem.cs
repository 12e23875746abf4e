/*
 * Holds a name and a flag marking it as a folder; the one-argument constructor makes a non-folder
 * item.
 */
namespace AlnoZa.MediaUtils
{
    public class DataItem
    {
        public string name { set; get; }
        public bool isFolder { set; get; }

        public DataItem(string _name)
        {
            name = _name;
            isFolder = false;
        }

        public DataItem(string _name, bool _isFolder)
        {
            name = _name;
            isFolder = _isFolder;
        }
    }
}
