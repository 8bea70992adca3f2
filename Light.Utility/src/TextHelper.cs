using System;
using System.Text;
using System.IO;

namespace Light.Utility
{
    /// <summary>
    /// 对文件的读写操作封装
    /// </summary>
    public class TextHelper
    {
        /// <summary>
        /// 读取文本内容
        /// </summary>
        /// <param name="filePath">文件绝对路径</param>
        /// <returns>读取内容，无法读取时为 null</returns>
        public static string ReadString(string filePath)
        {
            try
            {
                return File.ReadAllText(filePath);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 写入文本内容
        /// </summary>
        /// <param name="filePath">文件绝对路径</param>
        /// <param name="data">数据</param>
        public static void WriteString(string filePath, string data)
        {
            try
            {
                // 针对目录不存在的情况进行处理
                IfNotExistDirectoryCreate(filePath);
                // Overwrites any existing file. Failures, including a folder that cannot be
                // created, reach the caller.
                File.WriteAllText(filePath, data);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 追加字符串
        /// </summary>
        /// <param name="filePath">文件绝对路径</param>
        /// <param name="data">数据</param>
        public static void AppendString(string filePath, string data)
        {
            try
            {
                // Each call writes the data plus CRLF, so one call adds one line. Unlike
                // WriteString, this method does not create a missing folder; any failure reaches
                // the caller.
                File.AppendAllText(filePath, data + "\r\n");
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 读取字节数组
        /// </summary>
        /// <param name="filePath">文件绝对路径</param>
        /// <returns>字节数组</returns>
        public static byte[] ReadBytes(string filePath)
        {
            try
            {
                return File.ReadAllBytes(filePath);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 写入字节数组
        /// </summary>
        /// <param name="filePath">文件绝对路径</param>
        /// <param name="data">数据</param>
        public static void WriteBytes(string filePath, byte[] data)
        {
            try
            {
                IfNotExistDirectoryCreate(filePath);
                File.WriteAllBytes(filePath, data);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 读取
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="filePath">文件绝对路径</param>
        /// <returns>对象</returns>
        public static T Read<T>(string filePath)
           
        {
            // ReadBytes returns null instead of throwing when the file cannot be read. Any
            // exception from Deserialize becomes default(T).
            byte[] bytes = ReadBytes(filePath);

            try
            {
                return Serializer.Deserialize<T>(bytes);
            }
            catch
            {
                return default(T);
            }
        }
        /// <summary>
        /// 写入
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="filePath">文件绝对路径</param>
        /// <param name="obj">对象</param>
        public static void Write<T>(string filePath, T obj)
        {
            byte[] data = Serializer.Serialize(obj);
            try
            {
                WriteBytes(filePath, data);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 将文件创建好
        /// </summary>
        public static void PrepareWrite(string filePath)
        {
            // 针对目录不存在的情况进行处理
            IfNotExistDirectoryCreate(filePath);
            // 针对文件不存在的不到进行处理
            if (!File.Exists(filePath))
            {
                // File.Create returns an open stream. Closing it releases the handle so later
                // writes can open the new empty file.
                File.Create(filePath).Close();
            }
        }
        /// <summary>
        /// 若目录不存在,将目录创建
        /// </summary>
        /// <param name="filePath">文件绝对路径</param>
        private static void IfNotExistDirectoryCreate(string filePath)
        {
            // The folder is everything before the last separator. For example, "C:\data\log.txt"
            // drops "log.txt" (7 characters) and leaves "C:\data\". Both '\' and '/' are treated
            // as separators.
            string[] dirs = filePath.Split('\\', '/');
            string trimStr = filePath.Substring(0, filePath.Length - dirs[dirs.Length - 1].Length);
            // A bare file name has no folder part and goes to the current folder.
            if (trimStr.Length > 0 && !Directory.Exists(trimStr))
            {
                Directory.CreateDirectory(trimStr);
            } 
        }
        /// <summary>
        /// 获取指定文件流的NEWLINE编码格式
        /// </summary>
        /// <param name="stream">指定文件流</param>
        /// <returns>指定文件流的NEWLINE编码</returns>
        public static Encoding GetEncoding(FileStream stream)
        {
            // Encoding.Default, the system ANSI code page, is returned when the stream is null, is
            // shorter than two bytes, or matches no mark and fails the UTF-8 scan.
            Encoding targetEncoding = Encoding.Default;

            if (stream != null && stream.Length >= 2)
            {
                //保存文件流的前4个字节
                byte byte1 = 0;
                byte byte2 = 0;
                byte byte3 = 0;
                byte byte4 = 0;

                //保存当前Seek位置
                long origPos = stream.Seek(0, SeekOrigin.Current);

                stream.Seek(0, SeekOrigin.Begin);

                byte1 = Convert.ToByte(stream.ReadByte());
                byte2 = Convert.ToByte(stream.ReadByte());
                // Bytes past the end of a short stream stay zero, so a two-byte file can only
                // match the two-byte marks.
                if (stream.Length >= 3)
                {
                    byte3 = Convert.ToByte(stream.ReadByte());
                }
                if (stream.Length >= 4)
                {
                    byte4 = Convert.ToByte(stream.ReadByte());
                }

                //根据文件流的前4个字节判断Encoding
                //Unicode {0xFF, 0xFE};
                //BE-Unicode {0xFE, 0xFF};
                //UTF8 = {0xEF, 0xBB, 0xBF};
                if (byte1 == 0xFE && byte2 == 0xFF)//UnicodeBe
                {
                    targetEncoding = Encoding.BigEndianUnicode;
                }
                else if (byte1 == 0xFF && byte2 == 0xFE && byte3 != 0xFF)//Unicode
                {
                    targetEncoding = Encoding.Unicode;
                }
                else if (byte1 == 0xEF && byte2 == 0xBB && byte3 == 0xBF)//UTF8
                {
                    targetEncoding = Encoding.UTF8;
                }
                else
                {
                    int len = 0;
                    // Length is converted to int. TryParse leaves len at 0 when the length exceeds
                    // int.MaxValue.
                    int.TryParse(stream.Length.ToString(), out len);
                    // The reader is not disposed, because disposing a BinaryReader also closes the
                    // stream the caller owns.
                    BinaryReader reader = new BinaryReader(stream);
                    stream.Seek(0, SeekOrigin.Begin);
                    if (IsUTF8Bytes(reader.ReadBytes(len)))
                    {
                        targetEncoding = Encoding.UTF8;
                    }
                }

                //恢复Seek位置       
                stream.Seek(origPos, SeekOrigin.Begin);
            }

            return targetEncoding;
        }

        /// <summary>
        /// 获取指定文件的NEWLINE编码格式
        /// </summary>
        /// <param name="fileName">文件名（含完整绝对路径）</param>
        /// <returns>指定文件的NEWLINE编码</returns>
        public static Encoding GetEncoding(string fileName)
        {
            Encoding targetEncoding = Encoding.Default;

            if (File.Exists(fileName))
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    targetEncoding = GetEncoding(fs);
                    fs.Close();
                }
            }

            return targetEncoding;
        }
        /// <summary>
        /// 通过给定的字节数组, 判断此文件是否为UTF8格式
        /// </summary>
        private static bool IsUTF8Bytes(byte[] data)
        {
            // charByteCounter counts the bytes still expected in the current sequence. The leading
            // 1 bits of a lead byte give the sequence length. For example, 0xE4 (1110xxxx) gives
            // 3, so two bytes of the form 10xxxxxx must follow.
            int charByteCounter = 1;
            for (int i = 0; i < data.Length; i++)
            {
                byte curByte = data[i];
                if (charByteCounter == 1)
                {
                    if (curByte >= 0x80)
                    {
                        while (((curByte <<= 1) & 0x80) != 0)
                        {
                            charByteCounter++;
                        }
                        // A continuation byte in lead position gives 1 and is rejected, as is any
                        // lead byte with more than six leading 1 bits.
                        if (charByteCounter == 1 || charByteCounter > 6)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    if ((curByte & 0xC0) != 0x80)
                    {
                        return false;
                    }
                    charByteCounter--;
                }
            }
            // Data that ends mid-sequence raises an exception instead of returning false, and
            // GetEncoding passes it on to its caller.
            if (charByteCounter > 1)
            {
                throw new Exception("非预期的文件格式");
            }
            return true;
        }
    }
}
