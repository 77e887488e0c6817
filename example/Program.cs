/*
 * Runs PrintAPIClass calls against the printers WMI reports: it adds a network printer connection
 * and prints the result, then lists every printer. It makes \\printsrv\Lab the default and writes
 * out its details. Finally it lists the Office printer's documents and pauses, resumes and cancels
 * its job 7, printing each result.
 */
using System;
using XPSDocsPrint;

namespace Example
{
    class Program
    {
        static void Main()
        {
            PrintAPIClass api = new PrintAPIClass();
            Console.WriteLine("AddPrinter(\\\\printsrv\\Hall) : {0}", api.AddPrinter(@"\\printsrv\Hall"));
            foreach (string printer in api.GetPrintersCollection())
                Console.WriteLine("Printer : {0}", printer);
            api.SetDefaultPrinter(@"\\printsrv\Lab");
            api.WritePrinterInfoToConsole(@"\\printsrv\Lab");
            foreach (string document in api.GetPrintJobsCollection("Office"))
                Console.WriteLine("Office job : {0}", document);
            Console.WriteLine("PausePrintJob(Office, 7) : {0}", api.PausePrintJob("Office", 7));
            Console.WriteLine("ResumePrintJob(Office, 7) : {0}", api.ResumePrintJob("Office", 7));
            Console.WriteLine("CancelPrintJob(Office, 7) : {0}", api.CancelPrintJob("Office", 7));
        }
    }
}
