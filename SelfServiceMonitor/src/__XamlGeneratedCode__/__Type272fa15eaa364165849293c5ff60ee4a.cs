/*
 * Defines a Xamarin.Forms resource dictionary whose entries come from XAML that is compiled at
 * build time.
 */
using Xamarin.Forms;

namespace __XamlGeneratedCode__ {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    public partial class __Type272fa15eaa364165849293c5ff60ee4a : global::Xamarin.Forms.ResourceDictionary {
        public __Type272fa15eaa364165849293c5ff60ee4a() {
            // Loads the XAML-declared resources into this dictionary; without this call the new
            // instance stays empty.
            this.InitializeComponent();
        }
    }
}
