using System;
using System.ComponentModel;

using System.Windows.Forms.Design;

namespace FenleLio.Framework.Client.Winforms
{
    /// <summary>
    /// Chooses an open or save dialog, filter, title and multiselect from string-semantic hints on
    /// the edited property.
    /// </summary>
    class FileNameEditor  : System.Windows.Forms.Design.FileNameEditor
    {
        private System.Windows.Forms.FileDialog fileDialog;


        /// <summary>
        /// Edits the specified object's value using the editor style indicated by the <see cref="M:System.Drawing.Design.UITypeEditor.GetEditStyle"/> method.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
        /// <param name="provider">An <see cref="T:System.IServiceProvider"/> that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>
        /// The new value of the object. If the value of the object has not changed, this should return the same object it was passed.
        /// </returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context, provider or instance there are no property hints to read, so the
            // base editor handles it.
            if (context == null || provider == null || context.Instance == null)
            {
                return base.EditValue(context, provider, value);
            }

            bool isMultiselect = false;
            string title = string.Format("Select {0}",context.PropertyDescriptor.DisplayName);

            // With no hint attribute, a plain open dialog titled from the property's display name
            // is used.
            StringSemanticAttribute att = context.PropertyDescriptor.Attributes[typeof(StringSemanticAttribute)] as StringSemanticAttribute;

            if (att != null)
            {
                // Only an exact, case-sensitive "Save" picks the save dialog; any other value
                // opens files.
                if (att.AuxiliaryInformation.ContainsKey("Operation") && att.AuxiliaryInformation["Operation"] == "Save")
                {
                    // Save requested
                    fileDialog = new System.Windows.Forms.SaveFileDialog();
                }
                else
                {
                    // Open 
                    fileDialog = new System.Windows.Forms.OpenFileDialog();
                    // An unparsable "Multiselect" value leaves isMultiselect false, so a single
                    // file name is returned.
                    if (att.AuxiliaryInformation.ContainsKey("Multiselect") && bool.TryParse(att.AuxiliaryInformation["Multiselect"], out isMultiselect))
                    {
                        (fileDialog as System.Windows.Forms.OpenFileDialog).Multiselect = isMultiselect;
                    }
                }

                if (att.AuxiliaryInformation.ContainsKey("Filter"))
                {
                    fileDialog.Filter = att.AuxiliaryInformation["Filter"];
                }

                if (att.AuxiliaryInformation.ContainsKey("Title"))
                {
                    fileDialog.Title = att.AuxiliaryInformation["Title"];
                }
                else
                {
                    fileDialog.Title = title;
                }
            }
            else
            {
                fileDialog = new System.Windows.Forms.OpenFileDialog();
                fileDialog.Title = title;
            }

            // A non-string value leaves the dialog's file name unset.
            if (value is string)
            {
                fileDialog.FileName = (string)value;
            }

            // On cancel the original value is returned unchanged.
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (isMultiselect)
                {
                    // With multiselect the result is a string array rather than a string, so the
                    // property must accept that type.
                    value = fileDialog.FileNames;
                }
                else
                {
                    value = fileDialog.FileName;
                }
            }

            fileDialog.Dispose();
            return value;
        }

    }
}
