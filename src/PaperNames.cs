namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 纸张名称，PaperSizeHelper 给出其大小
	/// </summary>
	public enum PaperNames
	{
		A4,
		A4V,
		A5,
		B5,
		R3A4
	}
}
