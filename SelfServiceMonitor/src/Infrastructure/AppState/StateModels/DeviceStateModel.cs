/*
 * Makes the device Guid available on first read and keeps it across app starts.
 */
using System;
using System.Threading.Tasks;
using SelfServiceMonitor.Infrastructure.ApplicationProperties;

namespace SelfServiceMonitor.Infrastructure.AppState.StateModels
{
    public class DeviceStateModel : BaseStateModel<DeviceState>
    {
        private readonly IApplicationProperties _applicationProperties;

        public DeviceStateModel(IApplicationProperties applicationProperties)
        {
            _applicationProperties = applicationProperties;
        }

        /// <summary>
        /// Returns the cached Guid if set. Otherwise it loads the Guid from application properties,
        /// or creates one and saves it in the background without waiting. Either way, Update stores
        /// it and raises a change event. base.Get is used throughout because calling Get here would
        /// recurse.
        /// </summary>
        public override DeviceState Get()
        {
            if (!string.IsNullOrEmpty(base.Get().Guid)) return base.Get();
            //Get or create device guid
            if (_applicationProperties.ContainsKey(nameof( DeviceState.Guid)))
            {
                var guid = _applicationProperties.GetProperty<string>(nameof( DeviceState.Guid));
                Update((x) => { x.Guid = guid; });
            }
            else
            {
                var guid = Guid.NewGuid().ToString();
                Task.Run(async () => await _applicationProperties.SetProperty(nameof( DeviceState.Guid), guid));
                Update((x) => { x.Guid = guid; });
            }
            return base.Get();
        }
    }
}
