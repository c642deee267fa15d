using TorviTro.Ui.Print.Template;

namespace TorviTro.Ui.Print.Render
{
    /// <summary>
    /// Create lays out the fixed structure of the document, and Render then fills it with data.
    /// PrintHelper always calls them in that order.
    /// </summary>
    public interface IDocumentRenderer
    {
        /// <summary>
        /// 创建文档
        /// </summary>
        /// <param name="doc">文档</param>
        void Create(PrintTemplate doc);

        /// <summary>
        /// 渲染文档
        /// </summary>
        /// <param name="doc">文档</param>
        /// <param name="data">渲染数据</param>
        void Render(PrintTemplate doc, object data);
    }
}
