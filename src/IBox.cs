/*
 * Implementers need to give only read access to a Border and a Windows Forms Padding.
 */
using System.Windows.Forms;

namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 有边框和内边距的区域，用于计算内容区域
	/// </summary>
	public interface IBox
	{
		Border Border { get; }

		Padding Padding { get; }
	}
}
