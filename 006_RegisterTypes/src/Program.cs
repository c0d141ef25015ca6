/*
 * Adds the User\Quark folder to the LonWorks type catalog, or removes it, depending on whether the
 * first argument is "reg" or "dereg" in any letter case. Main first reads the install path from
 * the registry into static fields that the other methods share, so GetLocation must run before
 * them. For "reg", TestVersion checks the data version in STANDARD.TYP before Register runs. On
 * success outside a debugger the program exits at once; otherwise it waits for a key.
 */
using System;
using System.IO;
using LCADRF32Lib;
using Microsoft.Win32;

namespace RegisterTypes
{
    class Program
    {
        private static string InstallPathXp32Bit;
        private static string TypesPath;
        private static string QuarkPath;
        static void Main(string[] args)
        {
            // Under a debugger the arguments are replaced with "reg", so registration runs without
            // having to set them.
            if (System.Diagnostics.Debugger.IsAttached)
                args = new[] { "reg" };
            if (args.Length == 0)
                goto Done;
            if (!GetLocation())
                goto Done;
            // A failed version check skips registration entirely and goes straight to the key
            // prompt.
            if (args[0].ToLower() == "reg")
                if (!TestVersion()) goto Done;

            if (args[0].ToLower() == "reg")
            {
                if (Register())
                {
                    if (!System.Diagnostics.Debugger.IsAttached)
                        return;
                }
            }
            else if (args[0].ToLower() == "dereg")
            {
                if (DeRegister())
                {
                    if (!System.Diagnostics.Debugger.IsAttached)
                        return;
                }
            }
            Done:
            Console.WriteLine("Press any key to continue");
            Console.ReadKey();
        }
        /// <summary>
        /// Only an exception here returns false, so a missing registry value still lets Main
        /// continue with paths built from it.
        /// </summary>
        private static bool GetLocation()
        {
            try
            {
                InstallPathXp32Bit = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\LonWorks", "LonWorks Path", null);
                TypesPath = InstallPathXp32Bit + "\\Types\\";
                QuarkPath = TypesPath+ "User\\Quark\\";
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return false;
        }
        private static bool DeRegister()
        {
            try
            {
                var catalog = new LdrfCatalog();
                // The id from OpenCatalog identifies the catalog in each later call, and
                // CatalogRefresh runs after the directory change and before CloseCatalog.
                catalog.OpenCatalog(TypesPath, 0, out int catalogid);
                catalog.CatalogRmvDir(catalogid, QuarkPath);
                catalog.CatalogRefresh(catalogid);
                catalog.CloseCatalog(catalogid);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return false;
        }
        private static bool Register()
        {
            try
            {
                var catalog = new LdrfCatalog();
                catalog.OpenCatalog(TypesPath, 0, out int catalogid);
                catalog.CatalogAddDir(catalogid, QuarkPath);
                catalog.CatalogRefresh(catalogid);
                catalog.CloseCatalog(catalogid);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return false;
        }
        private static bool TestVersion()
        {
            try
            {
                if (new FileInfo(InstallPathXp32Bit + "\\types\\STANDARD.TYP").Exists)
                {
                    string text = System.IO.File.ReadAllText(TypesPath + "STANDARD.TYP");
                    // The phrase "data version " is 13 characters long, so index + 13 points at
                    // the first two characters after it.
                    var index = text.ToLower().IndexOf("data version ");
                    // For example, "Data Version 14.00" yields "14", which is 14 and above 13, so
                    // the check passes. A missing phrase or non-numeric text throws and falls
                    // through to the final message.
                    if (Convert.ToDouble(text.Substring(index + 13, 2)) > 13)
                    {
                        Console.WriteLine("Version 14 or greater");
                        return true;
                    }
                    else
                    {
                        Console.WriteLine("You MUST install LonMark types version 14 prior to using the plugin. I will invoke the installer.");
                        var locaton = System.Reflection.Assembly.GetExecutingAssembly().Location;
                        // The length arithmetic reduces to LastIndexOf, so "C:\app\x.exe" gives
                        // "C:\app", and the installer name is appended to that folder.
                        var f = new FileInfo(locaton.Substring(0, locaton.Length - (locaton.Length - locaton.LastIndexOf("\\"))) + "\\LonMarkResourceFiles1400.exe");
                        if (f.Exists)
                        {
                            try
                            {
                                System.Diagnostics.Process.Start(f.FullName);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message);
                                return false;
                            }
                            // Process.Start does not wait for the installer, so Register runs
                            // right after launching it.
                            return true; 
                        }
                    }
                }
                 
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);

            }
            // This message is reached when STANDARD.TYP is absent, when the installer file is
            // missing, or after any caught exception.
            Console.WriteLine("You MUST install LonMark types version 14 prior to using the plugin.");
            return false;
        }
    }
}
