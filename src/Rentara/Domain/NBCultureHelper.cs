/*
 * Switches the current thread's culture and UI culture for the life of a using block and puts back
 * the previous ones on Dispose. A null culture changes nothing, and Dispose then does nothing
 * either.
 */
using System;
using System.Threading;
namespace Rentara.Domain
{
    public class NBCultureHelper : IDisposable
    {
        private System.Globalization.CultureInfo _currentCulture;
        private System.Globalization.CultureInfo _currentUICulture;
        bool _isActive = false;
        public NBCultureHelper(System.Globalization.CultureInfo culture)
        {
            if (culture != null)
            {
                // Saved before the switch so Dispose can restore them. Dispose acts on whichever
                // thread calls it, so it must run on the thread that created the helper.
                this._currentCulture = Thread.CurrentThread.CurrentCulture;
                this._currentUICulture = Thread.CurrentThread.CurrentUICulture;
				// Set before the switch, so even if assigning the culture throws and is ignored,
				// Dispose still writes back the saved values.
				_isActive = true;
                try
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;
                }
                catch
                {
                }
             }
        }

        #region IDisposable Members
        public void Dispose()
        {
			if (_isActive)
			{
				try
				{
					Thread.CurrentThread.CurrentCulture = this._currentCulture;
					Thread.CurrentThread.CurrentUICulture = this._currentUICulture;
				}
				catch
				{
				}
			}
        }
        #endregion
    }
}
