using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    // Runs the built RegisterTypes.exe under Mono on a LonWorks folder and a Mono registry folder
    // made for each test, as the README's start command does.
    public class RegisterTypesTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own root, so the catalog and registry are never shared between tests.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "regtypes-" + Guid.NewGuid().ToString("N"));
        private string TypesDir => Path.Combine(root, "LonWorks", "Types");
        private string CatalogFile => Path.Combine(TypesDir, "LdrfCatalog.txt");

        public RegisterTypesTests()
        {
            // reg adds this User\Quark folder to the catalog, so it has to exist first.
            Directory.CreateDirectory(Path.Combine(TypesDir, "User", "Quark"));
            Directory.CreateDirectory(Path.Combine(root, "registry"));
            // A Windows disk is case-insensitive: Program reads both "types" and "Types".
            Process.Start("ln", "-s Types \"" + Path.Combine(root, "LonWorks", "types") + "\"").WaitForExit();
            // Program finds the LonWorks folder through this registry value.
            SetLonWorksPath(Path.Combine(root, "LonWorks"));
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private void SetLonWorksPath(string path)
        {
            // This is the layout of Mono's file-based registry, which MONO_REGISTRY_PATH points at
            // below.
            var key = Path.Combine(root, "registry", "LocalMachine", "software", "lonworks");
            Directory.CreateDirectory(key);
            File.WriteAllText(Path.Combine(key, "values.xml"),
                "<values>\n<value name=\"LonWorks Path\" type=\"string\">" + path + "</value>\n</values>\n");
        }

        private string Run(string args, string input = "")
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RegisterTypes.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // MONO_IOMAP=all lets the Windows-style backslash and mixed-case paths resolve on this
            // file system.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(root, "registry");
            using (var p = Process.Start(info))
            {
                // Input is written and stdin closed first, so a "Press any key" wait reads it and
                // returns instead of blocking.
                p.StandardInput.Write(input);
                p.StandardInput.Close();
                // Reading all of stdout before waiting keeps a full pipe from stalling the
                // process.
                var output = p.StandardOutput.ReadToEnd();
                // A hang fails the test after 60 seconds instead of stalling the run.
                Assert.True(p.WaitForExit(60000));
                return output;
            }
        }

        private void WriteStandardTyp(string version)
        {
            // Program reads the data version from the second line and requires 14 or greater.
            File.WriteAllText(Path.Combine(TypesDir, "STANDARD.TYP"), "LonMark Standard Types\r\nData Version " + version + "\r\n");
        }

        [Fact]
        public void Reg_AddsTheQuarkFolderToTheCatalogAndExits()
        {
            WriteStandardTyp("14");
            var output = Run("reg");
            Assert.Contains("Version 14 or greater", output);
            Assert.DoesNotContain("Press any key", output);
            var lines = File.ReadAllLines(CatalogFile);
            Assert.Single(lines);
            // Catalog lines use backslashes and end with a separator.
            Assert.EndsWith("Types\\User\\Quark\\", lines[0]);
        }

        [Fact]
        public void Dereg_RemovesTheQuarkFolderAndKeepsTheOthers()
        {
            WriteStandardTyp("14");
            Run("reg");
            // A foreign entry checks that dereg removes only the Quark line.
            File.AppendAllText(CatalogFile, "Other\\Folder\n");
            var output = Run("dereg");
            Assert.DoesNotContain("Press any key", output);
            Assert.Equal(new[] { "Other\\Folder" }, File.ReadAllLines(CatalogFile));
        }

        [Fact]
        public void Reg_WithTypesOlderThan14_AsksForTheInstallerAndWaitsForAKey()
        {
            WriteStandardTyp("13");
            var output = Run("reg", "x");
            Assert.Contains("You MUST install LonMark types version 14 prior to using the plugin.", output);
            Assert.Contains("Press any key to continue", output);
            // With version 13, no catalog is written.
            Assert.False(File.Exists(CatalogFile));
        }

        [Fact]
        public void Dereg_WithNoTypesFolder_PrintsTheCatalogErrorAndWaitsForAKey()
        {
            // Points the LonWorks path at a folder that has no Types folder.
            SetLonWorksPath(Path.Combine(root, "missing"));
            var output = Run("dereg", "x");
            Assert.Contains("does not exist", output);
            Assert.Contains("Press any key to continue", output);
        }

        [Fact]
        public void NoArgument_WaitsForAKey()
        {
            Assert.Contains("Press any key to continue", Run("", "x"));
        }
    }
}
