/*
 * Both factory methods take an optional template that defaults to null, and CreateElement accepts
 * only ReportElement types.
 */
namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 创建文档和元素，维护元素索引
	/// </summary>
	public interface IReportHelper
	{
		ReportDocument CreateDocument(ReportDocument templateDocument = null);

		T CreateElement<T>(T templateElement = null) where T : ReportElement;

		void UpdateIndexes(ReportDocument document);
	}
}
