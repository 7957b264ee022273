/*
 * Drives a serial port through Java calls on the current Android activity. OpenDevice fetches that
 * activity from the Unity player class, and GetAvailableDevices and OpenConnection call OpenDevice
 * first while it is still null. Reads arrive from the Java side as a hex string, are turned into
 * bytes and copied into the caller's buffer. When saving is switched on, each read is also
 * appended as a hex line to rotating text files. Writes, reads and closing first ask the Java side
 * for the port status, and return -1 (or true for close) when the port isn't open.
 */
using System;
using System.Linq;
using UnityEngine;

using Com.Torvafen.Utils;
using Client.Utils;
using System.IO;
using DG.Tweening;

namespace Com.Torvafen.PNSerialPort
{
	/// <summary>
	/// 串口设备
	/// </summary>
	public class PNSerialPortDeviceAndroid:IComDevice
	{
		/// <summary>
		/// Current activity, filled by OpenDevice; every port call goes through it, and it stays
		/// null until OpenDevice succeeds.
		/// </summary>
		private AndroidJavaObject androidJavaObject;
		private AndroidJavaClass androidJavaClass=new AndroidJavaClass("com.unity3d.player.UnityPlayer");

		public PNSerialPortDeviceAndroid(){}

		public void OpenDevice ()
		{
			MonoSingleton<LogManager>.Instance.error("OpenDevice");
			Debug.Log("OpenDevice---------------------------------------------");
			if(androidJavaClass==null){
				androidJavaClass=new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
			}
			if(androidJavaClass!=null){
				androidJavaObject=androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"); 
			}
		}

		public string[] GetAvailableDevices ()
		{
			MonoSingleton<LogManager>.Instance.error("GetAvailableDevices");
			Debug.Log("GetAvailableDevices---------------------------------------------");
			if(androidJavaObject==null){
				OpenDevice();
			}
			if(androidJavaObject!=null){
				return androidJavaObject.Call<String[]>("getAllSerialPortNumbers");
			}

			return null;
		}

		public SerialPortStatus OpenConnection (params object[] parameters)
		{
			Debug.Log("OpenConnection---------------------------------------------");
			if (androidJavaObject == null) {
				OpenDevice ();
			}
			if(androidJavaObject!=null){
				// The Java result is an int cast straight to SerialPortStatus, so the Java-side
				// codes must match the enum values.
				return (SerialPortStatus)androidJavaObject.Call<int>("OpenConnection",parameters);
			}

			return SerialPortStatus.PortInvalid;
		}

		public int DeviceWrite (byte[] data, int len)
		{
			try{
				if (IsDeviceOpenning () != SerialPortStatus.PortOpened) {
					return -1;
				}
				// A Java exception also gives -1, the same value as a port that isn't open.
				return androidJavaObject.Call<int>("SerialPortWrite",data,len);
			}
			catch(Exception){
				return -1;
			}
		}

		/// <summary>
		/// Appends one hex line per read. While the current player is recording, lines go
		/// synchronously to a hitdata&lt;filetime&gt;.txt file; otherwise they go through
		/// FileManager's async append to a positiondata&lt;filetime&gt;.txt file. Switching mode
		/// starts a new file because the name prefix no longer matches.
		/// </summary>
		private void SaveBuffer(byte[] buffer,int rlen)
		{
			if(!Directory.Exists(ApplicationExtensionArgus.EXTENSION_DIRECTORY)){
				Directory.CreateDirectory (ApplicationExtensionArgus.EXTENSION_DIRECTORY);
			}

			if(PeopleMag.CurrentPeolpe.playerState==PlayerState.Recording){
				if(!currentFile.StartsWith ("hitdata")) {
					currentFile="hitdata" + DateTime.Now.ToFileTime () + ".txt";
				}

				using(StreamWriter sw=new StreamWriter(new FileStream(simuDataFolder+currentFile,FileMode.Append))){
					sw.WriteLine(ByteUtils.bytesToHexString(buffer,0,rlen));
					sw.Close();	
				}
			}
			else{
				if(!currentFile.StartsWith ("positiondata")) {
					currentFile="positiondata" + DateTime.Now.ToFileTime () + ".txt";
				}
				else{
					FileInfo fileInfo=new FileInfo(simuDataFolder+currentFile);

					// Integer KB compared with 512: a 524288-byte file is 512 KB and is kept,
					// while 525312 bytes is 513 KB and rolls over to a new position file.
					if(fileInfo.Length/1024>1024*0.5){
						currentFile="positiondata" + DateTime.Now.ToFileTime () + ".txt";
					}
				}

				MonoSingleton<FileManager>.Instance.AsyncAppendString(simuDataFolder+currentFile,ByteUtils.bytesToHexString(buffer,0,rlen));
			}
		}

		/// <summary>
		/// Folder and file name shared by SaveBuffer across reads; the empty starting name makes
		/// the first save choose a fresh file.
		/// </summary>
		private string simuDataFolder=ApplicationExtensionArgus.EXTENSION_DIRECTORY;
		private string  currentFile=string.Empty;
		/// <summary>
		/// Returns the count of bytes copied into buffer, or -1 when the port isn't open or the
		/// read decodes to nothing. bufferLen does not limit the copy, so buffer must hold the
		/// whole decoded read.
		/// </summary>
		public int DeviceRead (ref byte[] buffer, int bufferLen)
		{
			if (IsDeviceOpenning() != SerialPortStatus.PortOpened) {
				return -1;
			}
			String readStr=string.Empty;
			// A failed Java call is caught here and leaves readStr at its empty starting value.
			try{
				readStr=androidJavaObject.Call<String>("SerialPortRead");
			}
			catch(Exception){
				
			}
	
			// Spaces are stripped first, so "FD 01" is decoded as "FD01".
			byte[] readBs=ByteUtils.hexStringToBytes(readStr.Replace(" ", string.Empty));
			
			if (readBs == null || readBs.Length <= 0) {
				return -1;
			}
			int rlen= readBs.Length;
			for (int i = 0; i < rlen; i++) {
				buffer [i] = readBs [i];
			}

			// Saving errors are swallowed, so a file problem never discards the read result.
			if (ApplicationExtensionArgus.SaveSerialPortData && rlen > 0) {
				try{
					SaveBuffer(buffer, rlen);
				}
				catch(Exception ){	
				}
			}

			return rlen;
		}

		public SerialPortStatus IsDeviceOpenning ()
		{
			if(androidJavaObject==null){
				return SerialPortStatus.PortInvalid;
			}

			try{
				// Any exception from the Java side is reported as PortInvalid.
				SerialPortStatus sps=(SerialPortStatus)androidJavaObject.Call<int>("IsSerialPortOpenning");
				return sps;
			}
			catch(Exception){
				return SerialPortStatus.PortInvalid;
			}
		}

		public bool CloseDevice ()
		{
			if (IsDeviceOpenning () != SerialPortStatus.PortOpened) {
				return true;
			}

			return androidJavaObject.Call<bool>("CloseConnection");
		}

		/// <summary>
		/// Nothing is released here; closing the port is done by CloseDevice.
		/// </summary>
		public bool DestroyDevice ()
		{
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
	}
}
