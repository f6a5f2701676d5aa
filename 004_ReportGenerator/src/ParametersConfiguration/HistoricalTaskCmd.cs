/*
 * Holds a command to rerun a historical report and converts it from and to text through the
 * TypeConverter attached by the attribute. Parsing splits the text at '/' or spaces and reads the
 * tokens as task id, user name, a mode number and, for mode 2, two dates. Writing builds a
 * space-separated text that starts with "H", leaves out an empty user name and turns the two flags
 * back into the mode.
 */
using System;
using System.ComponentModel;

namespace ReportGenerator.ParametersConfiguration
{
    [TypeConverter(typeof (HistoricalTaskCmdConverter))]
    public class HistoricalTaskCmd
    {
        public int TaskId { get; set; }

        public bool withNewData { get; set; }

        public bool withCustomDates { get; set; }

        public string Username { get; set; }

        public string FirstDate { get; set; }

        public string LastDate { get; set; }
    }

    public class HistoricalTaskCmdConverter : TypeConverter
    {
        // Overrides the CanConvertFrom method of TypeConverter.
        // The ITypeDescriptorContext interface provides the context for the
        // conversion. Typically, this interface is used at design time to 
        // provide information about the design-time container.
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof (string) || sourceType == typeof (HistoricalTaskCmd))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        // Overrides the ConvertFrom method of TypeConverter.
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Fewer than three tokens, or fewer than five in mode 2, throw
                // IndexOutOfRangeException; a non-numeric task id or mode throws FormatException.
                string[] v = ((string) value).Split('/', ' '); //'/' single character or a '/'-character in the config

                // Any nonzero mode sets withNewData, and only 2 adds custom dates. Example:
                // "12/jdoe/2/2013-05-01T00:00/2013-05-01T23:59" gives TaskId 12, both flags true
                // and those dates, while "12/jdoe/1" gives new data and empty dates.
                bool withDates = Int32.Parse(v[2]) == 2;

                return new HistoricalTaskCmd
                {
                    TaskId = Int32.Parse(v[0]),
                    Username = v[1],
                    withNewData = (Int32.Parse(v[2]) != 0),
                    withCustomDates = withDates,
                    FirstDate = withDates ? v[3] : String.Empty,
                    LastDate = withDates ? v[4] : String.Empty
                };
            }
            return base.ConvertFrom(context, culture, value);
        }

        // Overrides the ConvertTo method of TypeConverter.
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof (string))
            {
                var cmd = ((HistoricalTaskCmd) value);
                string s = string.Empty;
                s += "H ";
                s += cmd.TaskId;

                if (!String.IsNullOrEmpty(cmd.Username))
                    s += " " + cmd.Username;

                // withCustomDates yields 2 only together with withNewData; without new data the
                // mode is 0. Example: TaskId 7 with no user name and both flags set gives "H 7 2"
                // followed by the two dates.
                if (cmd.withNewData)
                {
                    if (cmd.withCustomDates)
                        s += " 2";
                    else
                        s += " 1";
                }
                else
                    s += " 0";

                if (cmd.withCustomDates)
                    s += " " + cmd.FirstDate + " " + cmd.LastDate;

                return s;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
