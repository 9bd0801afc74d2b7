// Stand-in for AForge.NET (AForge.Video.DirectShow, AForge.Video.VFW, AForge.Controls), the
// DirectShow camera and AVI writing library, which is not served. A camera is a device: this
// stand-in finds no video device, so CameraControlWindow takes its no-camera path. Only the
// members CameraControlWindow calls are here.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AForge.Video.DirectShow
{
    /// <summary>
    /// DirectShow filter categories.
    /// </summary>
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    /// <summary>
    /// A device found in a category.
    /// </summary>
    public class FilterInfo
    {
        public string Name { get; set; }

        public string MonikerString { get; set; }
    }

    /// <summary>
    /// The devices of a category: always empty here, as no device can be reached.
    /// </summary>
    public class FilterInfoCollection : List<FilterInfo>
    {
        public FilterInfoCollection(Guid category)
        {
        }
    }

    /// <summary>
    /// A frame size a device offers.
    /// </summary>
    public class VideoCapabilities
    {
        public Size FrameSize { get; set; }
    }

    /// <summary>
    /// A capture device opened by its moniker; it offers no frame sizes.
    /// </summary>
    public class VideoCaptureDevice
    {
        public VideoCaptureDevice(string monikerString)
        {
            VideoCapabilities = new VideoCapabilities[0];
        }

        public VideoCapabilities[] VideoCapabilities { get; private set; }

        public VideoCapabilities VideoResolution { get; set; }
    }
}

namespace AForge.Video.VFW
{
    /// <summary>
    /// Writes frames to an AVI file through a Video for Windows codec, which is not available.
    /// </summary>
    public class AVIWriter : IDisposable
    {
        private readonly string codec;

        public AVIWriter(string codec)
        {
            this.codec = codec;
        }

        public void Open(string fileName, int width, int height)
        {
            throw new NotSupportedException("The video codec " + codec + " is not available.");
        }

        public void AddFrame(Bitmap frameImage)
        {
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace AForge.Controls
{
    using AForge.Video.DirectShow;

    /// <summary>
    /// Windows Forms control that shows the frames of a video source.
    /// </summary>
    public class VideoSourcePlayer : System.Windows.Forms.Control
    {
        public delegate void NewFrameHandler(object sender, ref Bitmap image);

        /// <summary>
        /// Raised for each frame; no frame ever arrives here.
        /// </summary>
        public event NewFrameHandler NewFrame;

        public VideoCaptureDevice VideoSource { get; set; }

        public void Start()
        {
        }

        public void SignalToStop()
        {
        }

        public void WaitForStop()
        {
        }

        /// <summary>
        /// The current frame, or null when there is none.
        /// </summary>
        public Bitmap GetCurrentVideoFrame()
        {
            return null;
        }
    }
}
