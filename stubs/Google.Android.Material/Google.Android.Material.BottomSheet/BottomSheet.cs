// Stand-in for Google.Android.Material.BottomSheet (Material Components): BottomSheetDialog and
// BottomSheetDialogFragment, a dialog sliding up from the bottom. They behave as the dialog and dialog
// fragment they derive from.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Google.Android.Material.BottomSheet
{
    [Register ("com/google/android/material/bottomsheet/BottomSheetDialog", DoNotGenerateAcw = true)]
    public class BottomSheetDialog : AndroidX.AppCompat.App.AppCompatDialog
    {
        public BottomSheetDialog (Context context)
            : base (context)
        {
        }

        public BottomSheetDialog (Context context, int theme)
            : base (context, theme)
        {
        }
    }

    [Register ("com/google/android/material/bottomsheet/BottomSheetDialogFragment", DoNotGenerateAcw = true)]
    public class BottomSheetDialogFragment : AndroidX.AppCompat.App.AppCompatDialogFragment
    {
        public BottomSheetDialogFragment ()
        {
        }

        protected BottomSheetDialogFragment (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public override Dialog OnCreateDialog (Bundle savedInstanceState) => new BottomSheetDialog (Activity, Theme);
    }
}
