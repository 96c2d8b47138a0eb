/*
 * A ReportRender whose PrepareRender hook is set to a callback that does nothing.
 */
namespace PellaRa.BridaRa.Reports.Designer
{
   public class ReportPreviewRender:ReportRender
   {
      public ReportPreviewRender()
      {
         Context.PrepareRender = (elem, size) =>
         {
         };
      }
   }
}
