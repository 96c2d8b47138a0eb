/*
 * Content element holding an image and its size mode, both stored in the shared property
 * dictionary.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;


namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 报表元素-图片
	/// </summary>
	[Serializable]
	[DefaultProperty("Image")]
	public class ReportImageElement : ReportContentElement, IImageElem 
	{

		public ReportImageElement(int index)
			: base("Image",index)
		{
			// Only this public constructor sets SizeMode. Subclasses that use the protected
			// constructor read the enum value for 0 from the missing key.
			SizeMode = ImageSizeMode.StretchImage;
		}

		protected ReportImageElement(string type, int index)
			: base(type, index)
		{
		}

		#region Properties

		[Category("Data"), DefaultValue(typeof(Image), null), Description("image of the element")]
		public Image Image
		{
			get
			{
				return properties.Get<Image>("Image");
			}

			set
			{
				// Image is not compared before it is stored, so each assignment raises
				// PropertyChanged, and assigning null removes the key.
				properties.Set<Image>("Image", value);
			}
		}

		[Category("Appearance"), DefaultValue(typeof(ImageSizeMode),"Normal"), Description("size mode of the image")]
		public ImageSizeMode SizeMode
		{
			get
			{
				return (ImageSizeMode)properties.Get<int>("SizeMode");
			}
			set
			{
				this.properties.Set("SizeMode", (int)value);
			}
		}

		#endregion

		protected ReportImageElement(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		
		}

	}
}
