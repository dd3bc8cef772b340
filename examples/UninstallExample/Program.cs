using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

namespace UninstallExample
{
    /// <summary>
    /// Does an installer host's part on uninstall: loads the assembly, creates each
    /// [RunInstaller(true)] Installer in it and calls Uninstall with an empty saved state.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Assembly assembly = Assembly.LoadFrom(args.Length > 0 ? args[0] : "UninstallHelper.dll");
            foreach (Type type in assembly.GetTypes())
            {
                RunInstallerAttribute runInstaller = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (runInstaller != null && runInstaller.RunInstaller && typeof(Installer).IsAssignableFrom(type))
                {
                    ((Installer)Activator.CreateInstance(type)).Uninstall(new Hashtable());
                    Console.WriteLine("Uninstalled " + type.FullName);
                }
            }
        }
    }
}
