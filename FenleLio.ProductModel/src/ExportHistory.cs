/*
 * Turns a history's recorded variables into a per-name dictionary or into exportable text. Export
 * writes the history name, a row of quoted names, two unit rows and then one row per record,
 * converting state-variable values out of SI. ExportOldFormat writes only a caption, the names and
 * the raw values. For Tecplot, both methods first write the text built by BuildTecplotFile to the
 * file and then still build their delimited text. Each pass over the descriptor or the records
 * runs under its own lock on SyncRoot, so the history can change between passes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    public static class ExportHistory
    {
        /// <summary>
        /// Builds one value list per distinct variable name, in record order, and keeps only the
        /// first column that carries each name. For example, names [t, x, t] give duplicate index
        /// {2}, so the record [0.0, 1.5, 9.9] adds 0.0 to t and 1.5 to x and drops 9.9.
        /// </summary>
        public static IDictionary<string, IList<double>> HistoryToDictionary(IHistory history)
        {
            Dictionary<string, IList<double>> dict = new Dictionary<string, IList<double>>();
            //We must add all the names as "keys" for the dictionary
            //Some duplicates are present
            IList<int> duplicateIndices = new List<int>();
            
            //Read through the lists
            lock (history.SyncRoot)
            {
                // Counts every descriptor, duplicates included, so that i matches a value's
                // position inside each record.
                int i = 0;
                foreach (IVariableDescriptor desc in history.RecordDescriptor)
                {
                    if (!dict.ContainsKey(desc.Name))
                    {
                        dict.Add(desc.Name, new List<double>());
                    }
                    else
                    {
                        duplicateIndices.Add(i);
                    }
                    i++;
                }
            }


            int recordCount = 0;
            lock (history.SyncRoot)
            {
                foreach (IRecord<double> record in history)
                {
                    int j = 0;
                    foreach (double item in record)
                    {
                        // j is the value's column; duplicateIndices.Contains is a linear scan of
                        // the skipped positions for each value.
                        if (!duplicateIndices.Contains(j))
                        {
                            // The name is found by position, so value j is filed under descriptor
                            // j's name, which is the first column with that name.
                            string name = history.RecordDescriptor[j].Name;
                            dict[name].Add(item);
                        }

                        j++;
                    }
                    recordCount++;
                }

            }

            return dict;
        }

        /// <summary>
        /// The separator follows each field, including the last one in a row, so every row ends
        /// with a separator. Non-state variables get "-" in both unit rows and are written as raw
        /// values. The builder is returned for every export type.
        /// </summary>
        public static StringBuilder Export(IHistory history, ExportType exportType, string file, string title)
        {
            // Tab for clipboard and Excel, comma for CSV; for Tecplot and any other type the
            // separator stays empty.
            string separator = String.Empty;
            switch (exportType)
            {
                case ExportType.ToClipBoard:
                    separator = "\t";
                    break;
                case ExportType.ToCSV:
                    separator = ",";
                    break;
                case ExportType.ToTecplot:
                    // The Tecplot file is complete at this point; the final switch stores the
                    // delimited text nowhere for this type.
                    File.WriteAllText(file, BuildTecplotFile(history, title).ToString());
                    break;
                case ExportType.ToExcel:
                    separator = "\t";
                    break;
                default:
                    break;
            }

            IHistory hist = history;
            // This is only an initial capacity of 80 characters plus 16 per record for each
            // variable. For example, 3 variables and 100 records reserve 3 × (80 + 1600) = 5040
            // characters, and the builder grows past that if needed.
            StringBuilder sb = new StringBuilder(hist.RecordDescriptor.Count * (80 + (hist.Count * 16)));
            // top line is the history name
            sb.AppendLine(hist.RecordDescriptor.Name);
            // name line is variable name
            lock (hist.SyncRoot)
            {
                foreach (IVariableDescriptor var in hist.RecordDescriptor)
                {
                    sb.AppendFormat("\"{0}\"{1}", var.Name, separator);
                }
            }
            sb.AppendLine();


            // now units for scalar variables
            UnitScaleManager man = UnitScaleManager.Current;
            lock (hist.SyncRoot)
            {
                foreach (IVariableDescriptor var in hist.RecordDescriptor)
                {
                    IStateVariableDescriptor sVar = var as IStateVariableDescriptor;
                    if (sVar != null)
                    {
                        // The first unit row holds the dimension name, the default unit system
                        // name and the displayed abbreviation, e.g. "Length SI.m" in the form
                        // "{dimension} {system}.{abbreviation}".
                        sb.AppendFormat("\"{0} {1}.{2}\"{3}", sVar.UnitsAttribute.DimensionName, man.DefaultSystemName, man.GetDisplayedUnitAbbreviation(sVar.UnitsAttribute, 0.0), separator);
                    }
                    else
                    {
                        sb.AppendFormat("\"-\"{0}", separator);
                    }
                }
            }
            sb.AppendLine();


            lock (hist.SyncRoot)
            {
                foreach (IVariableDescriptor var in hist.RecordDescriptor)
                {
                    IStateVariableDescriptor sVar = var as IStateVariableDescriptor;
                    if (sVar != null)
                    {
                        // The second unit row holds only the abbreviation, in the same column
                        // order as the names.
                        sb.AppendFormat("\"{0}\"{1}", man.GetDisplayedUnitAbbreviation(sVar.UnitsAttribute, 0.0), separator);
                    }
                    else
                    {
                        sb.AppendFormat("\"-\"{0}", separator);
                    }
                }
            }
            sb.AppendLine();

            // history records
            lock (hist.SyncRoot)
            {
                foreach (IRecord<double> rec in hist)
                {
                    for (int i = 0; i < rec.Count; i++)
                    {
                        double val = rec[i];
                        // Descriptor i gives the units for value i, so the conversions follow the
                        // same columns as the header rows.
                        IStateVariableDescriptor sVar = hist.RecordDescriptor[i] as IStateVariableDescriptor;
                        if (sVar != null)
                        {
                            // Selects the unit definition for the dimension and discards its out
                            // value, then converts the SI value into that unit so the data matches
                            // the abbreviations in the header.
                            sb.AppendFormat("{0}{1}", man.SelectUnitDefinition(sVar.UnitsAttribute.DimensionName, 0.0, out double _).ConvertFromSI(val), separator);
                        }
                        else
                        {
                            sb.AppendFormat("{0}{1}", val, separator);
                        }
                    }
                    sb.AppendLine();
                }
            }

            // store it to the file
            switch (exportType)
            {
                case ExportType.ToClipBoard:
                    // Clipboard.SetText is a Windows Forms call and needs a single-threaded
                    // apartment thread.
                    Clipboard.SetText(sb.ToString());
                    break;
                case ExportType.ToCSV:
                case ExportType.ToExcel:
                    // File.WriteAllText creates the file or replaces its contents.
                    File.WriteAllText(file, sb.ToString());
                    break;
                default:
                    break;
            }
            return sb;
        }

        // Legacy history exporter, no longer guaranteed to work
        public static StringBuilder ExportOldFormat(IHistory history, ExportType exportType, string file, string title)
        {

            // Same separator choice and same Tecplot file write as in Export.
            string separator = String.Empty;
            switch (exportType)
            {
                case ExportType.ToClipBoard:
                    separator = "\t";
                    break;
                case ExportType.ToCSV:
                    separator = ",";
                    break;
                case ExportType.ToTecplot:
                    File.WriteAllText(file, BuildTecplotFile(history, title).ToString());
                    break;
                case ExportType.ToExcel:
                    separator = "\t";
                    break;
                default:
                    break;
            }

            IHistory hist = history;
            StringBuilder sb = new StringBuilder(hist.RecordDescriptor.Count * (80 + (hist.Count * 16)));
            // A fixed caption line comes before the history name in this format.
            sb.AppendLine("Bodies/Ship Concept");
            // top line is the history name
            sb.AppendLine(hist.RecordDescriptor.Name);
            // name line is variable name
            lock (hist.SyncRoot)
            {
                foreach (IVariableDescriptor var in hist.RecordDescriptor)
                {
                    sb.AppendFormat("\"{0}\"{1}", var.Name, separator);
                }
            }
            sb.AppendLine();

            // history records
            lock (hist.SyncRoot)
            {
                foreach (IRecord<double> rec in hist)
                {
                    for (int i = 0; i < rec.Count; i++)
                    {
                        double val = rec[i];
                        // Values are written as stored, with no unit conversion and no unit rows.
                        sb.AppendFormat("{0}{1}", val, separator);
                    }
                    sb.AppendLine();
                }
            }

            // store it to the file
            switch (exportType)
            {
                case ExportType.ToClipBoard:
                    Clipboard.SetText(sb.ToString());
                    break;
                case ExportType.ToCSV:
                case ExportType.ToExcel:
                    File.WriteAllText(file, sb.ToString());
                    break;
                default:
                    break;
            }
            return sb;
        }

        private static StringBuilder BuildTecplotFile(IHistory hist, string title)
        {
            StringBuilder tecSbVariables = new StringBuilder(hist.RecordDescriptor.Count * (80 + (hist.Count * 16)));
            // A null title leaves out the TITLE line entirely.
            if (title != null)
            {
                tecSbVariables.AppendFormat("TITLE = \"{0}, {1}\"\n", title, hist.RecordDescriptor.Name);
            }
            // top line is the variable
            tecSbVariables.Append("VARIABLES = ");
            // remove duplicates
            IList<int> duplicateIndices = new List<int>();
            lock (hist.SyncRoot)
            {
                int i = 0;
                IList<string> names = new List<string>();
                foreach (IVariableDescriptor var in hist.RecordDescriptor)
                {
                    
                    if (!names.Contains(var.Name))
                    {
                        tecSbVariables.AppendFormat("\"{0}\" ", var.Name);
                        names.Add(var.Name);
                    }
                    else
                    {
                        // i counts every descriptor, so these indices match the value positions
                        // inside records.
                        duplicateIndices.Add(i);
                    }
                    i++;
                }
            }
            tecSbVariables.AppendLine();
            // now units for scalar variables
            UnitScaleManager man = UnitScaleManager.Current;
            lock (hist.SyncRoot)
            {
                int i = 0;
                // With names [t, x, t] where only x has units, t takes number 1 and gets no entry,
                // x gets "VARAUXDATA 2 Units=...", and the second t is skipped without advancing
                // count.
                int count = 1;
                foreach (IVariableDescriptor var in hist.RecordDescriptor)
                {
                    if (!duplicateIndices.Contains(i))
                    {
                        // Auxiliary data is numbered from 1 over the kept variables only, so the
                        // numbers follow the de-duplicated VARIABLES list; an entry is written only
                        // for a state variable, the one kind that has units.
                        IStateVariableDescriptor sVar = var as IStateVariableDescriptor;
                        if (sVar != null)
                        {
                            tecSbVariables.AppendFormat("VARAUXDATA {0} Units=\"{1}\" ", count, man.GetDisplayedUnitAbbreviation(sVar.UnitsAttribute, 0.0));
                        }
                        count++;
                    }
                    i++;
                }
            }
            tecSbVariables.AppendLine();
            // we do this dang-blasted in inefficient way to count the records
            StringBuilder tecSbData = new StringBuilder(hist.RecordDescriptor.Count * (80 + (hist.Count * 16)));
            int recordCount = 0;
            lock (hist.SyncRoot)
            {
                foreach (IRecord<double> rec in hist)
                {
                    int i = 0;
                    foreach (double val in rec)
                    {
                        // Duplicate columns are skipped here too, so each row has exactly as many
                        // values as there are names in VARIABLES.
                        if (!duplicateIndices.Contains(i))
                        {
                            IStateVariableDescriptor sVar = hist.RecordDescriptor[i] as IStateVariableDescriptor;
                            if (sVar != null)
                            {
                                tecSbData.AppendFormat("{0} ", man.SelectUnitDefinition(sVar.UnitsAttribute.DimensionName, 0.0, out double _).ConvertFromSI(val));
                            }
                            else
                            {
                                tecSbData.AppendFormat("{0} ", val);
                            }
                        }
                        i++;
                    }
                    recordCount++;
                    tecSbData.AppendLine();
                }
            }

            // The count covers every record that was written, e.g. 100 records give "ZONE I=100".
            tecSbVariables.AppendFormat("ZONE I={0}\n", recordCount.ToString());
            tecSbVariables.Append(tecSbData.ToString());
            return tecSbVariables;
        }
    }
}
