/*
 * Receives the result of a scan through one callback.
 */
namespace Bill.UI.Scan
{
    public interface IScanListener
    {
        void GotScanResult(ScanResult result);
    }
}
