/*
 * Its type serves as the step-dictionary key for the color ticket builder.
 */
namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFTools.PDFTools
{
    public class PDFColorTicket
    {
        public static readonly string TicketKey = "PDFColor";
       
    }
}
