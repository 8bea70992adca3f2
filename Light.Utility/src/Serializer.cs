/*
 * Round-trips objects through BinaryFormatter byte arrays and derives an MD5 fingerprint from
 * those bytes. Every object in the graph must be serializable. Deserialize<T> needs the same T
 * that was stored, or the cast throws InvalidCastException.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Light.Utility
{
    public class Serializer
    {
        public static byte[] Serialize<T>(T obj)
        {
            MemoryStream ms = new MemoryStream();
            IFormatter formatter = new BinaryFormatter();
            try
            {
                formatter.Serialize(ms, obj);
                return ms.ToArray();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public static T Deserialize<T>(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            IFormatter formatter = new BinaryFormatter();
            try
            {
                return (T)formatter.Deserialize(stream);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static byte[] Serialize(object obj)
        {
            return Serialize<object>(obj);
        }

        public static object Deserialize(byte[] data)
        {
            return Deserialize<object>(data);
        }

        public static string CreateMD5(object obj)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] data = Serialize(obj);

            // BitConverter.ToString gives uppercase hex pairs joined by hyphens, 47 characters for
            // the 16-byte hash; objects whose serialized bytes are identical get the same string.
            return BitConverter.ToString(md5.ComputeHash(data));
        }
    }
}
