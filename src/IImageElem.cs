/*
 * Pairs a System.Drawing image with the ImageSizeMode used to place it.
 */
using System.Drawing;

namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 可以渲染为图片的元素
	/// </summary>
	public interface IImageElem
	{
		Image Image { get; }

		ImageSizeMode SizeMode { get; }
	}
}
