/*
 * Runs a routine on a thread created through NativeCode.CreateThread. Start stores the argument
 * before creating the thread, passing ThreadProc as the entry point and the user routine as its
 * parameter; ThreadProc then calls the routine with the stored argument.
 */
namespace System.Threading
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class Win32Thread : IDisposable
	{
        private ThreadRoutine m_delegate;

        private Win32ThreadStart m_threadproc;

        private int m_threadid = 0;

        private int m_handle = 0;

        private object m_param;

        public Win32Thread(Win32ThreadStart ThreadProc)
        {
            this.m_threadproc = ThreadProc;
        }

        public bool Start(object param)
        {
            this.m_param = param;

            // The delegate is kept in a field so it stays reachable while native code holds a
            // pointer to it; if it were only a local, it could be collected mid-run.
            this.m_delegate = new ThreadRoutine(this.ThreadProc);

            this.m_handle = NativeCode.CreateThread(null, 0, this.m_delegate, this.m_threadproc, 0, out this.m_threadid);

            // CreateThread returns 0 when the thread could not be created.
            return this.m_handle != 0;
        }

        private void ThreadProc(Win32ThreadStart tp)
        {
            tp(this.m_param);
        }
        
        #region IDisposable Members

        public void Dispose()
        {
            NativeCode.AbortThread(this.m_handle);
        }

        #endregion
    }
}
