// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
namespace Ragnarok.Forms.Utility
{
    using System;
    using System.Diagnostics;

    public class FrameEventArgs : EventArgs
    {
        public FrameEventArgs(TimeSpan elapsedTime, bool frameSkipped)
        {
            ElapsedTime = elapsedTime;
            FrameSkipped = frameSkipped;
        }

        /// <summary>Time since the previous frame.</summary>
        public TimeSpan ElapsedTime { get; private set; }
        /// <summary>True when the frame came late by more than one frame.</summary>
        public bool FrameSkipped { get; private set; }
    }

    /// <summary>
    /// Raises <see cref="EnterFrame"/> on the UI thread at a given rate (a Windows Forms timer
    /// measured with a Stopwatch). Create it on the UI thread.
    /// </summary>
    public class FrameTimer : IDisposable
    {
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        private readonly Stopwatch stopwatch = new Stopwatch();
        private readonly TimeSpan frameTime;
        private TimeSpan prevTime;

        public FrameTimer(double framesPerSecond)
        {
            this.frameTime = TimeSpan.FromSeconds(1.0 / framesPerSecond);
            this.timer.Interval = Math.Max(1, (int)Math.Round(this.frameTime.TotalMilliseconds));
            this.timer.Tick += OnTick;
        }

        public event EventHandler<FrameEventArgs> EnterFrame;

        public void Start()
        {
            this.stopwatch.Restart();
            this.prevTime = TimeSpan.Zero;
            this.timer.Start();
        }

        public void Stop()
        {
            this.timer.Stop();
            this.stopwatch.Stop();
        }

        public void Dispose()
        {
            Stop();
            this.timer.Dispose();
        }

        private void OnTick(object sender, EventArgs e)
        {
            var now = this.stopwatch.Elapsed;
            var elapsed = now - this.prevTime;
            this.prevTime = now;
            EnterFrame?.Invoke(this, new FrameEventArgs(elapsed, elapsed > this.frameTime + this.frameTime));
        }
    }
}
