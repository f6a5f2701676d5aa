// Stand-in for Microsoft.Win32.TaskScheduler.TriggerEditDialog of TaskSchedulerEditor (not served by any registry).
// The configurator sets Trigger and Text, calls ShowDialog() and on DialogResult.OK reads Trigger back
// (ReportGenerationView, MainWindow, BaseWindow.TredDialog). The dialog shows the trigger's schedule (daily,
// weekly or monthly), its start and its interval, and on OK builds a new trigger of the chosen kind.
using System;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.Win32.TaskScheduler
{
    public class TriggerEditDialog : Form
    {
        private static readonly DaysOfTheWeek[] WeekDays =
        {
            DaysOfTheWeek.Monday, DaysOfTheWeek.Tuesday, DaysOfTheWeek.Wednesday, DaysOfTheWeek.Thursday,
            DaysOfTheWeek.Friday, DaysOfTheWeek.Saturday, DaysOfTheWeek.Sunday
        };

        private readonly ComboBox kind = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly DateTimePicker start = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "g", Width = 200 };
        private readonly NumericUpDown interval = new NumericUpDown { Minimum = 1, Maximum = 365, Width = 60 };
        private readonly CheckedListBox days = new CheckedListBox { CheckOnClick = true, Height = 110, Width = 200 };
        private readonly NumericUpDown dayOfMonth = new NumericUpDown { Minimum = 1, Maximum = 31, Width = 60 };
        private Trigger trigger;

        public TriggerEditDialog()
        {
            Text = "Trigger";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            kind.Items.AddRange(new object[] { "Daily", "Weekly", "Monthly" });
            days.Items.AddRange(WeekDays.Cast<object>().ToArray());
            kind.SelectedIndexChanged += (s, e) => UpdateFields();

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) => trigger = BuildTrigger();
            AcceptButton = ok;
            CancelButton = cancel;

            var layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
            AddRow(layout, "Schedule", kind);
            AddRow(layout, "Start", start);
            AddRow(layout, "Every (days/weeks)", interval);
            AddRow(layout, "On", days);
            AddRow(layout, "Day of month", dayOfMonth);
            var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            layout.Controls.Add(buttons);
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);

            Trigger = new DailyTrigger();
        }

        /// <summary>
        /// The trigger shown; after OK the trigger built from the dialog's fields.
        /// </summary>
        public Trigger Trigger
        {
            get { return trigger; }
            set
            {
                trigger = value;
                ShowTrigger(value);
            }
        }

        private static void AddRow(TableLayoutPanel layout, string label, Control control)
        {
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(control);
        }

        private void ShowTrigger(Trigger value)
        {
            start.Value = value == null || value.StartBoundary == DateTime.MinValue ? DateTime.Now : value.StartBoundary;
            interval.Value = 1;
            dayOfMonth.Value = 1;
            for (var i = 0; i < days.Items.Count; i++) days.SetItemChecked(i, false);

            var weekly = value as WeeklyTrigger;
            var monthly = value as MonthlyTrigger;
            var daily = value as DailyTrigger;
            if (weekly != null)
            {
                kind.SelectedIndex = 1;
                interval.Value = Math.Max((short)1, weekly.WeeksInterval);
                for (var i = 0; i < WeekDays.Length; i++) days.SetItemChecked(i, (weekly.DaysOfWeek & WeekDays[i]) != 0);
            }
            else if (monthly != null)
            {
                kind.SelectedIndex = 2;
                if (monthly.DaysOfMonth != null && monthly.DaysOfMonth.Length > 0) dayOfMonth.Value = monthly.DaysOfMonth[0];
            }
            else
            {
                kind.SelectedIndex = 0;
                if (daily != null) interval.Value = Math.Max((short)1, daily.DaysInterval);
            }
            UpdateFields();
        }

        private void UpdateFields()
        {
            interval.Enabled = kind.SelectedIndex != 2;
            days.Enabled = kind.SelectedIndex == 1;
            dayOfMonth.Enabled = kind.SelectedIndex == 2;
        }

        private Trigger BuildTrigger()
        {
            Trigger result;
            switch (kind.SelectedIndex)
            {
                case 1:
                    var selected = days.CheckedItems.Cast<DaysOfTheWeek>().Aggregate((DaysOfTheWeek)0, (all, d) => all | d);
                    result = new WeeklyTrigger(selected == 0 ? DaysOfTheWeek.Monday : selected, (short)interval.Value);
                    break;
                case 2:
                    result = new MonthlyTrigger((int)dayOfMonth.Value);
                    break;
                default:
                    result = new DailyTrigger((short)interval.Value);
                    break;
            }
            result.StartBoundary = start.Value;
            return result;
        }
    }
}
