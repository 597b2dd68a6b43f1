internal static class CommonAssemblyInfo 
{
    internal const string Company = "Brimeto Inc.";
    internal const string Product = "Brimeto Precision SDK";
    internal const string Copyright = "Copyright (c) 2016, Brimeto Inc.";
    internal const string Version = "3.6.0.0";
    internal const string FileVersion = "3.6.54.15256";
}
