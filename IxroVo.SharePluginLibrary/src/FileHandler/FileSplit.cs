/*
 * Reads a file in fixed-size blocks, either by block index or by byte offset. The FileInfo and
 * block size set in the constructor drive PieceCount, and GetPiece uses PieceCount to find and
 * size the last, shorter block. Each read opens and closes its own stream, so no file handle is
 * held between calls.
 */
using System;
using System.IO;

namespace IxroVo.SharePluginLibrary.FileHandler
{
    /// <summary>
    /// 将文件分割显示的类。
    /// </summary>
    internal class FileSplit
    {
        protected FileInfo fi;
        /// <summary>
        /// Block size in bytes; it starts at 1024 and must be positive, because PieceCount divides
        /// by it.
        /// </summary>
        protected int pieceSize;

        /// <summary>
        /// 当前的分割大小。
        /// </summary>
        public int PieceSize
        {
            get { return pieceSize; }
            set { pieceSize = value; }
        }

        /// <summary>
        /// 能够分割成的总数量。
        /// </summary>
        public int PieceCount
        {
            get
            {
                // Rounds up when a remainder is left: a 2500-byte file with 1024-byte blocks gives
                // 2500 % 1024 = 452, so 2500 / 1024 + 1 = 3 blocks.
                int result = (int)fi.Length % pieceSize;
                if (result == 0)
                    return (int)fi.Length / pieceSize;
                else
                    return (int)(fi.Length / pieceSize + 1);
            }
        }

        /// <summary>
        /// 源文件的大小。
        /// </summary>
        public Int64 FileSize
        {
            get { return fi.Length; }
        }

        /// <summary>
        /// 获取指定索引的文件块。
        /// </summary>
        /// <returns></returns>
        public virtual byte[] GetPiece(int index)
        {
            if (index >= PieceCount)
                return null;

            int fSize = pieceSize;
            //如果是最后一片，取剩余大小。
            if (index == PieceCount - 1)
            {
                // In the 2500-byte example, block 2 gets 2500 - 2 * 1024 = 452 bytes instead of a
                // full 1024.
                fSize = (int)(fi.Length - (Int64)index * pieceSize);
            }
            Int64 offset = (Int64)index * pieceSize;

            var curData = new byte[fSize];

            using (FileStream fs = fi.OpenRead())
            {
                // A freshly opened stream is at position 0, so seeking from Current lands exactly
                // at the offset from the start of the file.
                fs.Seek(offset, SeekOrigin.Current);
                fs.Read(curData, 0, fSize);
            };
            return curData;
        }

        /// <summary>
        /// 获取固定偏移量开头的文件块数据。
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual byte[] GetPieceByOffset(Int64 offset)
        {
            if (offset >= FileSize)
                return null;
            int fSize = pieceSize;
            // Clips a read that would run past the end: offset 2000 in a 2500-byte file yields 500
            // bytes.
            if ((offset + pieceSize) > FileSize)
            {
                fSize = (int)(FileSize - offset);
            }
            var curData = new byte[fSize];
            using (FileStream fs = fi.OpenRead())
            {
                fs.Seek(offset, SeekOrigin.Current);
                fs.Read(curData, 0, fSize);
            };
            return curData;
        }

        /// <summary>
        /// 初始化FileSplit类的新实例。
        /// </summary>
        /// <param name="filename">为源文件的路径。</param>
        public FileSplit(string filename)
        {
            // A missing path fails here, so every later read can assume the file existed when the
            // object was built.
            if (!File.Exists(filename))
            {
                throw (new Exception(string.Format("无法打开指定的文件：{0}", filename)));
            }
            fi = new FileInfo(filename);
            pieceSize = 1024;
        }
    }
}
