/*
 * Formats an array of sensor module entries into one tab-separated text line and appends it to a
 * file, opening and closing the file on each write.
 */
using PnMobile;
using System.IO;

namespace zalroVex.Test
{
    public class CaptureDataWriter
    {
        public string filePath = string.Empty;

        public CaptureDataWriter(string filename)
        {
            filePath = filename;
        }

        public string GetWriteConent(SensorModuleData[] array)
        {
            string content = string.Empty;
            int sensCnt = 0;
            // Stays -1 when every entry is null; otherwise it ends as the index of the last
            // non-null entry.
            int idx = -1;
            for (int i = 0; i < array.Length; i ++ )
            {
                SensorModuleData data = array[i];
                if(data != null)
                {
                    sensCnt++;
                    idx = (int)data.index;
                    content += string.Format("[{0} {1}]", data.id, data.index);
                }
            }
            /// indexs, sensors, infos
            content = string.Format("{0}\t{1}\t{2} ", idx, sensCnt, content);

            return content;

        }

        public void Write(string s)
        {
            using (StreamWriter sw = new StreamWriter(new FileStream(filePath, FileMode.Append)))
            {
                sw.WriteLine(s);
            }
        }

        public void Write(SensorModuleData[] array)
        {
            Write(GetWriteConent(array));
        }
    }
}
