/*
 * Enums name the network request kinds, their outcome codes, the content to upload and the order
 * of report pages. The login and sync callbacks report their results as NetRequestCallBack values.
 */
namespace PritaTix.client
{

    /// <summary>
    /// The values are implicit, starting at preLogin = 0, so inserting a member renumbers every
    /// later one.
    /// </summary>
    public enum requestType
    {
        preLogin,
        login,
        chkVersin,
        syncSwingDataList,//同步服务端的挥杆数据
        syncUserInfo,
        uploadSwingData,              //上传挥杆数据（此操作需要重复判断客户端与服务端挥杆数据的GUID是否存在）
        uploadSnapshot,               //上传截图数据（此操作需要重复判断客户端与服务端挥杆数据的GUID是否存在）
        uploadRadarData               //上传雷达图数据（此操作需要重复判断客户端与服务端挥杆数据的GUID是否存在）
    }

    /// <summary>
    /// Outcomes are grouped per request with implicit numbering from preLoginError = 0. Adding a
    /// value mid-list shifts every later number.
    /// </summary>
    public enum NetRequestCallBack
    {
        //登录语料检查
        preLoginError,
        LoginError,
        LoginSuccess,

        ChkVersionError,
        ChkVersionSuccess,

        synSwingDataList_DataNull,  //同步服务端的挥杆数据-服务端没有挥杆数据
        synSwingDataList_Error,     //同步服务端的挥杆数据-处理出现异常 
        synSwingDataList_Success,   //同步服务端的挥杆数据-处理完毕     

        //挥杆数据
        uploadSwingData_Error,
        uploadSwingData_Success,
        uploadSwingData_Already,//挥杆数据已经存在于服务端
        //雷达数据
        uploadRadarData_Error,
        uploadRadarData_Success,
        uploadRadarData_Already,//雷达数据已经存在于服务端

        //挥杆截图数据
        uploadSnapShot_Error,
        uploadSnapShot_Success,
        uploadSnapShot_Already,//挥杆截图数据已经存在于服务端
        uploadSnapShot_NotExist,//挥杆截图数据不存在

        syncUserInfo_Error,         //同步服务端的用户信息数据-处理出现异常 
        syncUserInfo_Success,       //同步服务端的用户信息数据-处理完毕 

        userActivation_NetError,    //没有网络的情况下的报错（无法进行激活码处理）
        userActivation_ParseError,  //网络发生错误可处理的情况下的服务器或操作错误
        userActivation_Success      //激活码验证成功

    }

    /// <summary>
    /// ALL is 4, after none, hitData, Snapshot and Radar. Without a Flags attribute it is a
    /// separate value, not a bitwise combination of the others.
    /// </summary>
    public enum UploadContentType
    {
        none,
        hitData,
        Snapshot,
        Radar,
        ALL

    }

    /// <summary>
    /// The explicit numbers 0 to 9 fix each page's position, from Swing first to RadarData last.
    /// </summary>
    public enum CreatePDFPageEnum
    {
        Swing = 0,
        Position_at_Address = 1,
        Position_at_Top = 2,
        Position_at_Impact = 3,
        Lead_Wrist_Set_Angle = 4,
        Lead_Arm_Adduction_Angle = 5,
        Kinematic_Sequence = 6,
        Pelvis_Sway_Thrust_Lift = 7,
        Downswing_Phase = 8,
        RadarData = 9
    }
}
