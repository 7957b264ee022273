/*
 * Holds an init flag and an open data type; Clear restores both defaults, false and None.
 */
namespace zalroVex.UI.Pad
{
    /// <summary>
    /// 用来初始化的参数对象
    /// </summary>
    public class ScrollGraphInitArgs
    {
        public bool isInit = false;
        public OpenDataType openData = OpenDataType.None;
        public void Clear()
        {
            isInit = false;
            openData = OpenDataType.None;
        }
    }
}
