/*
 * Declares the login completion callback: a message plus a NetRequestCallBack result.
 */
using System;

namespace PritaTix.client
{
    public delegate void LoginCallBack(String msg, NetRequestCallBack result);
}
