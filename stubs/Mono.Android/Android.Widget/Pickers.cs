// Stand-in for Android.Widget's DatePicker and TimePicker (Mono.Android): the views of the picker dialogs.
// They keep the date (month counted from 0, as Android does) or time set on them.
using Android.Content;
using Android.Runtime;

namespace Android.Widget
{
    [Register ("android/widget/DatePicker", DoNotGenerateAcw = true)]
    public class DatePicker : FrameLayout
    {
        public DatePicker (Context context)
            : base (context)
        {
        }

        public int Year { get; private set; }

        public int Month { get; private set; }

        public int DayOfMonth { get; private set; }

        public void UpdateDate (int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }
    }

    [Register ("android/widget/TimePicker", DoNotGenerateAcw = true)]
    public class TimePicker : FrameLayout
    {
        public TimePicker (Context context)
            : base (context)
        {
        }

        public int Hour { get; set; }

        public int Minute { get; set; }
    }
}
