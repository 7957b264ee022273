/*
 * On Start, runs an offline conversion of a recorded binary sensor file from a fixed desktop
 * folder. It groups the read packets into per-frame lists and converts those into SensorModuleData
 * arrays. It then writes the grouped raw packets and the processed frames to two new text files
 * that share a timestamp prefix.
 */
using UnityEngine;
using zalroVex.Test;

namespace zalroVex.Example_DebugDeviceData
{
	public class Demo_01
		:
		MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
			PnMobile.NcLibDef.Init();
			string folderpath = @"C:\Users\torvafen\Desktop\09_54_55_8839";
			string fileName = "orign_binary_data.txt";
			string path =string.Format ("{0}/{1}",folderpath,fileName);
			path = Client.Utils.FileHelper.FormatPath (path);
			OriSenserDataBinaryReader reader = new OriSenserDataBinaryReader (path);
			reader.filePath = path;
			reader.Read ();

			System.Collections.Generic.List<System.Collections.Generic.List<Com.Torvafen.WR.Device.SensorModuleAgqPack> > 
				apose =NCLib.DeviceDataUtils.PackegeFrameSensorData (reader.packList);

			// The frame count is reported at error level.
			Debug.LogError ("APose count:" + apose.Count);

			// The format gives names like 14_05_09_1234, so runs made on the same day get separate
			// files.
			string dateStr = System.DateTime.Now.ToString ("HH_mm_ss_ffff");
			System.Collections.Generic.List<PnMobile.SensorModuleData[] > 
				dataPackage =NCLib.DeviceDataUtils.PackegeAllFrameData_2 (apose);

			OriSenserDataStringWriter origin_writer = new OriSenserDataStringWriter (@"C:\Users\torvafen\Desktop\test\"+dateStr+"_orisenser.txt");
			CaptureDataWriter capture_pack_writer = new CaptureDataWriter (@"C:\Users\torvafen\Desktop\test\" + dateStr+"_processdata.txt");


			// Every packet of every frame is written in order, one Write call per packet.
			for (int apose_index = 0; apose_index < apose.Count; apose_index++) {
				for (int index = 0; index < apose [apose_index].Count; index++) {
					origin_writer.Write (apose [apose_index] [index]);
				}
			}

			// Each processed frame array is written with a single Write call.
			for (int index = 0; index < dataPackage.Count; index++) {
				capture_pack_writer.Write (dataPackage[index]);
			}
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
}
