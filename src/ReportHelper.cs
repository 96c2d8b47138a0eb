/*
 * Creates report documents and elements, either fresh with type-specific default sizes or as deep
 * clones of a template, and hands each one a running Index per type. The counters live in one
 * dictionary per helper instance, and Default gives a lazily created shared instance.
 * UpdateIndexes reseeds the counters from an existing document so that new elements get numbers
 * above those already present. The static methods order elements for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using PellaRa.BridaRa.Reports.Serialization;
using System.Windows.Forms;

namespace PellaRa.BridaRa.Reports
{
	/// <summary>
	/// 封装一些ReportDocument, ReportElement创建，维护一些元素索引
	/// </summary>
	public class ReportHelper : IReportHelper
	{
        #region BasicNames
		public static readonly string DocumentTypeName = "Document";
		public static readonly string LineTypeName = "Line";
		public static readonly string ImageTypeName = "Image";
		public static readonly string DataFieldTypeName = "DataField";
		public static readonly string LabelTypeName = "Label";
		public static readonly string CurveTypeName = "Curve";
		public static readonly string TableTypeName = "Table";
		#endregion

		#region Default
		private static IReportHelper _default;

		public static IReportHelper Default
		{
			get
			{
				if (_default == null)
				{
					_default = new ReportHelper();

				}
				return _default;
			}
		}
		#endregion

		private Dictionary<string, int> _indexes;

		/// <summary>
		/// Starts a type not seen before at 0 and increments it, so the first call returns 1 and
		/// each later call returns one more.
		/// </summary>
		private int GetElementIndex(string type)
		{
			if (!_indexes.ContainsKey(type))
			{
				_indexes[type] = 0;
			}
			_indexes[type]++;
			return _indexes[type];
		}

		public ReportHelper()
		{
			_indexes = new Dictionary<string, int>();
		}

		/// <summary>
		/// Each element increments its type's counter, which is then raised to the element's Index
		/// if that is higher. For Label indexes 3 then 1, the counter goes to 1 and is raised to 3,
		/// then goes to 4, so the next Label gets 5.
		/// </summary>
		public void UpdateIndexes(ReportDocument document)
		{
			_indexes.Clear();
			foreach (var section in document.Sections)
			{
				foreach (var element in section.Elements)
				{
					if (this.GetElementIndex(element.Type) < element.Index)
					{
						_indexes[element.Type] = element.Index;
					}
				}
			}
		}

		#region Create
		public ReportDocument CreateDocument(ReportDocument templateDocument = null)
		{
			ReportDocument doc = null;
			if (templateDocument != null)
			{
				// The template is deep-cloned and Clear is called only on the copy, so the
				// template itself is left unchanged.
				doc = SerializationHelper.DeepClone(templateDocument);
				doc.Clear();
			}
			else
			{
				doc = new ReportDocument();
			}
			return doc;
		}

		/// <summary>
		/// 根据类型新建元素，或者拷贝已有的模板元素
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="templateElement"></param>
		/// <returns></returns>
		public T CreateElement<T>(T templateElement = null) where T : ReportElement
		{
			if (templateElement != null)//根据模板拷贝
			{
				T newElement = SerializationHelper.DeepClone(templateElement);
				// Index is a readonly field, so the copied Index is replaced through reflection
				// with the next number for the clone's type. The clone is also made visible in the
				// designer.
				newElement.GetType().GetField("Index").SetValue(newElement, GetElementIndex(newElement.Type));
				newElement.DesignVisible = true;
				return newElement;
			}
			Type type = typeof(T);
			#region CreateElementByType
			if (type == typeof(ReportImageElement))
			{
				var elem = (ReportImageElement)Activator.CreateInstance(type, new object[] { this.GetElementIndex(ImageTypeName) });
				elem.Size = new Size(100, 100);
				return elem as T;
			}
			if (type == typeof(ReportDataFieldElement))
			{
				return Activator.CreateInstance(type, new object[] { this.GetElementIndex(DataFieldTypeName) }) as T;
			}
			if (type == typeof(ReportLabelElement))
			{
				return (T)Activator.CreateInstance(type, new object[] { this.GetElementIndex(LabelTypeName) });
			}
			if (type == typeof(ReportLineElement))
			{
				return (T)Activator.CreateInstance(type, new object[] { this.GetElementIndex(LineTypeName) });
			}
			if (type == typeof(ReportCurveElement))
			{
				var elem = (ReportCurveElement)Activator.CreateInstance(type, new object[] { this.GetElementIndex(CurveTypeName) });
				elem.Size = new Size(300, 200);
				return elem as T;
			}
			if (type == typeof(ReportTableElement))
			{
				var elem = (ReportTableElement)Activator.CreateInstance(type, new object[] { this.GetElementIndex(TableTypeName) });
				elem.Size = new Size(300, 200);
				elem.Columns.Add(new TableColumn() { Header = "header1", Width = 100 });
				elem.Columns.Add(new TableColumn() { Header = "header2", Width = 100 });
				return elem as T;
			}
			#endregion

			// Any other type, including other subclasses of ReportElement, is rejected.
			throw new NotImplementedException(type.FullName);
		}
		#endregion

		#region 静态方法
		/// <summary>
		/// 排序规则，线条元素在前，其他元素，按添加时间从小到大排序
		/// </summary>
		/// <param name="elements"></param>
		/// <returns></returns>
		public static IList<ReportElement> Sort(IEnumerable<ReportElement> elements)
		{
			// Lines get key 1 and every other element key 2, so lines come first and each group is
			// ordered by ascending ZIndex. OrderBy is stable, so elements with equal keys keep
			// their input order.
			return		elements.OrderBy(x => x.Type == LineTypeName ? 1 : 2)//线条元素优先排序
											.ThenBy(x => x.ZIndex).ToList();//按添加时间从小到大排序
		}
        

		/// <summary>
		/// 按元素添加到界面上(元素实例化)的顺序给元素排序
		/// <para>排序规则：线条（横线，竖线，斜着的线）， 图片，曲线 ，表格， 隐含数据域（数据域的字体颜色改为白色就是隐含数据域，隐含数据域颜色为白色不会被看到，但还是会被浏览控件识别）， 文本</para>
		/// </summary>
		/// <param name="elements"></param>
		/// <returns></returns>
		public static IList<ReportElement> SortByType(IEnumerable<ReportElement> elements)
        {
			// Sorting these keys in descending order puts types without a key, such as DataField,
			// first at 90, then Label, Table, Curve and Image, with Line last.
			return elements.OrderByDescending(x => x.Type == LineTypeName ? 10 : x.Type == ImageTypeName ? 20 : x.Type == CurveTypeName ? 30 : x.Type == TableTypeName ? 40 : x.Type == LabelTypeName ? 50 : 90).ToList();
		}
		#endregion
	}
}
