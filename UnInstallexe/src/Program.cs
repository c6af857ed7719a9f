/*
 * Starts the system msiexec to uninstall one Windows Installer product by its product code.
 */
using System;

namespace UnInstallexe
{
    class Program
    {
     static void Main(string[] args)
        {
             // /x removes the product and /qr shows reduced UI; Main exits without waiting for
             // msiexec.
             System.Diagnostics.Process.Start(Environment.SystemDirectory + "\\" + "msiexec.exe", "/x {94E2AD4F-3BA6-4142-A740-C31DEDCF5054} /qr");
        }
    }
}
