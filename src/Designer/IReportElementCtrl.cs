using System.ComponentModel;
using System.Windows.Forms;

namespace PellaRa.BridaRa.Reports.Designer
{
   /// <summary>
   /// What the design surface uses of an element's control, a window control or a shape.
   /// </summary>
   public interface IReportElementCtrl
   {
      ReportElement GetElement();

      bool IsSelected { get; set; }

      bool IsActived { get; set; }

      bool Locked { get; set; }

      void Invalidate();

      event MouseEventHandler MouseDown;

      event PropertyChangedEventHandler PropertyChanged;
   }
}
