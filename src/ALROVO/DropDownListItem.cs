namespace ALROVO
{
    /// <summary>
    /// One entry of an EDropDown: its label, whether it is checked (shown), its group row,
    /// whether it can be changed and whether it shows the group icon instead of the label.
    /// </summary>
    public class DropDownListItem
    {
        public string name;
        public bool isShowItem;
        public int groupID;
        public bool isEnable;
        public bool isShowIcon;

        public DropDownListItem(string name, bool isShowItem, int groupID, bool isEnable, bool isShowIcon)
        {
            this.name = name;
            this.isShowItem = isShowItem;
            this.groupID = groupID;
            this.isEnable = isEnable;
            this.isShowIcon = isShowIcon;
        }
    }
}
