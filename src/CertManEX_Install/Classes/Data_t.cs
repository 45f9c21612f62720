/*
 * Carries a status message and a message code from the install worker thread to the main window
 * through dispatcher calls; disposing it only sets a flag, since it holds no resources.
 */
using System;

namespace CertManEX_Install
{
    public class Data_t //object passed in Dispatcher.Invoke calls
    {

        public string sMessage = "";
        public int iMSG;
        private bool disposed = false;

        #region Dispose implementation...
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }
        //Destructor
        ~Data_t()
        {
            Dispose(false);
        }
        #endregion
    }
}
