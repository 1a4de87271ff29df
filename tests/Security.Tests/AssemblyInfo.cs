// The tests drive WinForms windows and message loops, which must not run side by side.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
