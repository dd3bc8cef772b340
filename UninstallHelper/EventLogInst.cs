/*
 * Removes the named event log during uninstall, if present, before running the base uninstall.
 */
using System.Configuration.Install;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections;

namespace UninstallHelper{

    [RunInstaller(true)]
    public class EventLogInst : Installer{
        public EventLogInst(){
        }

        public override void Uninstall(IDictionary savedState){

            // Deleting a missing log throws, so this check lets uninstall proceed when the log was
            // never created.
            if (EventLog.Exists("SQL Decryptor 3.0"))
            {
                EventLog.Delete("SQL Decryptor 3.0");
            }
            base.Uninstall(savedState);
        }
    }
}
