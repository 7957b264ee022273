/*
 * Holds a UserItem together with a type string and a visibility flag, all set by the constructor.
 */
namespace zalroVex.UI.Pad
{
    public class UserItemObject
    {
        public string type = string.Empty;
        public bool isShow = false;
        public UserItem item = null;

        public UserItemObject(string type, bool isShow, UserItem item)
        {
            this.type = type;
            this.isShow = isShow;
            this.item = item;
        }
    }
}
