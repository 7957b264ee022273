/*
 * Callback signatures for version checks, swing data list sync and user info sync, each reporting
 * text plus a NetRequestCallBack outcome.
 */
using System;

/*
    @同步服务器的用户信息数据
     
 
 
 */ 

namespace PritaTix.client
{
    public delegate void chkVersionCallBack(String msg, NetRequestCallBack result, bool isOpenWnd,bool isNeenDirectDownLoad);
    public delegate void syncSwingDataListCallbak(String strData, NetRequestCallBack result);
    public delegate void syncUserInfoListCallback(String msg, NetRequestCallBack result);

    public delegate void chkVersionCallBack_DirectLoad(String msg, NetRequestCallBack result);
}
