/*
 * Collects this machine's addresses by resolving its own host name through DNS. It skips IPv6
 * link-local, multicast and site-local entries and keeps only text containing "192.168". The
 * caller's list is cleared first, so afterwards it holds only this call's result.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Diagnostics;

namespace zalroVex
{
	public class UtilityCommon
	{
		public UtilityCommon ()
		{
		}

		public static void getLocalIP(ref List<string> ipList)
		{
			//统计方法执行时间
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();


			string name = Dns.GetHostName();
			IPAddress[] ipadrlist = Dns.GetHostAddresses(name);
			ipList.Clear();
			foreach (IPAddress ipa in ipadrlist)
			{
				if (ipa.IsIPv6LinkLocal || ipa.IsIPv6Multicast || ipa.IsIPv6SiteLocal)
				{
					continue;
				}
				string ipAddress_V4 = ipa.ToString();
				if (ipAddress_V4.Contains("192.168"))
				{
					ipList.Add(ipAddress_V4);
				}
			}

			stopwatch.Stop();
			TimeSpan tsp = stopwatch.Elapsed;
		}
	}
}
