/*
 * Supplies the text together with its font, color, alignment and an integer rotation angle.
 */
using System.Drawing;

namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 可以渲染为文本的元素
	/// </summary>
	public interface ILabelElem
	{
		string Text { get; }

		Font Font { get; }

		Color Color { get; }

		ContentAlignment Alignment { get; }

		int RotateAngle { get; }
	}
}
