namespace Kiosk.Tests
{
    /// <summary>
    /// One UI thread for every window of the run, as the program has one (Mono's WinForms keeps
    /// to the first UI thread it sees).
    /// </summary>
    public static class Ui
    {
        private static Control _thread;

        public static Control Thread
        {
            get
            {
                if (_thread != null)
                    return _thread;
                var ready = new ManualResetEventSlim();
                var thread = new System.Threading.Thread(() =>
                {
                    _thread = new Control();
                    _ = _thread.Handle;
                    ready.Set();
                    Application.Run();
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
                return _thread;
            }
        }

        public static T Run<T>(Func<T> action) => (T)Thread.Invoke(action);

        /// <summary>
        /// Waits (up to ms) for something another thread does.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int ms = 8000)
        {
            for (int i = 0; i < ms / 50 && !condition(); i++)
                System.Threading.Thread.Sleep(50);
            return condition();
        }
    }
}
