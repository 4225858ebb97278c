// Stand-in for the Samsung C1810 driver check (CCheckPrinter, a native check of the installed driver's
// origin): no Samsung driver can be verified here, so it refuses.
namespace FenneTec
{
    public class CCheckPrinter
    {
        public static bool CheckSamungC1810()
        {
            return false;
        }
    }
}
