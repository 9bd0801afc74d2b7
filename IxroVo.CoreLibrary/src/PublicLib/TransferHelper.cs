/*
 * Frames messages over a TCP socket as a 4-byte length prefix followed by that many payload bytes.
 * SendMessage serializes a server-to-client message to JSON, encrypts the text with DESHelper and
 * hands its UTF-8 bytes to SendBytes. ReceiveMessage reverses this: it reads one frame through
 * ReceiveBytes, then decodes, decrypts and deserializes a client-to-server message. The prefix
 * goes through BitConverter, so both ends must share the same byte order.
 */
using IxroVo.CoreLibrary.Models;
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;

namespace IxroVo.CoreLibrary.PublicLib
{
    /// <summary>
    /// 客户端和服务端传输Tcp通讯辅助类。
    /// </summary>
    public static class TransferHelper
    {
        #region Tcp通讯


        #region 发送数据
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="s"></param>
        /// <param name="message"></param>
        public static void SendMessage(Socket s, ServerToClientMessage message)
        {
            string messageStr = message.ToJson();
            //加密
            messageStr = DESHelper.Encrypt(messageStr);
            SendBytes(s, Encoding.UTF8.GetBytes(messageStr));
        }

        /// <summary>
        /// 发送字节流
        /// [前4个字节发送字节流的长度,后面是匹配长度的字节流]
        /// </summary>
        /// <param name="s"></param>
        /// <param name="data"></param>
        public static void SendBytes(Socket s, byte[] data)
        {
            int total = 0;
            int size = data.Length;
            int dataleft = size;
            int sent;
            byte[] datasize = new byte[4];
            // The prefix is the payload length in bytes, in the machine's byte order.
            datasize = BitConverter.GetBytes(size);
            sent = s.Send(datasize);
            // Send may take fewer bytes than offered, so sending resumes at offset total; for 10
            // bytes with a first send of 6, the next call sends 4 from offset 6.
            while (total < size)
            {
                sent = s.Send(data, total, dataleft, SocketFlags.None);
                total += sent;
                dataleft -= sent;
            }
        }
        /// <summary>
        /// 从Socket接收命令
        /// [前4个字节发送字节流的长度,后面是匹配长度的字节流]
        /// </summary>
        /// <param name="s">要接收数据的Socket</param>
        /// <returns>客户发送的命令</returns>
        public static ClientToServerMessage ReceiveMessage(Socket s)
        {
            string str = Encoding.UTF8.GetString(ReceiveBytes(s));
            //解密
            str = DESHelper.Decrypt(str);
            Debug.WriteLine(str);
            return str.ToObject<ClientToServerMessage>();
        }

        /// <summary>
        /// 字符集转指令
        /// </summary>
        /// <param name="bytes">字符集</param>
        /// <returns>指令</returns>
        public static ClientToServerMessage ReceiveMessage(byte[] bytes)
        {
            // This overload expects a frame body whose length prefix has already been removed.
            string str = Encoding.UTF8.GetString(bytes);
            //解密
            str = DESHelper.Decrypt(str);
            return str.ToObject<ClientToServerMessage>();
        }

        /// <summary>
        /// 接收字节流
        /// [前4个字节发送字节流的长度,后面是匹配长度的字节流]
        /// </summary>
        /// <param name="s">要接收数据的Socket</param>
        /// <returns>字节流</returns>
        public static byte[] ReceiveBytes(Socket s)
        {
            int total = 0;
            int recv;
            byte[] datasize = new byte[4];
            int got = 0;
            // Receive may return part of the prefix, so the loop keeps reading until all four
            // bytes are in.
            while (got < 4)
            {
                recv = s.Receive(datasize, got, 4 - got, SocketFlags.None);
                // A zero-byte read means the peer closed the connection.
                if (recv == 0)
                {
                    return null;
                }
                got += recv;
            }
            int size = BitConverter.ToInt32(datasize, 0);
            // A negative length is no message. A large one gets its buffer as the bytes arrive,
            // so a length prefix alone allocates no more than the peer has sent.
            if (size < 0)
            {
                return null;
            }
            int dataleft = size;
            byte[] data = new byte[Math.Min(size, 65536)];


            while (total < size)
            {
                // The buffer doubles only when full and is capped at size; for 200000 bytes it
                // grows 65536, 131072, 200000. The long multiply keeps the doubling from
                // overflowing int.
                if (total == data.Length)
                {
                    Array.Resize(ref data, (int)Math.Min(size, 2L * data.Length));
                }
                recv = s.Receive(data, total, Math.Min(dataleft, data.Length - total), SocketFlags.None);
                if (recv == 0)
                {
                    // If the connection closes mid-frame, the partial payload is dropped and null
                    // is returned.
                    data = null;
                    break;
                }
                total += recv;
                dataleft -= recv;
            }
            // On success the array length equals size exactly, and a zero length yields an empty
            // array.
            return data;
        }
        #endregion
        #endregion
    }
}
