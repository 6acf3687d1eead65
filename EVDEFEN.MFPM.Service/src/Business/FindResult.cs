/*
 * Holds the result of a printer lookup: the printer found and a status text.
 */
namespace EVDEFEN.MFPM.Service.Business {
    public class FindResult {
        public PrintersControl.Printers.Printer PrinterFound { get; set; }
        public string Status { get; set; }
    }
}
