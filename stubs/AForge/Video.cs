// Stand-in for the AForge.Video and AForge.Video.DirectShow libraries (not served here). It offers
// one camera, "Kamera (stand-in)", whose VideoCaptureDevice draws frames (a moving bar and the
// time) at about ten a second, so the webcam view, capture and upload paths can run without a
// camera. Only the members the kiosk calls are here.
using System;
using System.Collections;
using System.Drawing;
using System.Threading;

namespace AForge.Video
{
    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

    public delegate void VideoSourceErrorEventHandler(object sender, VideoSourceErrorEventArgs eventArgs);

    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame) { Frame = frame; }
        public Bitmap Frame { get; }
    }

    public class VideoSourceErrorEventArgs : EventArgs
    {
        public VideoSourceErrorEventArgs(string description) { Description = description; }
        public string Description { get; }
    }
}

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public FilterInfo(string name, string monikerString) { Name = name; MonikerString = monikerString; }
        public string Name { get; }
        public string MonikerString { get; }
    }

    /// <summary>
    /// The cameras of a category: the one stand-in camera for video input.
    /// </summary>
    public class FilterInfoCollection : CollectionBase
    {
        public const string StandInMoniker = "@device:stand-in:camera0";

        public FilterInfoCollection(Guid category)
        {
            if (category == FilterCategory.VideoInputDevice)
                InnerList.Add(new FilterInfo("Kamera (stand-in)", StandInMoniker));
        }

        public FilterInfo this[int index] => (FilterInfo)InnerList[index];
    }

    public class VideoCapabilities
    {
        internal VideoCapabilities(Size frameSize) { FrameSize = frameSize; }
        public Size FrameSize { get; }
    }

    public class VideoCaptureDevice
    {
        private Thread _thread;
        private volatile bool _stop;

        public VideoCaptureDevice(string deviceMoniker) { Source = deviceMoniker; }

        public string Source { get; }
        /// <summary>
        /// Two fixed sizes, where AForge reads them from the device.
        /// </summary>
        public VideoCapabilities[] VideoCapabilities { get; } = { new VideoCapabilities(new Size(640, 480)), new VideoCapabilities(new Size(1280, 720)) };
        public VideoCapabilities VideoResolution { get; set; }
        public bool IsRunning => _thread != null && _thread.IsAlive;

        public event NewFrameEventHandler NewFrame;
        public event VideoSourceErrorEventHandler VideoSourceError;

        public void Start()
        {
            if (IsRunning)
                return;
            _stop = false;
            _thread = new Thread(Run) { IsBackground = true, Name = "stand-in camera" };
            _thread.Start();
        }

        public void SignalToStop() => _stop = true;

        private void Run()
        {
            if (Source != FilterInfoCollection.StandInMoniker)
            {
                VideoSourceError?.Invoke(this, new VideoSourceErrorEventArgs("No such camera: " + Source));
                return;
            }
            var size = (VideoResolution ?? VideoCapabilities[0]).FrameSize;
            for (int tick = 0; !_stop; tick++)
            {
                using (var frame = new Bitmap(size.Width, size.Height))
                {
                    using (var g = Graphics.FromImage(frame))
                    {
                        g.Clear(Color.DimGray);
                        g.FillRectangle(Brushes.SteelBlue, tick * 8 % size.Width, 0, size.Width / 8, size.Height);
                        g.DrawString(DateTime.Now.ToString("HH:mm:ss.f"), SystemFonts.DefaultFont, Brushes.White, 10, 10);
                    }
                    NewFrame?.Invoke(this, new NewFrameEventArgs(frame));
                }
                Thread.Sleep(100);
            }
        }
    }
}
