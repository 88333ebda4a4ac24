/*
 * Finds the help content manager through the registry and starts it with fixed catalog, locale,
 * wait and vendor options, followed by the caller's arguments. Main checks that arguments were
 * given, reads AppRoot from the native or the Wow6432Node registry key, builds the command line,
 * then starts the process without waiting for it to exit.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;

namespace InstallHelp {
    class Program {
        static void Main(string[] args) {
            if (args == null || args.Length < 1) {
                Console.Error.WriteLine("Syntax: InstallHelp2 args-for-HlpCtntMgr...\n  the arguments are appended to: /catalogName VisualStudio11 /locale en-US /wait 60 /vendor \"Sample Vendor\" ");
                Console.Error.WriteLine("  Example: InstallHelp2.exe /operation install /sourceURI \"C:\\Users\\MYACCOUNTNAME\\My Documents\\GoWPF 9.8.7.6\\docs\\helpcontentsetup.msha\"");
                return;
            }
            try {
            // The Wow6432Node path is tried only when the native key is absent.
            RegistryKey h = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Help\\v2.0");
            if (h == null) {
              h = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Microsoft\\Help\\v2.0");
            }
            if (h != null) {
                string p = h.GetValue("AppRoot") as string;
                // A missing or empty AppRoot falls through without any message.
                if (p != null && p.Length > 0) {
                    // Adds a backslash only when it is missing, so C:\Help and C:\Help\ both give
                    // C:\Help\HlpCtntMgr.exe.
                    if (p[p.Length-1] != '\\') p += "\\";
                    string exeFile = p + "HlpCtntMgr.exe";
                    string args0 = "/catalogName VisualStudio11 /locale en-US /wait 60 /vendor \"Sample Vendor\" ";
                    foreach (string s in args) {
                        // Quoting keeps a path such as My Documents as one argument.
                        if (s.Contains(" ")) {
                            args0 = args0 + "\"" + s + "\" ";
                        } else { 
                            args0 = args0 + s + " ";
                        }
                    }
                    Console.Error.WriteLine("starting " + exeFile + " " + args0);
                    try {
                        Process.Start(exeFile, args0);
                    } catch(Exception ex) {
                        Console.Error.WriteLine(ex.ToString());
                    }
                    return;
                }
            } else {
                Console.Error.WriteLine("Registry key HKLM/SOFTWARE/Microsoft/Help/v2.0 not found");
            }
            } catch(Exception exc) {
                Console.Error.WriteLine(exc.ToString());
            }
        }
    }
}
