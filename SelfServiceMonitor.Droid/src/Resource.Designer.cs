[assembly: global::Android.Runtime.ResourceDesignerAttribute ("SelfServiceMonitor.Droid.Resource", IsApplication=true)]

namespace SelfServiceMonitor.Droid
{
	/// <summary>
	///  This is a compatibility class that defines the resource identifiers 
	///  in prior versions of Xamarin.Android. This code is no longer generated 
	///  by default. To turn on generation of this file you can 
	///  set the MSBuild Property AndroidUseIntegerConstants to True.
	///  Using Xamarin.Android.Support components can also set this value to True.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource
	{
		
		static Resource()
		{
		    global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
	}
}
