// Tests share machine-wide state (language files, the databases, serial ports, stand-in servers): run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
