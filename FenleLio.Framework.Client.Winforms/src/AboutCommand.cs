/*
 * Builds a plain-text report of the product name and version, the runtime version and each
 * assembly loaded in the current application domain. It shows the report in an About dialog owned
 * by the main form or writes it to the context's message service, and returns the text in both
 * cases.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using FenleLio.Framework.Client.Winforms.Controls;

namespace FenleLio.Framework.Client.Winforms
{
    public class AboutCommand : CommandBase
    {
        public AboutCommand()
        {
        }

        override public object Execute()
        {
            if (!this.IsInitialized)
            {
                throw new InvalidOperationException("Cannot execute an uninitialized command.");
            }

            StringBuilder info = new StringBuilder();
                    info.Append(string.Format("{0}, Version {1}", Application.ProductName, Application.ProductVersion));
            info.Append("\n");
            info.AppendLine(string.Format("\nFramework version: {0}\n", Environment.Version.ToString()));
            info.Append("\nThe following assemblies (file version) are loaded:");
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                string title = assembly.GetName().Name;
                var fileVersion = assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), true);
                // Each entry reads "name - assembly version, (file version location)". The file
                // version falls back to "unknown" when the attribute is absent, and dynamic
                // assemblies, which have no file location, show <Dynamic> in place of a path.
                info.AppendFormat("\n{0} - {1}, ({2} {3})", title, assembly.GetName().Version, (fileVersion != null && fileVersion.Length > 0) ? ((AssemblyFileVersionAttribute)fileVersion[0]).Version : "unknown", assembly.IsDynamic ? "<Dynamic>" : assembly.Location);
            }

            // The dialog path casts the context to the main form, so it is taken only in a Windows
            // host with forms enabled; every other case writes the report through
            // IMessageServiceProvider.
            if (this._context.IsWindowsHost() && this.UseForms == true)
            {
                string titleText = ((frmMain) this._context as Form).Text;
                frmAbout frm = new frmAbout();
                frm.Text = "About " + titleText;
                frm.Info = info.ToString();
                frm.ShowDialog((frmMain)this._context);
            }
            else
            {
                ((IMessageServiceProvider)this._context).WriteLine(info.ToString());
            }

            return info.ToString();
        }
    }
}
