/*
 * Holds the refresh rate and connection state, and raises RefreshRateChanged or StatusChanged on
 * every assignment. Setters do not compare with the old value, so assigning the same value still
 * notifies subscribers.
 */
using System;

namespace lanleLor.Application.lanleLorObjects
{
    public class RefreshService : lanleLor.Base.Interfaces.IRefreshService
    {
        private int _refreshRate;

        private lanleLor.Base.Interfaces.ConnectionState _status;

        public event EventHandler RefreshRateChanged;

        public event EventHandler StatusChanged;

        public int RefreshRate
        {
            get
            {
                return this._refreshRate;
            }
            set
            {
                this._refreshRate = value;
                this.OnRefreshRateChanged();
            }
        }

        public lanleLor.Base.Interfaces.ConnectionState Status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
                this.OnStatusChanged();
            }
        }

        protected void OnRefreshRateChanged()
        {
            // The delegate is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null call. The event arguments are passed as null.
            EventHandler refreshRateChanged = this.RefreshRateChanged;
            if (refreshRateChanged == null)
            {
                return;
            }
            refreshRateChanged(this, null);
        }

        protected void OnStatusChanged()
        {
            // This uses the same copy-then-check pattern as OnRefreshRateChanged, and it also
            // passes null arguments.
            EventHandler statusChanged = this.StatusChanged;
            if (statusChanged == null)
            {
                return;
            }
            statusChanged(this, null);
        }
    }
}
