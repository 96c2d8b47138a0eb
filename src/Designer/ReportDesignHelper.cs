/*
 * A static factory that maps a report element type name to its designer control. One overload
 * wraps an existing element by switching on its Type and casting to the matching element class.
 * The other builds a control for a type name at a given point, creating a default element when
 * none is passed. An unknown type name throws NotSupportedException in both overloads.
 */
using System.Drawing;

namespace PellaRa.BridaRa.Reports.Designer
{
   public static class ReportDesignHelper
   {
      public static IReportElementCtrl CreateElementCtrl(ReportElement element)
      {
         // The cast after each Type match throws InvalidCastException if the element object is not
         // of the matching class.
         if (element.Type == ReportHelper.ImageTypeName)
         {
            return new ReportImageCtrl((ReportImageElement)element);
         }
         else if (element.Type == ReportHelper.DataFieldTypeName)
         {
            return new ReportDataFieldCtrl((ReportDataFieldElement)element);
         }
         else if (element.Type == ReportHelper.LineTypeName)
         {
            return new ReportLineCtrl((ReportLineElement) element);
         }
         else if (element.Type == ReportHelper.LabelTypeName)
         {
            return new ReportLabelCtrl((ReportLabelElement)element);
         }
         else if (element.Type == ReportHelper.CurveTypeName)
         {
            return new ReportCurveCtrl((ReportCurveElement)element);
         }
         else if(element.Type==ReportHelper.TableTypeName)
         {
            return new ReportTableCtrl((ReportTableElement)element);
         }

         throw new System.NotSupportedException(element.Type);
      }

		/// <summary>
		/// Location is set by object initializer after the constructor runs, so it replaces any
		/// position the control took from elm.
		/// </summary>
		public static IReportElementCtrl CreateElementCtrl(string reportElementTypeName , Point location, ReportElement elm=null)
		{
         if (reportElementTypeName==ReportHelper.DataFieldTypeName)
         {
            if (elm==null)
            {
               return new ReportDataFieldCtrl(){ Location=location };
            }
            return new ReportDataFieldCtrl((ReportDataFieldElement)elm){ Location=location };
         }
         else if (reportElementTypeName==ReportHelper.LabelTypeName)
         {
            if (elm==null)
            {
               return new ReportLabelCtrl(){Location=location};
            }
            return new ReportLabelCtrl((ReportLabelElement)elm){Location=location};
         }
         else if (reportElementTypeName==ReportHelper.LineTypeName)
         {
            ReportLineCtrl ctrl=null;
            if (elm==null)
            {
               ctrl=new ReportLineCtrl(){StartPoint=location};
            }
            else
            {
               ctrl=new ReportLineCtrl((ReportLineElement)elm){StartPoint=location};
            }
            // A new line is placed through its start point and made horizontal and 100 pixels
            // long. Example: location (10,30) gives an end point of (110,30).
            ctrl.EndPoint=new Point(ctrl.StartPoint.X+100, ctrl.StartPoint.Y);
            return ctrl;
         }
         else if (reportElementTypeName==ReportHelper.ImageTypeName)
         {
            ReportImageCtrl ctrl=null;
            if (elm==null)
            {
               ctrl=new ReportImageCtrl(){Location=location};
            }
            else
            {
               ctrl=new ReportImageCtrl((ReportImageElement)elm){Location=location};
            }
            return ctrl;
         }
         else if (reportElementTypeName==ReportHelper.CurveTypeName)
         {
            ReportCurveCtrl ctrl=null;
            if (elm==null)
            {
               ctrl=new ReportCurveCtrl(){Location=location};
            }
            else
            {
               ctrl=new ReportCurveCtrl((ReportCurveElement)elm){Location=location};
            }
            return ctrl;
         }
         else if (reportElementTypeName==ReportHelper.TableTypeName)
         {
            ReportTableCtrl ctrl=null;
            if (elm==null)
            {
               ctrl=new ReportTableCtrl(){Location=location};
            }
            else
            {
               ctrl=new ReportTableCtrl((ReportTableElement)elm){Location=location};
            }
            return ctrl;
         }
			throw new System.NotSupportedException(reportElementTypeName);
		}
   }
}
