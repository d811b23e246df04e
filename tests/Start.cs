// Intrarea testelor: Mono se poate prabusi la iesirea obisnuita din firele lui xunit, deci iesim cu Environment.Exit
static class Start
{
    static void Main(string[] args)
    {
        System.Environment.Exit(Xunit.Runner.InProc.SystemConsole.ConsoleRunner.Run(args).GetAwaiter().GetResult());
    }
}
