/*
 * Plain value structs: one carries four version characters, the other three calibration
 * thresholds, two as floats and one unsigned.
 */
namespace Com.Torvafen.EmagCalib
{
    public struct LIB_VER_INFO
    {
        public char lib_main_ver;
        public char lib_sub_ver;
        public char lib_ctrl_ver;
        public char lib_test_ver;
    }

    public struct EMAG_CALIB_CFG_t
    {
       public float point_threshold_percent;				//判断球体又多少个点，继续工作
	   public uint grip_threshold;						//抓握阈值 -- 综合度

       public float sphere_point_percent;				//在回归球体表面每个点的角度存在的可变阈值

    };

}
