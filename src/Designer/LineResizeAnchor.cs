namespace PellaRa.BridaRa.Reports.Designer
{
   /// <summary>
   /// The end of a line that a handle moves.
   /// </summary>
   public enum LineResizeAnchor
   {
      StartPoint,
      EndPoint
   }
}
