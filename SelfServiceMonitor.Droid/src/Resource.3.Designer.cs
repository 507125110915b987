namespace SelfServiceMonitor.Droid
{
    public partial class Resource
    {
        public partial class Style
        {
            // Static initializer to initialize the valid ID values at runtime.
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            private Style() {
            }
        }
    }
}
