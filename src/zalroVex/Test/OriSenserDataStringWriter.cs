/*
 * Turns one sensor module pack into a single tab-separated text line and appends such lines to the
 * file at filePath. Each line holds the packet index, the sensor id, the accelerometer, gyroscope
 * and quaternion components, the energy level and the magnetic value.
 */
using Com.Torvafen.WR.Device;
using System.IO;
using System.Linq;


namespace zalroVex.Test
{
    public class OriSenserDataStringWriter
    {
        public string filePath = string.Empty;

        public OriSenserDataStringWriter(string filename)
        {
            this.filePath = filename;
        }

        public string GetWriteContent(SensorModuleAgqPack moudlePack)
        {
            string sContent = string.Format("{0}\t{1}\tacc({2},{3},{4})\tgyro({5},{6},{7})\tquat({8},{9},{10},{11})\te/m({12},{13})", moudlePack._index, moudlePack._data._id, moudlePack._data._accelerometer._x, moudlePack._data._accelerometer._y, moudlePack._data._accelerometer._z, moudlePack._data._gyroscope._x, moudlePack._data._gyroscope._y, moudlePack._data._gyroscope._z, moudlePack._data._quaternion._x, moudlePack._data._quaternion._y, moudlePack._data._quaternion._z, moudlePack._data._quaternion._w, moudlePack._data._energyLevel, moudlePack._data._magneticValue);
            return sContent;
        }

        public void Write(string s)
        {
            // FileMode.Append creates the file if it is missing and writes at its end; the using
            // block closes the file after each line, so every call reopens it.
            using (StreamWriter writer = new StreamWriter(new FileStream(filePath, FileMode.Append)))
            {
                writer.WriteLine(s);
            }
        }

        public void Write(SensorModuleAgqPack moudlePack)
        {
            this.Write(this.GetWriteContent(moudlePack));
        }
    }
}
