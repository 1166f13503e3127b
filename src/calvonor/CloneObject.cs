/*
 * Deep-copies objects by writing them to an in-memory stream with BinaryFormatter and reading them
 * back. Subclasses marked Serializable inherit clone(), which returns a new object graph typed as
 * CloneObject.
 */
using System.Runtime.Serialization.Formatters.Binary;

namespace calvonor
{
    /// <summary>
    /// クローンを行うためのSerializable
    /// class Xyx : CloneObject { }
    /// のようにして作成、クローンする場合はcloneメソッドを呼ぶ
    /// </summary>
    [System.Serializable]
    public class CloneObject
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public static void initialize()
        {
        }

        /// <summary>
        /// クローン
        /// </summary>
        public CloneObject clone()
        {
            return clone<CloneObject>(this);
        }

        /// <summary>
        /// クローン
        /// </summary>
        public static T clone<T>(T src)
        {
            using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter ();
                // Every object reached from src must be serializable, or this throws
                // SerializationException.
                bf.Serialize(buffer, src);
                // Rewinds to the start, since Deserialize reads from the current position.
                buffer.Position = 0;
                return (T)bf.Deserialize(buffer);
            }
        }
    }
}
