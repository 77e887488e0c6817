/*
 * Checks PrintAPIClass operations against a throwaway WMI repository file. The constructor points
 * WMI_REPOSITORY at a new temporary folder and writes six objects there: two printers, one TCP/IP
 * port and three print jobs. Dispose clears the variable and deletes the folder. Since xunit
 * builds a fresh instance for each test, every test starts from those six lines. Most tests
 * compare the file's lines, read back by Machine, as exact strings, so line order and property
 * order matter.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace XPSDocsPrint.Tests
{
    // All tests share the WMI_REPOSITORY variable, so they stay in this one class: xunit runs them one at a time.
    public class PrintAPIClassTests : IDisposable
    {
        /// <summary>
        /// Office is the shared default printer on port IP_office; the C# escapes make Lab's name
        /// \\printsrv\Lab in the file.
        /// </summary>
        private const string Office = "Win32_Printer\tName=Office\tDeviceID=Office\tPortName=IP_office\tDriverName=HP Universal\tShared=True\tDefault=True";
        private const string Lab = "Win32_Printer\tName=\\\\printsrv\\Lab\tDeviceID=\\\\printsrv\\Lab\tPortName=\\\\printsrv\\Lab\tDriverName=\tShared=False\tDefault=False";
        private const string Port = "Win32_TCPIPPrinterPort\tName=IP_office\tHostAddress=office-printer\tPortNumber=9100";
        /// <summary>
        /// Job names are the printer name, a comma, a space and the job number, so ("Office", 7)
        /// picks Memo; JobStatus is last and empty, which lets a paused line be written as Memo +
        /// "Paused".
        /// </summary>
        private const string Report = "Win32_PrintJob\tName=Office, 4\tDocument=report.xps\tJobStatus=";
        private const string Memo = "Win32_PrintJob\tName=Office, 7\tDocument=memo.xps\tJobStatus=";
        private const string Plan = "Win32_PrintJob\tName=\\\\printsrv\\Lab, 2\tDocument=plan.xps\tJobStatus=";

        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string repository;
        private readonly PrintAPIClass api = new PrintAPIClass();

        public PrintAPIClassTests()
        {
            Directory.CreateDirectory(folder);
            repository = Path.Combine(folder, "wmi-repository.txt");
            // Set before any API call, since the stub repository reads the variable on every load
            // and save.
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", repository);
            File.WriteAllLines(repository, new[] { Office, Lab, Port, Report, Memo, Plan });
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", null);
            Directory.Delete(folder, true);
        }

        private string[] Machine()
        {
            return File.ReadAllLines(repository);
        }

        [Fact]
        public void AddPrinterConnectsANewPrinter()
        {
            Assert.True(api.AddPrinter(@"\\printsrv\Hall"));
            // A new connection gets Name, DeviceID and PortName all equal to the path, an empty
            // driver, and Shared and Default false; adding the same name again must return false.
            Assert.Equal("Win32_Printer\tName=\\\\printsrv\\Hall\tDeviceID=\\\\printsrv\\Hall\tPortName=\\\\printsrv\\Hall\tDriverName=\tShared=False\tDefault=False", Machine().Last());
            Assert.False(api.AddPrinter(@"\\printsrv\Hall"));
        }

        [Fact]
        public void DeletePrinterRemovesOnlyThatPrinter()
        {
            Assert.True(api.DeletePrinter("Office"));
            Assert.Equal(new[] { Lab, Port, Report, Memo, Plan }, Machine());
        }

        [Fact]
        public void RenamePrinterGivesItTheNewName()
        {
            api.RenamePrinter("Office", "Front desk");
            // Only Name changes and DeviceID keeps the old name, yet the printer is no longer
            // found as Office, so lookup goes by Name.
            Assert.StartsWith("Win32_Printer\tName=Front desk\tDeviceID=Office", Machine()[0]);
            Assert.False(api.IsPrinterInstalled("Office"));
        }

        [Fact]
        public void SetDefaultPrinterMakesItTheOnlyDefault()
        {
            api.SetDefaultPrinter(@"\\printsrv\Lab");
            // Office was the default before; afterwards only Lab's line ends in Default=True.
            Assert.EndsWith("Default=False", Machine()[0]);
            Assert.EndsWith("Default=True", Machine()[1]);
        }

        [Fact]
        public void WritePrinterInfoToConsolePrintsItsProperties()
        {
            // Output is captured and restored in finally, so a throwing call cannot leave later
            // tests writing into this StringWriter.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                api.WritePrinterInfoToConsole("Office");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal(new[] { "Name : Office", "PortName : IP_office", "DriverName : HP Universal", "DeviceID : Office", "Shared : True" },
                output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None).Take(5));
        }

        [Fact]
        public void IsPrinterInstalledFindsEscapedNames()
        {
            // In the file this name reads Bob's \\printer; with the stub's query syntax, where \\
            // stands for \ and \' for ', a quote or backslash must be escaped to match.
            File.AppendAllLines(repository, new[] { "Win32_Printer\tName=Bob's \\\\printer\tDefault=False" });
            Assert.True(api.IsPrinterInstalled("Office"));
            Assert.True(api.IsPrinterInstalled(@"\\printsrv\Lab"));
            Assert.True(api.IsPrinterInstalled(@"Bob's \\printer"));
            // A single leading backslash and a bare prefix must not match, so names are compared
            // whole.
            Assert.False(api.IsPrinterInstalled(@"\printsrv\Lab"));
            Assert.False(api.IsPrinterInstalled("Bob"));
        }

        [Fact]
        public void DeleteTCPIPPrinterPortRemovesThePort()
        {
            Assert.True(api.DeleteTCPIPPrinterPort("IP_office"));
            Assert.Equal(new[] { Office, Lab, Report, Memo, Plan }, Machine());
        }

        [Fact]
        public void GetPrintersCollectionListsEveryPrinter()
        {
            Assert.Equal(new[] { "Office", @"\\printsrv\Lab" }, api.GetPrintersCollection().Cast<string>());
        }

        [Fact]
        public void GetPrintJobsCollectionListsThatPrintersDocumentsWhateverTheCase()
        {
            // Printer names match in any case, and each list keeps file order and leaves out the
            // other printer's jobs.
            Assert.Equal(new[] { "report.xps", "memo.xps" }, api.GetPrintJobsCollection("OFFICE").Cast<string>());
            Assert.Equal(new[] { "plan.xps" }, api.GetPrintJobsCollection(@"\\printsrv\lab").Cast<string>());
        }

        [Fact]
        public void PausePrintJobPausesThatJob()
        {
            Assert.True(api.PausePrintJob("Office", 7));
            Assert.Equal(new[] { Office, Lab, Port, Report, Memo + "Paused", Plan }, Machine());
        }

        [Fact]
        public void ResumePrintJobClearsItsPause()
        {
            Assert.True(api.PausePrintJob("Office", 4));
            // Resume empties JobStatus again, so pausing then resuming job 4 restores the original
            // file exactly.
            Assert.True(api.ResumePrintJob("Office", 4));
            Assert.Equal(new[] { Office, Lab, Port, Report, Memo, Plan }, Machine());
        }

        [Fact]
        public void CancelPrintJobRemovesThatJob()
        {
            Assert.True(api.CancelPrintJob(@"\\printsrv\Lab", 2));
            Assert.Equal(new[] { Office, Lab, Port, Report, Memo }, Machine());
        }

        [Fact]
        public void CancelAllPrintJobsRemovesThatPrintersJobsOnly()
        {
            Assert.True(api.CancelAllPrintJobs("Office"));
            Assert.Equal(new[] { Office, Lab, Port, Plan }, Machine());
        }

        [Fact]
        public void MissingPrintersPortsAndJobsLeaveTheMachineAsItWas()
        {
            Assert.False(api.DeletePrinter("Hall"));
            Assert.False(api.DeleteTCPIPPrinterPort("IP_hall"));
            // Job 2 exists only on \\printsrv\Lab, and "Lab" is not that printer's full name, so
            // neither call finds it; every miss returns false and leaves the file unchanged.
            Assert.False(api.PausePrintJob("Office", 2));
            Assert.False(api.ResumePrintJob("Lab", 2));
            Assert.False(api.CancelPrintJob("Office", 9));
            Assert.Equal(new[] { Office, Lab, Port, Report, Memo, Plan }, Machine());
        }
    }
}
