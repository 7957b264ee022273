/*
 * Holds the server endpoint strings the client uses for login, logout, user-data comparison, and
 * uploads of swing data, comments and snapshots. They are public static fields rather than
 * constants, so any code can read or reassign them at runtime. baseUrl and the comment and
 * snapshot update entries start out empty, while every other entry is filled in at declaration.
 */
using System;

public class UrlConfig
{
    public static string baseUrl = string.Empty;                 //用户数据根目录
    public static string LoginUrl = "http://192.168.2.240:8080/myswservice/client/login";                               //登陆服务器
    public static string LogoutUrl = "http://192.168.2.240:8080/myswservice/client/logout";                               //退出注销

    /// <summary>
    /// 文件比对
    /// </summary>
    public static string UserDataCheckUrl = "http://192.168.2.240:8080/myswservice/client/userDataCheck";                //用户数据比对
    public static string UpLoadSwingDataCheckUrl = "http://192.168.2.240:8080/myswservice/client/uploadFileCheck";       //比对服务器发送数据

    /// <summary>
    /// Swing数据
    /// </summary>
    public static string UpLoadSwingDataUrl = "http://192.168.2.240:8080/myswservice/client/uploadSwingData";            //服务器发送数据
    public static string UpdateSwingDataUrl = "http://192.168.2.240:8080/myswservice/client/uploadSwingData";            //服务器发送数据

    /// <summary>
    /// Comment数据
    /// </summary>
    public static string UpLoadCommentDataUrl = "http://192.168.2.240:8080/myswservice/client/uploadComment";            //服务器发送数据
    public static string UpdateCommentDataUrl = String.Empty;

    /// <summary>
    /// SnapShot数据
    /// </summary>
    public static string UpLoadSnapShotUrl = "http://192.168.2.240:8080/myswservice/client/uploadSnapShot";                //上传截图
    public static string UpdateSnapShotDataUrl = String.Empty;


}
