/*
 * Declares four image display modes; Normal, as the first member, is the enum's default value.
 */
namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 图片在元素区域中的显示方式
	/// </summary>
	public enum ImageSizeMode
	{
		Normal,
		StretchImage,
		CenterImage,
		Zoom
	}
}
