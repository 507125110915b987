/*
 * Declares a Xamarin.Forms resource dictionary whose XAML is compiled ahead of time and hidden
 * from editor completion.
 */
using System.ComponentModel;
using Xamarin.Forms.Xaml;

namespace __XamlGeneratedCode__
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class __Type564331d11e264c3a823aed1c72a5a79c : global::Xamarin.Forms.ResourceDictionary
    {
        public __Type564331d11e264c3a823aed1c72a5a79c()
        {
            // Fills this dictionary from its compiled XAML when it is constructed.
            InitializeComponent();
        }
    }
}
