/*
 * Copies every .dll and .xml file from a "lib" folder into a "bin" subfolder of each project
 * folder under "samples" and "samplesvb". If the first command-line argument is DELETE, in any
 * letter case, it removes those bin folders instead. All three folders sit beside the directory
 * that holds the running assembly, under its parent. Most errors are printed to the console, and
 * work goes on with the next file list or folder.
 */
using System;
using System.IO;
using System.Reflection;

namespace CopySampleBins
{
	class CopySampleBins
	{
		[STAThread]
        static void Main(string[] args)
        {
            bool copy = true;
            // Element 0 is the program itself, so cmds[1] is the first real argument, and ToUpper
            // makes the match case-insensitive.
            string[] cmds = Environment.GetCommandLineArgs();

            if ( (cmds.Length > 1) && (cmds[1].ToUpper() == "DELETE") )
            {
                copy = false;
            }

            // Find the source and destination directories.
            string sPath = Assembly.GetExecutingAssembly().Location;
            string sFile = Path.GetFileName(sPath);
            // Cuts off the file name and the separator before it, for example "C:\a\tools\x.exe"
            // (16 chars) minus "x.exe" (5) minus 1 leaves "C:\a\tools".
            string sFolder = sPath.Substring(0, sPath.Length - sFile.Length - 1);
            string sParent = null;
            try
            {
                // GetParent returns null for a root folder, so FullName would throw there and the
                // program stops after printing the error.
                sParent = Directory.GetParent(sFolder).FullName;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.ToString());
                return;
            }
            string sFrom = sParent + Path.DirectorySeparatorChar + "lib";
            string sTo = sParent + Path.DirectorySeparatorChar + "samples";
            string sVBTo = sParent + Path.DirectorySeparatorChar + "samplesvb";

            if (copy)
            {
                // The same lib files go to both trees, and each call returns quietly if either
                // folder is missing.
                CopyBins(sFrom, sTo);
                CopyBins(sFrom, sVBTo);
            }
            else
            {
                DeleteBins(sTo);
                DeleteBins(sVBTo);
            }

        }
        
        private static void CopyBins(string lib, string samples)
        {
            if (!Directory.Exists(lib))
            {
                return;
            }

            if (!Directory.Exists(samples))
            {
                return;
            }

            // Only immediate subfolders are used, and each gets its own bin.
            string[] sDirs = Directory.GetDirectories(samples);

            foreach (string dir in sDirs)
            {
                string target = dir + Path.DirectorySeparatorChar + "bin";
                try
                {
                    Directory.CreateDirectory(target);
                }
                catch (System.Exception e)
                {
                    Console.WriteLine(e.ToString());
                    // Proceed with the next folder.
                    continue;
                }

                // Copy the dlls.
                string[] bins = Directory.GetFiles(lib, "*.dll");
                foreach (string bin in bins)
                {
                    try
                    {
                        // Overwrite is on, so a rerun replaces older copies, and a failure skips
                        // the remaining dlls, but the xml pass below still runs.
                        File.Copy(bin, target + Path.DirectorySeparatorChar + Path.GetFileName(bin), true);
                    }
                    catch (System.Exception e)
                    {
                        Console.WriteLine(e.ToString());
                        // Skip the rest of the files.
                        break;
                    }
                }

                // Copy the xmls.
                string[] xmls = Directory.GetFiles(lib, "*.xml");
                foreach (string xml in xmls)
                {
                    try
                    {
                        File.Copy(xml, target + Path.DirectorySeparatorChar + Path.GetFileName(xml), true);
                    }
                    catch (System.Exception e)
                    {
                        Console.WriteLine(e.ToString());
                        // Skip the rest of the files.
                        break;
                    }
                }
            }

        }

        private static void DeleteBins(string samples)
        {
            if (!Directory.Exists(samples))
                return;

            string[] dirs = Directory.GetDirectories(samples);

            foreach (string dir in dirs)
            {
                string target = dir + Path.DirectorySeparatorChar + "bin";
                try
                {
                    // Recursive delete removes the bin contents too, and a folder with no bin
                    // throws, which is only printed.
                    Directory.Delete(target, true);
                }
                catch (System.Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
        }
		
		/// <summary>
		/// Main uses only static members, so it never creates an instance.
		/// </summary>
		public CopySampleBins()
		{
		}
	}
}
