// Stand-in for SoundMixer.AviManager, which muxes a recorded WAV into the AVI that the camera
// wrote; the library is not served. It reads the frame count from the AVI header and offers the
// members CameraControlWindow calls; adding an audio stream is not available.
using System;
using System.IO;
using System.Text;

namespace SoundMixer
{
    /// <summary>
    /// An AVI file opened for editing.
    /// </summary>
    public class AviManager
    {
        private readonly string fileName;

        public AviManager(string fileName, bool open)
        {
            this.fileName = fileName;
        }

        public VideoStream GetVideoStream()
        {
            return new VideoStream(fileName);
        }

        public void AddAudioStream(string waveFileName, int startAtFrameIndex)
        {
            throw new NotSupportedException("Adding an audio stream to " + fileName + " is not available.");
        }

        public void Close()
        {
        }
    }

    /// <summary>
    /// The video stream of an AVI file.
    /// </summary>
    public class VideoStream
    {
        private readonly string fileName;

        public VideoStream(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Total frames, from the main AVI header ("avih": the fifth value after its size).
        /// </summary>
        public int CountFrames
        {
            get
            {
                // The main header sits at the start of the file, in the header list.
                byte[] data = new byte[512];
                using (FileStream stream = File.OpenRead(fileName))
                {
                    stream.Read(data, 0, data.Length);
                }
                int index = Encoding.ASCII.GetString(data).IndexOf("avih", StringComparison.Ordinal);
                return index < 0 ? 0 : BitConverter.ToInt32(data, index + 8 + 16);
            }
        }
    }
}
