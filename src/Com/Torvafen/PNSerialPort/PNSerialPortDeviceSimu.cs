/*
 * Imitates a serial port by replaying hex lines from recorded text files. OpenConnection only
 * marks the port open, and writes report every byte as sent. Each read takes the next line from a
 * file picked at random in the extension folder: hitdata*.txt while the current player is
 * recording, positiondata*.txt otherwise. A new file is picked when its lines run out or the mode
 * switches. Reads are throttled to one line per 25 ms.
 */
using System;
using Com.Torvafen.Utils;
using Client.Utils;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Com.Torvafen.PNSerialPort
{
	/// <summary>
	/// 串口设备
	/// </summary>
	public class PNSerialPortDeviceSimu:IComDevice
	{
		#region constructor

		/// <summary>
		/// Holds the enum's default value until OpenConnection or CloseDevice sets it; reads return
		/// nothing unless it is PortOpened.
		/// </summary>
		private SerialPortStatus currStatus;

		/// <summary>
		/// Time of the last read that returned a line; DeviceRead uses it for the 25 ms throttle.
		/// </summary>
		private DateTime lastReadTime=DateTime.Now;

		/// <summary>
		/// GetStringData replaces this with the extension directory on every call.
		/// </summary>
		private string simuDataFolder=@"C:\programdata\zalroVexProSimu\";

		public PNSerialPortDeviceSimu ()
		{
		}

		#endregion

		#region public methods

		public void OpenDevice ()
		{
			MonoSingleton<LogManager>.Instance.error("OpenDevice");
		}
		
		public string[] GetAvailableDevices ()
		{
			MonoSingleton<LogManager>.Instance.error("GetAvailableDevices");

			return new string[]{"COM1","COM2"};
		}
		
		public SerialPortStatus OpenConnection (params object[] parameters)
		{
			currStatus=SerialPortStatus.PortOpened;
			return  SerialPortStatus.PortOpened;
		}
		
		public int DeviceWrite (byte[] data, int len)
		{
			return len;
		}

		/// <summary>
		/// Lines of the current file not yet handed out; index 0 is the next one.
		/// </summary>
		private System.Collections.Generic.IList<string> currentContent=new List<string>();
		private string currentFile=string.Empty;

		/// <summary>
		/// Returns the next replay line. It returns an empty string when the port isn't open, no
		/// matching file exists, or the picked file held only blank lines.
		/// </summary>
		private string GetStringData(){

			simuDataFolder=ApplicationExtensionArgus.EXTENSION_DIRECTORY;

			if (IsDeviceOpenning () != SerialPortStatus.PortOpened) {
				return string.Empty;
			}

			if(PeopleMag.CurrentPeolpe!=null&&PeopleMag.CurrentPeolpe.playerState==PlayerState.Recording){
				//if the stack is empty value the filenames again
				if(!currentContent.Any()||!currentFile.StartsWith("hitdata")){
					var di = new DirectoryInfo(simuDataFolder);
					FileInfo[] finfo = di.GetFiles("hitdata*.txt");

					if(finfo.Count()<=0){
						return string.Empty;
					}

					// Picks an index in [0, count); with 3 files it is 0, 1 or 2.
					var ran=new Random();
					int randomFileIndex=ran.Next(0,finfo.Count());

					currentFile=finfo[randomFileIndex].Name;
					currentContent.Clear();
					// Blank lines are skipped, so every buffered entry is a hex record.
					using(StreamReader sr=File.OpenText(Path.Combine(simuDataFolder,currentFile)))
					{
						string st=string.Empty;
						while((st=sr.ReadLine())!=null){
							if(!string.IsNullOrEmpty(st)){
								currentContent.Add(st);
							}
						}
					}
				}

				// This check covers a picked file that held only blank lines and left the list
				// empty.
				if(currentFile.StartsWith("hitdata") && currentContent.Any()){
					var result=currentContent.First();
					currentContent.RemoveAt(0);

					return result;
				}
			}
			else{
				//获取文件夹下文件名
				if(!currentContent.Any()||!currentFile.StartsWith("positiondata")){
					var di = new DirectoryInfo(simuDataFolder);
					FileInfo[] finfo = di.GetFiles("positiondata*.txt");

					if(finfo.Count()<=0){
						return string.Empty;
					}

					var ran=new Random();
					int randomFileIndex=ran.Next(0,finfo.Count());

					currentFile=finfo[randomFileIndex].Name;
					currentContent.Clear();
					using(StreamReader sr=File.OpenText(Path.Combine(simuDataFolder,currentFile)))
					{
						string st=string.Empty;
						while((st=sr.ReadLine())!=null){
							if(!string.IsNullOrEmpty(st)){
								currentContent.Add(st);
							}
						}
					}
				}

				if(currentFile.StartsWith("positiondata") && currentContent.Any()){
					var result=currentContent.First();
					currentContent.RemoveAt(0);

					return result;
				}	
			}

			return string.Empty;
		}
		
		public int DeviceRead (ref byte[] buffer, int bufferLen)
		{
			// A call within 25 ms of the last successful read returns -1 and consumes no line. For
			// example, with the last read at 100 ms, a call at 110 ms gives -1 and one at 126 ms
			// reads.
			var time=DateTime.Now-lastReadTime;
			if(time.TotalMilliseconds<25){
				return -1;
			}
			
			int rlen=-1;
			
			
			string readStr=string.Empty;
			try
			{
				readStr=GetStringData();
				if(!readStr.Any()){
					return -1;
				}

				// Set only once a line is in hand, so empty polls don't push back the next
				// attempt.
				lastReadTime=DateTime.Now;

				byte[] readBs=ByteUtils.hexStringToBytes(readStr.Replace(" ", string.Empty));

				if(readBs==null||readBs.Length<=0){
					return -1;
				}

				// bufferLen does not limit the copy, so buffer must fit the whole decoded line.
				rlen=readBs.Length;

				for (int i = 0; i < rlen; i++) {
					buffer [i] = readBs [i];
				}
			}
			catch(Exception )
			{
			}
			
			return rlen;
		}
		
		public SerialPortStatus IsDeviceOpenning ()
		{
			return currStatus;
		}
		
		public bool CloseDevice ()
		{
			currStatus=SerialPortStatus.PortClosed;
			return true;
		}
		
		/// <summary>
		/// Only resets the status; the buffered lines and current file name stay for the next open.
		/// </summary>
		public bool DestroyDevice ()
		{
			currStatus=SerialPortStatus.PortClosed;
			return true;
		}
		
		public bool RegisterReceivedDataCallback (PNSerialPortReceivedDataCallback handle)
		{
			return false;
		}
		
		public bool RegisterSerialPortStatusChangedCallback (PNSerialPortStatusChangedCallback handle)
		{
			return false;
		}

		#endregion
	}
}
