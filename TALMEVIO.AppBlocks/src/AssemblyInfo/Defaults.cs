namespace TALMEVIO.AppBlocks.AssemblyInfo
{
    /// <summary>
    /// See: https://stackoverflow.com/questions/64602/what-are-differences-between-assemblyversion-assemblyfileversion-and-assemblyin
    /// AssemblyName: core name of the assembly
    /// AssemblyVersion: full internal version number
    /// AssemblyFileVersion: file (major) version number
    /// AssemblyInformationalVersion: main version (e.g. product marketing) number
    /// As each library/project may have its own version number, it may be more convenient to place assemblyVersion number in each library/project AssemblyInfo.cs file.
    /// </summary>
    public static class Defaults
    {
        /// <summary>
        /// Product name
        /// </summary>
        public const string AssemblyProduct = "Generic TALMEVIO Library";
        /// <summary>
        /// Title of the assembly
        /// </summary>
        public const string AssemblyTitle = "Generic TALMEVIO Library";
        /// <summary>
        /// Decription of the assembly
        /// </summary>
        public const string AssemblyDescription = "";
        /// <summary>
        /// This assembly
        /// </summary>
        public const string AssemblyConfigurationDebug = "Debug";
        /// <summary>
        /// This assembly
        /// </summary>
        public const string AssemblyConfigurationRelease = "Release";
        /// <summary>
        /// The company
        /// </summary>
        public const string AssemblyCompany = "Sample Vendor - https://www.vendor.example";
        /// <summary>
        /// The copyright
        /// </summary>
        public const string AssemblyCopyright = "Copyright © Sample Vendor 2020";
        /// <summary>
        /// The trademark if any
        /// </summary>
        public const string AssemblyTrademark = "";
        /// <summary>
        /// The cultue
        /// </summary>
        public const string AssemblyCulture = "";
        /// <summary>
        /// The version
        /// </summary>
        public const string AssemblyVersion = "1.0.0.1";
        /// <summary>
        /// The version
        /// </summary>
        public const string AssemblyFileVersion = "1.0.0.1";
        /// <summary>
        /// The informational version
        /// </summary>
        public const string AssemblyInformationalVersion = "1.0.0.0";
        /// <summary>
        /// Marks the default as CLS compliant; an assembly that applies it gets compiler warnings
        /// for public members that use non-CLS types, such as unsigned integers.
        /// </summary>
        public const bool ClsCompliant = true;
        /// <summary>
        /// COM visibility is off by default, so public types stay hidden from COM clients unless a
        /// type opts back in with its own ComVisible attribute.
        /// </summary>
        public const bool ComVisible = false;
        /// <summary>
        /// The key file to use to sign the assembly
        /// </summary>
        public const string AssemblyKeyFile = @"Properties\Kasse.Net.snk";
        /// <summary>
        /// Use a <see cref="AssemblyKeyFile"/> to delay sign the assembly
        /// </summary>
        public const bool AssemblyDelaySign = false;
        /// <summary>
        /// The key container name to use to sign the assembly
        /// </summary>
        public const string AssemblyKeyName = "";
    }
}
