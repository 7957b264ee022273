/*
 * Wraps the native SerialPortDevice library through P/Invoke. A handle from CreateSerialPort is
 * kept in serialPortDevice and passed to every native call. OpenConnection creates the handle on
 * demand and opens the port from a name and baud rate. Reads and writes go to the library once its
 * status reports the port open. DestroyDevice frees the handle and resets it to zero, so a later
 * OpenConnection creates a new one. Reads can also be saved as hex lines to rotating text files,
 * and both callbacks are passed on to the library.
 */
using System;
using System.Runtime.InteropServices;
using System.IO.Ports;

using Com.Torvafen.Utils;
using Client.Utils;
using System.Linq;
using System.IO;

namespace Com.Torvafen.PNSerialPort
{
	/// <summary>
	/// 串口设备
	/// </summary>
	public class PNSerialPortDeviceWin:IComDevice
	{
		#region import dll function

		/// <summary>
		/// Returns an opaque handle; zero is treated everywhere in this class as no device.
		/// </summary>
		[DllImport ("SerialPortDevice", EntryPoint = "CreateSerialPort", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]            
		[return: MarshalAs (UnmanagedType.SysUInt)]             
		private static extern UIntPtr CreateSerialPort ();
		
		/// <summary>
		/// The delegate is handed to native code, so the caller must keep it referenced for as long
		/// as the port may invoke it, or the garbage collector may reclaim it.
		/// </summary>
		[DllImport ("SerialPortDevice", EntryPoint = "RegisterReceivedDataCallback", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]		
		private static extern bool RegisterReceivedDataCallback (UIntPtr sp, PNSerialPortReceivedDataCallback handle);

		[DllImport ("SerialPortDevice", EntryPoint = "RegisterSerialPortStatusChangedCallback", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]		
		private static extern bool RegisterSerialPortStatusChangedCallback (UIntPtr sp, PNSerialPortStatusChangedCallback handle);
		
		/// <summary>
		/// portName is marshalled as an ANSI string, and the native int result is read directly as
		/// SerialPortStatus.
		/// </summary>
		[DllImport ("SerialPortDevice", EntryPoint = "OpenSerialPort", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]		
		private static extern SerialPortStatus OpenSerialPort (UIntPtr sp, string portName, int bauntRate);
		
		[DllImport ("SerialPortDevice", EntryPoint = "SerialPortWrite", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]		
		private static extern int SerialPortWrite (UIntPtr sp, byte[] data, int len);

		[DllImport ("SerialPortDevice", EntryPoint = "SerialPortRead", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]		
		private static extern int SerialPortRead (UIntPtr sp, byte[] buffer, int bufferLen);

		[DllImport ("SerialPortDevice", EntryPoint = "IsSerialPortOpenning", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]		
		private static extern SerialPortStatus IsSerialPortOpenning (UIntPtr sp);

		[DllImport ("SerialPortDevice", EntryPoint = "CloseSerialPort", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]		
		private static extern bool CloseSerialPort (UIntPtr sp);
		
		[DllImport ("SerialPortDevice", EntryPoint = "DestroySerialPort", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]		
		private static extern bool DestroySerialPort (UIntPtr sp);

		#endregion

		#region constructor

		/// <summary>
		/// Native handle; UIntPtr.Zero means none has been created yet or it was destroyed.
		/// </summary>
		private UIntPtr serialPortDevice = UIntPtr.Zero;
		
		public PNSerialPortDeviceWin ()
		{
		}

		#endregion

		#region public methods

		/// <summary>
		/// Lists port names from .NET's SerialPort, without touching the native handle.
		/// </summary>
		public string[] GetAvailableDevices ()
		{
			return SerialPort.GetPortNames ();
		}

		/// <summary>
		/// An existing handle is destroyed first only when its port is not open; in either case a
		/// new handle replaces it.
		/// </summary>
		public void OpenDevice ()
		{
			if (serialPortDevice != UIntPtr.Zero && IsSerialPortOpenning (serialPortDevice) != SerialPortStatus.PortOpened) {
				DestroySerialPort (serialPortDevice);
			}

			serialPortDevice = CreateSerialPort ();          
		}
		
		public SerialPortStatus OpenConnection (params object[] parameters)
		{
			// Expects the port name at index 0 and the baud rate at index 1, e.g. ("COM3",
			// 115200); fewer than two items gives PortInvalid. The baud rate goes through
			// Convert.ToInt32, so the string "115200" is accepted too.
			if (parameters.Length < 2 ) {
				return SerialPortStatus.PortInvalid;
			}

			if (serialPortDevice == UIntPtr.Zero) {
				OpenDevice ();
			}
			
			if (serialPortDevice != UIntPtr.Zero) {
				return OpenSerialPort (serialPortDevice, parameters [0].ToString (), Convert.ToInt32 (parameters [1]));
			}

			return SerialPortStatus.PortInvalid;
		}

		public int DeviceWrite (byte[] data, int len)
		{
			if (IsDeviceOpenning () != SerialPortStatus.PortOpened) {
				return -1;
			}

			return SerialPortWrite (serialPortDevice, data, len);
		}

		/// <summary>
		/// Returns the native byte count, or -1 when the port isn't open; saving errors are
		/// swallowed so the read result still comes back.
		/// </summary>
		public int DeviceRead (ref byte[] buffer, int bufferLen)
		{
			if (IsDeviceOpenning () != SerialPortStatus.PortOpened) {
				return -1;
			}

			int rlen = SerialPortRead (serialPortDevice, buffer, bufferLen);

			if (ApplicationExtensionArgus.SaveSerialPortData && rlen > 0) {
				try{
					SaveBuffer(buffer, rlen);
				}
				catch(Exception ){	
				}
			}

			return rlen;
		}
		/// <summary>
		/// Folder and current file name kept by SaveBuffer across reads; the empty starting name
		/// makes the first save create a new file.
		/// </summary>
		private string simuDataFolder=ApplicationExtensionArgus.EXTENSION_DIRECTORY;
		private string  currentFile=string.Empty;
		/// <summary>
		/// Appends the read bytes as one hex line. While the current player is recording, the line
		/// is written synchronously to a hitdata file; otherwise it goes through FileManager's
		/// async append to a positiondata file. That file rolls over once its size in whole KB
		/// passes 512, e.g. 525312 bytes is 513 KB. Switching mode starts a new file because the
		/// name prefix no longer matches.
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
					var fileInfo=new FileInfo(simuDataFolder+currentFile);
					if(fileInfo.Length/1024>1024*0.5){
						currentFile="positiondata" + DateTime.Now.ToFileTime () + ".txt";
					}
				}

				MonoSingleton<Client.Utils.FileManager>.Instance.AsyncAppendString(simuDataFolder+currentFile,ByteUtils.bytesToHexString(buffer,0,rlen));
			}
		}

		/// <summary>
		/// Without a handle the status is PortInvalid, so read, write and close return early.
		/// </summary>
		public SerialPortStatus IsDeviceOpenning ()
		{
			return serialPortDevice != UIntPtr.Zero ? 
				IsSerialPortOpenning (serialPortDevice) : SerialPortStatus.PortInvalid;
		}

		/// <summary>
		/// Returns true when the port is already not open, so closing twice still succeeds.
		/// </summary>
		public bool CloseDevice ()
		{
			if (IsDeviceOpenning () != SerialPortStatus.PortOpened) {
				return true;
			}

			return CloseSerialPort (serialPortDevice);
		}

		/// <summary>
		/// Calls the native destroy even when the handle is already zero, then clears it so
		/// OpenConnection creates a fresh handle.
		/// </summary>
		public bool DestroyDevice ()
		{
			bool destroyed = DestroySerialPort (serialPortDevice);
			serialPortDevice = UIntPtr.Zero;
			return destroyed;
		}

		/// <summary>
		/// Passes the current handle, so register only after OpenDevice or OpenConnection has
		/// created one.
		/// </summary>
		public bool RegisterReceivedDataCallback (PNSerialPortReceivedDataCallback handle)
		{
			return RegisterReceivedDataCallback (serialPortDevice, handle);
		}

		public bool RegisterSerialPortStatusChangedCallback (PNSerialPortStatusChangedCallback handle)
		{
			return RegisterSerialPortStatusChangedCallback (serialPortDevice, handle);
		}

		#endregion
	}
}
