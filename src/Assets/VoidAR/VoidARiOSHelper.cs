// The native VoidAR plugin on iOS, linked as "__Internal".
public class VoidARiOSHelper : VoidARDefaultHelper
{
}
