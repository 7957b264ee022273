using UnityEngine;

namespace Client.Utils
{
    /// <summary>
    /// 各层宏定义
    /// </summary>
    public class LayerDefine
    {
        /// <summary>
        /// GUI层
        /// </summary>
        public const int GUI = 5;
        /// <summary>
        /// BOX层
        /// </summary>
        public const int BOX = 8;
        /// <summary>
        /// 人物2层
        /// </summary>
        public const int PEOPLE2 = 9;
        /// <summary>
        /// 人物1层
        /// </summary>
        public const int PEOPLE1 = 10;
        /// <summary>
        /// 人物层手
        /// </summary>
        public const int PEOPLE1HAND = 16;
        /// <summary>
        /// 人物层手
        /// </summary>
        public const int PEOPLE2HAND = 17;
        /// <summary>
        /// 图形层
        /// </summary>
        public const int GRAPH = 20;
        /// <summary>
        /// GUI层
        /// </summary>
        public const int MASK_GUI = 1 << GUI;
        /// <summary>
        /// BOX层
        /// </summary>
        public const int MASK_BOX = 1 << BOX;
        /// <summary>
        /// 人物2层
        /// </summary>
        public const int MASK_PEOPLE2 = 1 << PEOPLE2;
        /// <summary>
        /// 人物1层
        /// </summary>
        public const int MASK_PEOPLE1 = 1 << PEOPLE1;
        /// <summary>
        /// 人物层手
        /// </summary>
        public const int MASK_PEOPLE1HAND = 1 << PEOPLE1HAND;
        /// <summary>
        /// 人物层手
        /// </summary>
        public const int MASKPEOPLE2HAND = 1 << PEOPLE2HAND;
    }
}
