/*
 * Exposes a COM-visible printing API: it prints XPS files through WPF's PrintDialog and manages
 * printers, ports and print jobs through WMI. Each Instantiate_* method starts a new STA thread
 * and returns at once. That thread runs a Print_* method, which checks the file or directory and
 * then calls one of the static PrintXPSFile* helpers. The helpers open the XpsDocument, send its
 * paginator to a print queue and wrap failures in PrintJobException, which the Print_* methods
 * catch per file. The printer and job methods each run their own WQL query against Win32_Printer,
 * Win32_TCPIPPrinterPort or Win32_PrintJob and share only the oManagementScope field, which each
 * call replaces. Results go to the console or to bool and StringCollection return values.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Printing;
using System.Collections.Specialized;
using System.Windows;
using System.Management;
using System.Windows.Controls;
using System.Linq;
using System.Threading;

namespace XPSDocsPrint
{
    /// <summary>
    /// COM interface that PrintAPIClass implements. The fixed Guid and the DispId on each member
    /// give late-bound callers stable identifiers, so changing a Guid or renumbering a DispId
    /// breaks existing clients.
    /// </summary>
    [Guid("EDA1F6AC-0780-44AE-A650-F19821925735") ]
    public interface ComPrintAPIInterface
    {
       
        /// <summary>
        /// Returns the ReturnValue == 0 check of Win32_Printer.AddPrinterConnection as a bool; any
        /// exception also yields false.
        /// </summary>
        [DispId(1)]
        bool AddPrinter(string sPrinterName);
       
        /// <summary>
        /// True only when a Win32_Printer row with this exact name was found and deleted.
        /// </summary>
        [DispId(2)]
        bool DeletePrinter(string sPrinterName);
       
        /// <summary>
        /// Gives no result; callers cannot tell success from failure except through console output.
        /// </summary>
        [DispId(3)]
        void RenamePrinter(string sPrinterName, string newName);
        
        /// <summary>
        /// Unlike most members here, WMI exceptions from this call are not caught and reach the
        /// caller.
        /// </summary>
        [DispId(4)]
        void SetDefaultPrinter(string sPrinterName);
         
        /// <summary>
        /// Prints nothing when no printer matches the name.
        /// </summary>
        [DispId(5)]
        void WritePrinterInfoToConsole(string sPrinterName);
            
        /// <summary>
        /// True when the WQL name query returns at least one Win32_Printer row.
        /// </summary>
        [DispId(6)]
        bool IsPrinterInstalled(string sPrinterName);
        
        /// <summary>
        /// True only when a matching Win32_TCPIPPrinterPort was found and deleted.
        /// </summary>
        [DispId(7)]
        bool DeleteTCPIPPrinterPort(string sPortName);
        
        /// <summary>
        /// Returns the Name of every Win32_Printer row visible through the default WMI scope.
        /// </summary>
        [DispId(8)]
        StringCollection GetPrintersCollection();
        
        /// <summary>
        /// Returns the Document titles of jobs whose printer part of the job Name matches
        /// printerName, ignoring case.
        /// </summary>
        [DispId(9)]
        StringCollection GetPrintJobsCollection(string printerName);
        
        /// <summary>
        /// printJobID is the number after the comma in a Win32_PrintJob Name.
        /// </summary>
        [DispId(10)]
        bool PausePrintJob(string printerName, int printJobID);
       
        [DispId(11)]
        bool ResumePrintJob(string printerName, int printJobID);
       
        [DispId(12)]
        bool CancelPrintJob(string printerName, int printJobID);
        
        [DispId(13)]
        bool CancelAllPrintJobs(string printerName);

        /// <summary>
        /// Asynchronous: returns before any file is printed, so the outcome shows only on the
        /// console.
        /// </summary>
        [DispId(14)]
        void Instantiate_Print_XPSFiles_InDir_ToDefaultPrintQ_Thread(string directoryPath, bool deleteAfterPrinting);

        /// <summary>
        /// deleteAfterPrinting defaults to true, so a caller that omits it removes the file after a
        /// successful submission.
        /// </summary>
        [DispId(15)]
        void Instantiate_Print_XPSFile_ToSpecificPrintQ_Thread(string FilePath, string JobName, string PrintQ, bool deleteAfterPrinting = true);

        [DispId(16)]
        void Instantiate_Print_XPSFile_ToDefaultPrintQ_Thread(string FilePath, string JobName, bool deleteAfterPrinting);
    }

    /// <summary>
    /// COM-visible class with its own fixed Guid; only the interface members are reachable through
    /// COM.
    /// </summary>
    [Guid("ED9AD648-D3B2-4B4D-87BF-A14CF3810567") ]
    public class PrintAPIClass : ComPrintAPIInterface
    {
		#region Variables
		/// <summary>
		/// Replaced and connected again by each WMI method that uses it, so it holds only the last
		/// scope opened and carries no state between calls.
		/// </summary>
		private ManagementScope oManagementScope = null;
		#endregion

        [MTAThread]
        public void Instantiate_Print_XPSFiles_InDir_ToDefaultPrintQ_Thread(string directoryPath, bool deleteAfterPrinting)
        {
            // WPF printing objects expect a single-threaded apartment, so the work runs on a
            // dedicated thread that is set to STA before Start.
            System.Threading.Thread t = new System.Threading.Thread(delegate () {
                Print_XPSFiles_InDir_ToDefaultPrintQ(directoryPath, deleteAfterPrinting); 
            });
            // SetApartmentState must come before Start; setting the apartment after the thread
            // runs throws.
            t.SetApartmentState(System.Threading.ApartmentState.STA);
            // The thread is not joined, so this method returns immediately and exceptions that
            // escape the delegate end only that thread.
            t.Start();
        }

        /// <summary>
        /// Prints every *.xps file in one directory, non-recursively, to the local default queue,
        /// one job per file. A bad file is reported and skipped, so one failure does not stop the
        /// rest.
        /// </summary>
        public void Print_XPSFiles_InDir_ToDefaultPrintQ(string directoryPath, bool deleteAfterPrinting)
        {
            LocalPrintServer printServer = new LocalPrintServer();
            // The queue here is used only for its name in the console messages; the actual
            // printing goes through PrintDialog's default queue inside the helper.
            PrintQueue queue = LocalPrintServer.GetDefaultPrintQueue();
            bool xpsPrinter = queue.IsXpsDevice;

            DirectoryInfo directory = new DirectoryInfo(directoryPath);
            if (!directory.Exists)
            {
                Console.WriteLine("There is no such directory.");
            }
            else
            {
                // An existing directory with no matching files ends the method after one message.
                if (directory.GetFiles("*.xps").Length == 0)
                {
                    Console.WriteLine("There are no XPS files in the directory.");
                }
                else
                {
                    Console.WriteLine("\n\nThere are {0} xps files in the directory", directory.GetFiles("*.xps").Length);
                    Console.WriteLine("Jobs will now be added to the default print queue : {0}.", queue.Name);
                    Console.WriteLine("If the queue is not paused and the printer is working, jobs will begin printing.");
                    foreach (FileInfo fileInfo in directory.GetFiles("*.xps"))
                    {
                        // Builds the full path from the caller's string, e.g. "C:\docs" and
                        // "a.xps" give "C:\docs\a.xps".
                        string filename = directoryPath + "\\" + fileInfo.Name;
                        Console.WriteLine("Adding {0} to queue.", filename);
                        try
                        {
                            // The file name doubles as the job name, since JobName is passed as
                            // fileInfo.Name.
                            PrintXPSFileToDefaultPrinter_UsingPrintDocument(filename, fileInfo.Name);
                            Console.WriteLine("Done");

                            // Deletion is attempted only after the helper returns without
                            // throwing, and by then its using block has closed the XPS package, so
                            // the file is no longer held open.
                            if (deleteAfterPrinting)
                            {
                                try
                                {
                                    fileInfo.Delete();
                                }
                                catch (Exception e)
                                {
                                    // A failed delete is logged and the loop continues; the job
                                    // has already been submitted.
                                    Console.WriteLine("\n\t{0} could not be deleted. Exception msg : {1}", fileInfo.Name, e.Message);
                                }
                            }
                        }
                        catch (PrintJobException e)
                        {
                            // The helper turns every failure into PrintJobException, so this catch
                            // covers all print errors for the current file.
                            Console.WriteLine("\n\t{0} could not be added to the print queue.", fileInfo.Name);
                            // The inner exception's message text separates a corrupt package from
                            // other failures; any other message gets only the line above.
                            if (e.InnerException.Message == "File contains corrupted data.")
                                Console.WriteLine("\tIt is not a valid XPS file. Use the isXPS Conformance Tool to debug it.");
                        }

                        // Reached for every file, whether it printed or failed.
                        Console.WriteLine("\tContinuing with next XPS file.\n");
                    }
                }
            }
        }

        [MTAThread]
        public void Instantiate_Print_XPSFile_ToSpecificPrintQ_Thread(string FilePath, string JobName, string PrintQ, bool deleteAfterPrinting = true)
        {
            // Argument order differs between the two methods: this one takes (FilePath, JobName,
            // PrintQ) and the target takes (FilePath, PrintQ, JobName). The call below passes them
            // in the target's order.
            System.Threading.Thread t = new System.Threading.Thread(delegate () { 
                Print_XPSFile_ToSpecificPrintQ(FilePath, PrintQ, JobName, deleteAfterPrinting); 
            });
            // STA is set before Start for the same reason as in the directory variant.
            t.SetApartmentState(System.Threading.ApartmentState.STA);
            t.Start();
        }

        /// <summary>
        /// Resolves PrintQ to a local queue or, when it starts with a backslash, to a shared queue
        /// on another print server, then prints one file to it. If the queue cannot be opened, it
        /// logs the error and returns without touching the file.
        /// </summary>
        public void Print_XPSFile_ToSpecificPrintQ(string FilePath, string PrintQ, string JobName, bool deleteAfterPrinting)
        {
            PrintServer lps;
            // Only a leading backslash counts, so "\\srv\Office" is treated as a network printer
            // and "Office" as a local queue name.
            if (PrintQ.IndexOf('\\') == 0) // printer is of format "\\servername\sharedname"
            {
                Console.WriteLine("Identified as a Network Printer : {0}", PrintQ);
                // Splitting on backslash and dropping empty entries turns "\\srv\Office" into
                // ["srv", "Office"]; any further segments are ignored.
                var PrintQarr = PrintQ.Split("\\".ToArray(), StringSplitOptions.RemoveEmptyEntries);
                // The server name gets its leading double backslash back, e.g. "\\srv", which is
                // what the PrintServer constructor receives.
                string PrintServerName = @"\\"+PrintQarr.ElementAt(0);
                Console.WriteLine("Print Server Name : {0}", PrintServerName);
                // From here on, PrintQ holds only the share name, which is looked up on the remote
                // server.
                PrintQ = PrintQarr.ElementAt(1); // sharedname
                lps = new PrintServer(PrintServerName);
            }
            else
            {
                lps = new LocalPrintServer();
            }
            
            PrintQueue queue;
            try
            {
                // A queue name unknown to the chosen server throws PrintQueueException here, which
                // ends the method.
                queue = new PrintQueue(lps, PrintQ);
            }
            catch (PrintQueueException e)
            {
                Console.WriteLine("Exception occured in creating print queue: {0}", e.Message);
                return;
            }
            bool xpsPrinter = queue.IsXpsDevice;
         
            FileInfo fileInfo = new FileInfo(FilePath);
            if (!fileInfo.Exists)
            {
                Console.WriteLine("There is no such file.");
            }
            else
            {
                Console.WriteLine("Adding {0} to {1} queue. share name : {2} ", FilePath, queue.Name, queue.ShareName);

                try
                {
                    // Uses the PrintQueue overload, which rethrows failures as PrintJobException,
                    // so the catch below and the delete guard depend on it.
                    PrintXPSFile_UsingPrintDocument(FilePath, queue, JobName);
                    Console.WriteLine("Done.");
                    // Delete runs only after a successful submission; on a print failure the file
                    // stays on disk.
                    if (deleteAfterPrinting)
                    {
                        try
                        {
                            fileInfo.Delete();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("\n\t{0} could not be deleted. Exception msg : {1}", fileInfo.Name, e.Message);
                        }
                    }
                }
                catch (PrintJobException e)
                {
                    Console.WriteLine("\n\t{0} could not be added to the print queue.", fileInfo.Name);
                    // Unlike the default-queue paths, other failures also log the outer exception
                    // message.
                    if (e.InnerException.Message == "File contains corrupted data.")
                        Console.WriteLine("\tIt is not a valid XPS file.");
                    else
                        Console.WriteLine("\tmessage : {0}", e.Message);

                }
            }

        }

        [MTAThread]
        public void Instantiate_Print_XPSFile_ToDefaultPrintQ_Thread(string FilePath, string JobName, bool deleteAfterPrinting)
        {
            System.Threading.Thread t = new System.Threading.Thread(delegate () {
                // Delegates to the default-queue single-file method on the new thread.
                Print_XPSFile_ToDefaultPrintQ(FilePath, JobName, deleteAfterPrinting); 
            });
            // STA is required before Start, as in the other thread launchers.
            t.SetApartmentState(System.Threading.ApartmentState.STA);
            t.Start();
        }

        /// <summary>
        /// Single-file counterpart of the directory method: it checks the file, prints it to the
        /// local default queue and optionally deletes it.
        /// </summary>
        public void Print_XPSFile_ToDefaultPrintQ(string FilePath, string JobName, bool deleteAfterPrinting)
        {
            LocalPrintServer printServer = new LocalPrintServer();
            // As in the directory method, this queue only supplies the printer and share names in
            // the log line.
            PrintQueue queue = LocalPrintServer.GetDefaultPrintQueue();
            bool xpsPrinter = queue.IsXpsDevice;
            FileInfo fileInfo = new FileInfo(FilePath);
            if (!fileInfo.Exists)
            {
                Console.WriteLine("There is no such file.");
            }
            else
            {
                Console.WriteLine("\nAdding {0} to default queue. Printer : {1}, sharename : {2}.", FilePath, queue.Name, queue.ShareName);

                try
                {
                    // JobName passes through unchanged; an empty string makes the helper use the
                    // file name.
                    PrintXPSFileToDefaultPrinter_UsingPrintDocument(FilePath, JobName);
                    Console.WriteLine("Done adding job");
                    // Deletion is skipped when the helper throws, because control jumps to the
                    // PrintJobException catch.
                    if (deleteAfterPrinting)
                    {
                        try
                        {
                            fileInfo.Delete();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("\n\t{0} could not be deleted. Exception msg : {1}", fileInfo.Name, e.Message);
                        }
                    }
                }
                catch (PrintJobException e)
                {
                    Console.WriteLine("\n\t{0} could not be added to the print queue.", fileInfo.Name);
                    // Only the corrupted-data case gets an extra message here; other failures
                    // print just the line above.
                    if (e.InnerException.Message == "File contains corrupted data.")
                        Console.WriteLine("\tIt is not a valid XPS file. Use the isXPS Conformance Tool to debug it.");

                }
            }

        }



        /// <summary>
        /// Prints an XPS file without showing any UI, through a PrintDialog left on its default
        /// queue. Every failure is logged and rethrown as PrintJobException with the original as
        /// InnerException, which is what the Print_* callers catch.
        /// </summary>
        public static void PrintXPSFileToDefaultPrinter_UsingPrintDocument(string FilePath, string JobName= "")
        {
            try
            {
                PrintDialog DefaultPrinterPrintDialog = new PrintDialog();

                // AllPages makes PrintDocument send the whole paginated document.
                DefaultPrinterPrintDialog.PageRangeSelection = PageRangeSelection.AllPages;
                DefaultPrinterPrintDialog.UserPageRangeEnabled = true;

                FileInfo fileInfo = new FileInfo(FilePath);

                // The package is opened inside using so it is closed even when PrintDocument
                // throws, leaving the file free for a later delete.
                using (System.Windows.Xps.Packaging.XpsDocument xpsDocument = new System.Windows.Xps.Packaging.XpsDocument(FilePath, FileAccess.ReadWrite))
                {
                    System.Windows.Documents.FixedDocumentSequence fixedDocSeq = xpsDocument.GetFixedDocumentSequence();

                    // An empty JobName falls back to the file name, e.g. "" with "C:\x\report.xps"
                    // gives the job name "report.xps".
                    DefaultPrinterPrintDialog.PrintDocument(fixedDocSeq.DocumentPaginator, JobName == "" ? fileInfo.Name : JobName);
                }
            }
            catch (System.IO.IOException e)
            {
                Console.WriteLine("The file is being used by some other process.");
                // IOException is caught first so a locked or unreadable file gets its own message;
                // both branches still surface as PrintJobException.
                throw new PrintJobException(e.Message, e);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occured : {0}", e.Message);
                throw new PrintJobException(e.Message, e);
            }
        }

        /// <summary>
        /// Overload that takes a server name and a printer name. An empty or null server name
        /// selects the local print server. This overload logs failures and returns normally without
        /// rethrowing, so callers cannot detect errors from it.
        /// </summary>
        public static void PrintXPSFile_UsingPrintDocument(String FilePath, String PrintServerName , String PrinterName, string JobName= "")
        {
            try
            {
                PrintDialog dialog = new PrintDialog();
                PrintServer printServer;
                // Both null and "" mean local; any other value is passed to PrintServer as is,
                // e.g. "\\srv".
                if (PrintServerName == null || PrintServerName == "")
                    printServer = new LocalPrintServer(); // local printer
                else
                    printServer = new PrintServer(PrintServerName); // some other print server

                // An unknown printer name throws here and ends up in the general catch below.
                PrintQueue queue = new PrintQueue(printServer, PrinterName);
                dialog.PageRangeSelection = PageRangeSelection.AllPages;
                dialog.UserPageRangeEnabled = true;
                // Assigning PrintQueue redirects PrintDocument to this queue instead of the
                // default one.
                dialog.PrintQueue = queue;

                FileInfo fileInfo = new FileInfo(FilePath);
                // The package closes when the using block exits, on success or failure.
                using (System.Windows.Xps.Packaging.XpsDocument xpsDocument = new System.Windows.Xps.Packaging.XpsDocument(FilePath, FileAccess.ReadWrite))
                {
                    System.Windows.Documents.FixedDocumentSequence fixedDocSeq = xpsDocument.GetFixedDocumentSequence();
                    // The same empty-JobName fallback to the file name applies as in the
                    // default-printer helper.
                    dialog.PrintDocument(fixedDocSeq.DocumentPaginator, JobName == "" ? fileInfo.Name : JobName);
                }
            }
            catch (System.IO.IOException e)
            {
                // Failures are written to the console only and are not propagated.
                Console.WriteLine("The file is being used by some other process. Exception : {0}", e.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occured : {0}", e.Message);
            }
        }

        /// <summary>
        /// Overload for a queue the caller has already resolved. It shares the exception contract
        /// of the default-printer helper: every failure is rethrown as PrintJobException wrapping
        /// the original.
        /// </summary>
        public static void PrintXPSFile_UsingPrintDocument(String FilePath, PrintQueue PrintQ, string JobName = "")
        {
            try
            {
                PrintDialog dialog = new PrintDialog();

                dialog.PageRangeSelection = PageRangeSelection.AllPages;
                dialog.UserPageRangeEnabled = true;
                // PrintDocument sends the job to this queue rather than the default one.
                dialog.PrintQueue = PrintQ;

                FileInfo fileInfo = new FileInfo(FilePath);
                using (System.Windows.Xps.Packaging.XpsDocument xpsDocument = new System.Windows.Xps.Packaging.XpsDocument(FilePath, FileAccess.ReadWrite))
                {
                    System.Windows.Documents.FixedDocumentSequence fixedDocSeq = xpsDocument.GetFixedDocumentSequence();

                    // An empty JobName again falls back to the file name.
                    dialog.PrintDocument(fixedDocSeq.DocumentPaginator, JobName == "" ? fileInfo.Name : JobName);
                }
            }
            catch (System.IO.IOException e)
            {
                Console.WriteLine("The file is being used by some other process.");
                // Rethrowing lets Print_XPSFile_ToSpecificPrintQ skip deletion and report the
                // failure.
                throw new PrintJobException(e.Message, e);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occured : {0}", e.Message);
                throw new PrintJobException(e.Message, e);
            }
        }




        /// <summary>
        /// Interactive variant: shows the print dialog and prints only when ShowDialog returns
        /// true. Cancel or closing the dialog (false) prints nothing and opens no file. It does no
        /// exception handling, so errors reach the caller.
        /// </summary>
        public static void InvokePrintDialog(string FilePath)
        {
            PrintDialog dialog = new PrintDialog();
            dialog.PageRangeSelection = PageRangeSelection.AllPages;
            dialog.UserPageRangeEnabled = true;
            FileInfo fileInfo = new FileInfo(FilePath);
            // The comparison with true is needed because ShowDialog returns bool?.
            if (dialog.ShowDialog() == true)
            {
                using (System.Windows.Xps.Packaging.XpsDocument xpsDocument = new System.Windows.Xps.Packaging.XpsDocument(FilePath, FileAccess.ReadWrite))
                {
                    System.Windows.Documents.FixedDocumentSequence fixedDocSeq = xpsDocument.GetFixedDocumentSequence();
                    // The job is always named after the file; this method has no JobName
                    // parameter.
                    dialog.PrintDocument(fixedDocSeq.DocumentPaginator, fileInfo.Name);
                }
            }
        }

        /// <summary>
        /// Calls the static Win32_Printer method AddPrinterConnection with the given name and maps
        /// its numeric ReturnValue to a bool.
        /// </summary>
        public bool AddPrinter(string sPrinterName)
        {
            try
            {
                oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
                oManagementScope.Connect();
                ManagementClass classInstance = new ManagementClass(
                    new ManagementPath("Win32_Printer"), null);
                // Obtain in-parameters for the method
                ManagementBaseObject inParams = classInstance.GetMethodParameters("AddPrinterConnection");
                // Add the input parameters.
                inParams.SetPropertyValue("Name", sPrinterName);
                // Execute the method and obtain the return values.
                ManagementBaseObject outParams = classInstance.InvokeMethod("AddPrinterConnection", inParams, null);
                // ReturnValue is cast to uint; 0 means success, and any other code returns false
                // without being passed on.
                if ((uint)outParams["ReturnValue"] != 0)
                    return false;
            }
            catch (Exception)
            {
                // Connection, parameter or invocation errors also return false, indistinguishable
                // from a nonzero ReturnValue.
                return false;
            }
            return true;
        }

        public bool DeletePrinter(string sPrinterName)
        {
            try
            {
                // Every WMI method below creates and connects a new scope on the default path
                // before querying.
                oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
                oManagementScope.Connect();
                SelectQuery oSelectQuery = new SelectQuery();
                // Escapes backslashes and single quotes for the WQL string literal, e.g. \\srv\P1
                // becomes \\\\srv\\P1 and O'Hara becomes O\'Hara.
                oSelectQuery.QueryString = "SELECT * FROM Win32_Printer WHERE Name = '" + sPrinterName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
                ManagementObjectSearcher oObjectSearcher = new ManagementObjectSearcher(oManagementScope, oSelectQuery);
                ManagementObjectCollection oObjectCollection = oObjectSearcher.Get();
                if (oObjectCollection.Count != 0)
                {
                    // Only the first match is deleted; returning inside the loop stops after one
                    // item.
                    foreach (ManagementObject oItem in oObjectCollection)
                    {
                        oItem.Delete();
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and fall through to return false.
                Console.WriteLine("Exception occured in DeletePrinter : {0}", e.Message);
            }
            return false;
        }
        public void RenamePrinter(string sPrinterName, string newName)
        {
            try
            {
                oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
                oManagementScope.Connect();
                SelectQuery oSelectQuery = new SelectQuery();
                // The embedded newline and tab only change layout; WQL treats them as whitespace.
                oSelectQuery.QueryString = "SELECT * FROM Win32_Printer \n\tWHERE Name = '" + sPrinterName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
                ManagementObjectSearcher oObjectSearcher = new ManagementObjectSearcher(oManagementScope, oSelectQuery);
                ManagementObjectCollection oObjectCollection = oObjectSearcher.Get();
                if (oObjectCollection.Count != 0)
                {
                    foreach (ManagementObject oItem in oObjectCollection)
                    {
                        // Passes newName as the single argument of the Win32_Printer RenamePrinter
                        // method; the method's result code is not checked.
                        oItem.InvokeMethod("RenamePrinter", new object[] { newName });
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occured at RenamePrinter : {0}", e.Message);
            }
        }
        /// <summary>
        /// Makes the first printer whose name matches the default through the Win32_Printer
        /// SetDefaultPrinter method. A missing printer does nothing, and WMI errors are not caught.
        /// </summary>
        public void SetDefaultPrinter(string sPrinterName)
        {
            oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
            oManagementScope.Connect();
            SelectQuery oSelectQuery = new SelectQuery();
            oSelectQuery.QueryString = "SELECT * FROM Win32_Printer WHERE Name = \n\t\t\t'" + sPrinterName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
            ManagementObjectSearcher oObjectSearcher = new ManagementObjectSearcher(oManagementScope, oSelectQuery);
            ManagementObjectCollection oObjectCollection = oObjectSearcher.Get();
            if (oObjectCollection.Count != 0)
            {
                foreach (ManagementObject oItem in oObjectCollection)
                {
                    // The method's result code is ignored, and the method returns after the first
                    // match.
                    oItem.InvokeMethod("SetDefaultPrinter", new object[] { sPrinterName });
                    return;
                }
            }
        }
        public void WritePrinterInfoToConsole(string sPrinterName)
        {
            // Has no try block, so scope, query and property-access errors reach the caller.
            oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
            oManagementScope.Connect();
            SelectQuery oSelectQuery = new SelectQuery();
            oSelectQuery.QueryString = "SELECT * FROM Win32_Printer \n\tWHERE Name = '" + sPrinterName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
            ManagementObjectSearcher oObjectSearcher = new ManagementObjectSearcher(oManagementScope, oSelectQuery);
            ManagementObjectCollection oObjectCollection = oObjectSearcher.Get();
            foreach (ManagementObject oItem in oObjectCollection)
            {
                // Each property is converted with ToString, so a printer whose property value is
                // null makes this line throw.
                Console.WriteLine("Name : " + oItem["Name"].ToString());
                Console.WriteLine("PortName : " + oItem["PortName"].ToString());
                Console.WriteLine("DriverName : " + oItem["DriverName"].ToString());
                Console.WriteLine("DeviceID : " + oItem["DeviceID"].ToString());
                Console.WriteLine("Shared : " + oItem["Shared"].ToString());
                Console.WriteLine("---------------------------------------------------------------");
            }
        }
        /// <summary>
        /// Lets query exceptions propagate instead of returning false.
        /// </summary>
        public bool IsPrinterInstalled(string sPrinterName)
        {
            oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
            oManagementScope.Connect();
            SelectQuery oSelectQuery = new SelectQuery();
            // Uses the same WQL escaping as the other name queries, so names containing
            // backslashes or quotes still match.
            oSelectQuery.QueryString = "SELECT * FROM Win32_Printer WHERE Name = '" + sPrinterName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
            ManagementObjectSearcher oObjectSearcher = new ManagementObjectSearcher(oManagementScope, oSelectQuery);
            ManagementObjectCollection oObjectCollection = oObjectSearcher.Get();
            return oObjectCollection.Count > 0;
        }
        /// <summary>
        /// Same find-first-and-delete pattern as DeletePrinter, applied to TCP/IP printer ports.
        /// </summary>
        public bool DeleteTCPIPPrinterPort(string sPortName)
        {
            try
            {
                oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
                oManagementScope.Connect();
                SelectQuery oSelectQuery = new SelectQuery();
                // Port names go through the same backslash and quote escaping.
                oSelectQuery.QueryString = "SELECT * FROM Win32_TCPIPPrinterPort WHERE Name = '" + sPortName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
                ManagementObjectSearcher oObjectSearcher = new ManagementObjectSearcher(oManagementScope, oSelectQuery);
                ManagementObjectCollection oObjectCollection = oObjectSearcher.Get();
                if (oObjectCollection.Count != 0)
                {
                    foreach (ManagementObject oItem in oObjectCollection)
                    {
                        // Deletes only the first matching port and reports true.
                        oItem.Delete();
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occured in DeleteTCPIPPrinterPort : {0}", e.Message);
            }
            return false;
        }

        /// <summary>
        /// Any exception is swallowed; the names added before the failure are returned, so a
        /// partial list is possible.
        /// </summary>
        public StringCollection GetPrintersCollection()
        {
            StringCollection collection = new StringCollection();
            string query = "SELECT * FROM Win32_Printer";
            try
            {
                // This searcher uses the default WMI scope, not the oManagementScope field.
                ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(query);
                ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
                foreach (ManagementObject managementObject in managementObjectCollection)
                {
                    collection.Add(managementObject.Properties["Name"].Value.ToString());
                }
            }
            catch (Exception) { }
            return collection;
        }

        /// <summary>
        /// Lists the titles of jobs queued on one printer. It reads every Win32_PrintJob and keeps
        /// the ones whose Name, which has the form "PrinterName, JobId", starts with the given
        /// printer.
        /// </summary>
        public StringCollection GetPrintJobsCollection(string printerName)
        {
            StringCollection collection = new StringCollection();
            string query = "SELECT * FROM Win32_PrintJob";

            ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                string name = managementObject.Properties["Name"].Value.ToString();
                char[] delimiters = new char[] { Convert.ToChar(@",") };
                // Index 0 is the printer part, e.g. "HP LaserJet, 12" gives "HP LaserJet".
                string str = name.Split(delimiters)[0];//split the name 
                string document = managementObject.Properties["Document"].Value.ToString();
                // The third argument true makes the comparison ignore case, so "hp laserjet" also
                // matches.
                if (string.Compare(str, printerName, true) == 0)
                {
                    collection.Add(document);
                }
            }
            return collection;
        }

        /// <summary>
        /// Finds the job by printer name and numeric ID, then calls the Win32_PrintJob Pause method
        /// on it. Returns false when no job matches. Exceptions are not caught.
        /// </summary>
        public bool PausePrintJob(string printerName, int printJobID)
        {
            bool flag = false;
            string query = "SELECT * FROM Win32_PrintJob";

            ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                string name = managementObject.Properties["Name"].Value.ToString();
                char[] delimiters = new char[] { Convert.ToChar(@",") };
                string pName = name.Split(delimiters)[0];//split the name 
                // Convert.ToInt32 tolerates the space after the comma, so " 12" becomes 12; the ID
                // is parsed for every job, even those on other printers.
                int pJobID = Convert.ToInt32(name.Split(delimiters)[1]);//split the name to find ID
                string document = managementObject.Properties["Document"].Value.ToString();
                if (string.Compare(pName, printerName, true) == 0)
                {
                    if (pJobID == printJobID)
                    {
                        // The result code of Pause is not examined; true only means a matching job
                        // was found.
                        managementObject.InvokeMethod("Pause", null);
                        flag = true;
                        // Stops at the first matching job, since a printer name plus a job ID
                        // picks out a single job.
                        break;
                    }
                }
            }
            return flag;
        }
        /// <summary>
        /// Mirror of PausePrintJob that calls Win32_PrintJob Resume on the first matching job.
        /// </summary>
        public bool ResumePrintJob(string printerName, int printJobID)
        {
            bool flag = false;
            string query = "SELECT * FROM Win32_PrintJob";
            ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                string name = managementObject.Properties["Name"].Value.ToString();
                char[] delimiters = new char[] { Convert.ToChar(@",") };
                string pName = name.Split(delimiters)[0];//split the name 
                // The ID is parsed the same way as in PausePrintJob: the text after the first
                // comma.
                int pJobID = Convert.ToInt32(name.Split(delimiters)[1]);//split the name to find ID
                string document = managementObject.Properties["Document"].Value.ToString();
                if (string.Compare(pName, printerName, true) == 0)
                {
                    if (pJobID == printJobID)
                    {
                        // Resume's return code is likewise ignored.
                        managementObject.InvokeMethod("Resume", null);
                        flag = true;
                        break;
                    }
                }
            }
            return flag;
        }
        /// <summary>
        /// Cancels one job by deleting its Win32_PrintJob instance. Returns false when no job
        /// matches the printer and ID.
        /// </summary>
        public bool CancelPrintJob(string printerName, int printJobID)
        {
            bool flag = false;
            string query = "SELECT * FROM Win32_PrintJob";
            ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
            foreach (ManagementObject managementObject in managementObjectCollection)
            {
                string name = managementObject.Properties["Name"].Value.ToString();
                char[] delimiters = new char[] { Convert.ToChar(@",") };
                string pName = name.Split(delimiters)[0];//split the name 
                int pJobID = Convert.ToInt32(name.Split(delimiters)[1]);//split the name to find ID
                string document = managementObject.Properties["Document"].Value.ToString();

                if (string.Compare(pName, printerName, true) == 0)
                {
                    if (pJobID == printJobID)
                    {
                        // Deleting the WMI instance removes the job from the queue.
                        managementObject.Delete();
                        flag = true;
                        break;
                    }
                }
            }
            return flag;
        }
        /// <summary>
        /// Deletes every job whose printer part matches, ignoring case. True means the loop
        /// finished, including when no job matched. Any exception returns false, and jobs deleted
        /// before the error stay deleted.
        /// </summary>
        public bool CancelAllPrintJobs(string printerName)
        {
            try
            {
                string query = "SELECT * FROM Win32_PrintJob";

                ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(query);
                ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
                foreach (ManagementObject managementObject in managementObjectCollection)
                {
                    string name = managementObject.Properties["Name"].Value.ToString();
                    char[] delimiters = new char[] { Convert.ToChar(@",") };
                    string pName = name.Split(delimiters)[0];//split the name 
                    // Jobs are parsed the same way as in the single-job methods, so any row that
                    // fails to parse makes the whole call return false.
                    int pJobID = Convert.ToInt32(name.Split(delimiters)[1]);//split the name to find ID
                    string document = managementObject.Properties["Document"].Value.ToString();
                    if (string.Compare(pName, printerName, true) == 0)
                    {
                        // Unlike CancelPrintJob, there is no break here, so all matching jobs are
                        // removed.
                        managementObject.Delete();
                    }
                }
            }
            catch (Exception) { return false; }
            return true;
        }


    }
}
