// The native VoidAR plugin on Android.
public class VoidARAndroidHelper : VoidARDefaultHelper
{
}
