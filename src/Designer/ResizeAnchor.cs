namespace PellaRa.BridaRa.Reports.Designer
{
   /// <summary>
   /// The resize handle of a content control that the mouse is over.
   /// </summary>
   public enum ResizeAnchor
   {
      None,
      MiddleRight,
      BottomCenter
   }
}
