/*
 * Appends one SensorModuleAgqPack per call to a binary file as a fixed sequence of fields, which
 * OriSenserDataBinaryReader.Read decodes in the same order.
 */
using Com.Torvafen.WR.Device;
using System.IO;

namespace zalroVex.Test
{
    public class OriSenserDataBinaryWriter
    {
        public string filePath = string.Empty;

        public OriSenserDataBinaryWriter(string filename)
        {
            filePath = filename;
        }

        public void Write(SensorModuleAgqPack moudlePack)
        {
            // FileMode.Append creates the file if it does not exist and positions at its end, so
            // records accumulate across calls and runs.
            using (BinaryWriter bw = new BinaryWriter(new FileStream(filePath, FileMode.Append)))
            {
                // The field order here must stay identical to the read order in the reader, and
                // the size of each written field follows its declared type.
                bw.Write(moudlePack._index);
                bw.Write(moudlePack._timeStamp);

                bw.Write(moudlePack._data._id);
                bw.Write(moudlePack._data._accelerometer._x);
                bw.Write(moudlePack._data._accelerometer._y);
                bw.Write(moudlePack._data._accelerometer._z);
                bw.Write(moudlePack._data._gyroscope._x);
                bw.Write(moudlePack._data._gyroscope._y);
                bw.Write(moudlePack._data._gyroscope._z);
                bw.Write(moudlePack._data._quaternion._x);
                bw.Write(moudlePack._data._quaternion._y);
                bw.Write(moudlePack._data._quaternion._z);
                bw.Write(moudlePack._data._quaternion._w);
                bw.Write(moudlePack._data._energyLevel);
                bw.Write(moudlePack._data._magneticValue);
            }
        }
    }
}
