using Xunit;

// The program's windows and statics (Constants, Init, MainForm) are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
