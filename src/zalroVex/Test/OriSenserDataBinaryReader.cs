/*
 * Reads a binary file of fixed-layout sensor records back into SensorModuleAgqPack objects, one
 * per record, in the field order OriSenserDataBinaryWriter.Write emits. Read clears packList, then
 * decodes records until the stream ends, filling the acceleration, gyroscope and quaternion
 * sub-objects of each pack.
 */
using Com.Torvafen.WR.Device;
using System;
using System.Collections.Generic;
using System.IO;

namespace zalroVex.Test
{
    public class OriSenserDataBinaryReader
    {
        public string filePath = string.Empty;

        /// <summary>
        /// 用于读取文件中的数据
        /// </summary>
        public List<SensorModuleAgqPack> packList = new List<SensorModuleAgqPack>();

        public OriSenserDataBinaryReader(string filename)
        {
            filePath = filename;
        }

        public void Read()
        {
            try
            {

                // Clearing first means repeated Read calls replace the earlier results rather than
                // append to them.
                packList.Clear();

                using (BinaryReader br = new BinaryReader(new FileStream(filePath, FileMode.Open)))
                {
                    // Each record is three 32-bit unsigned integers, six floats, four doubles and
                    // two 32-bit integers, for 12 + 24 + 32 + 8 = 76 bytes. If the file length is
                    // not a multiple of that, the final partial read throws EndOfStreamException.
                    while (br.BaseStream.Position < br.BaseStream.Length)
                    {
                        uint _index = br.ReadUInt32();
                        uint _timeStamp = br.ReadUInt32();

                        uint _id = br.ReadUInt32();
                        float x1 = br.ReadSingle();
                        float y1 = br.ReadSingle();
                        float z1 = br.ReadSingle();
                        float x2 = br.ReadSingle();
                        float y2 = br.ReadSingle();
                        float z2 = br.ReadSingle();
                        double x3 = br.ReadDouble();
                        double y3 = br.ReadDouble();
                        double z3 = br.ReadDouble();
                        double w3 = br.ReadDouble();
                        int energyLevel = br.ReadInt32();
                        int magneticValue = br.ReadInt32();

                        SensorModuleAgqPack pack = new SensorModuleAgqPack();
                        pack._index = _index;
                        pack._timeStamp = _timeStamp;
                        pack._data = new SensorModuleAgqData();
                        pack._data._id = _id;
                        // The sub-objects are created here before their fields are set, so each
                        // pack gets its own vectors and quaternion.
                        pack._data._accelerometer = new Vec3();
                        pack._data._gyroscope = new Vec3();
                        pack._data._quaternion = new Quat();
                        pack._data._accelerometer._x = x1;
                        pack._data._accelerometer._y = y1;
                        pack._data._accelerometer._z = z1;
                        
                        pack._data._gyroscope._x = x2;
                        pack._data._gyroscope._y = y2;
                        pack._data._gyroscope._z = z2;
                        
                        pack._data._quaternion._x = x3;
                        pack._data._quaternion._y = y3;
                        pack._data._quaternion._z = z3;
                        pack._data._quaternion._w = w3;
                        
                        pack._data._energyLevel = energyLevel;
                        pack._data._magneticValue = magneticValue;
                        
                        packList.Add(pack);

                    }

                    br.Close();
                }
                
            }
            catch (Exception ex)
            {
                // Any failure, including a missing file, is only printed, and packList keeps
                // whatever records were decoded before it.
                Console.WriteLine("Read file exception: " + ex.Message);
            }
        }
    }
}
