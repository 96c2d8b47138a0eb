namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 数据域元素，渲染为它给出的标签
	/// </summary>
	public interface IDataFieldElem
	{
		Label GetLabel();
	}
}
