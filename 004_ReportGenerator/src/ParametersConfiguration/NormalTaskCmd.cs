/*
 * Holds a command for a regular report task and converts it from and to text through the
 * TypeConverter attached by the attribute. Parsing reads comma-separated text as task id, live
 * flag and optional user name. Writing produces a space-separated text that starts with "N" and
 * holds the task id and any non-empty user name.
 */
using System.ComponentModel;
using System.Linq;

namespace ReportGenerator.ParametersConfiguration
{
    [TypeConverter(typeof(NormalTaskCmdConverter))]
    public class NormalTaskCmd
    {
        public int TaskId { get; set; }

        public bool IsLive { get; set; }

        public string Username { get; set; }
    }


    public class NormalTaskCmdConverter : TypeConverter
    {
        // Overrides the CanConvertFrom method of TypeConverter.
        // The ITypeDescriptorContext interface provides the context for the
        // conversion. Typically, this interface is used at design time to 
        // provide information about the design-time container.
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            if (sourceType == typeof(string) || sourceType == typeof(NormalTaskCmd))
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
                // Example: "42,1,jdoe" gives TaskId 42, IsLive true and Username jdoe, while
                // "42,0" gives IsLive false and an empty user name. Fewer than two parts throw
                // IndexOutOfRangeException.
                string[] v = ((string) value).Split(','); 

                int count = v.Count();

                // Only a live value of exactly 1 counts as live. The user name is read only when
                // there are exactly three parts, so "42,1,jdoe,x" drops it.
                return new NormalTaskCmd
                    {
                        TaskId = int.Parse(v[0]),
                        IsLive = int.Parse(v[1]) == 1,
                        Username = count == 3 ? v[2] : string.Empty
                    
                    };
            } 
            return base.ConvertFrom(context, culture, value);
        }

        // Overrides the ConvertTo method of TypeConverter.
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var cmd = ((NormalTaskCmd)value);
                string s = string.Empty;
                // IsLive is not written, so TaskId 42 with user jdoe becomes "N 42 jdoe" whether
                // live or not.
                s += "N ";
                s += cmd.TaskId;

                if (!string.IsNullOrEmpty(cmd.Username))
                    s += " " + cmd.Username;

                return s;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
