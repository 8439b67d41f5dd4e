#:project ../src/SourceControl.csproj
// Plays the updater: checks one file out and prints the number returned.
using MiveZa.Windows.Updater.SharpPack.Plugin;

ISourceControl sourceControl = new TfsSourceControl();
Console.WriteLine(sourceControl.CheckOut(args[0], args[1]));
