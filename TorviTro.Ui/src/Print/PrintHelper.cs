using System;
using System.IO;
using System.IO.Packaging;
using System.Windows.Documents;
using System.Windows.Xps;
using TorviTro.Ui.Print.Render;
using TorviTro.Ui.Print.Template;
using System.Windows.Xps.Packaging;

namespace TorviTro.Ui.Print
{
    public class PrintHelper
    {
        /// <summary>
        /// 加载文档
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="renderer">渲染器</param>
        public static FlowDocument LoadDocumentAndRender(object data, IDocumentRenderer renderer = null)
        {
            //创建模版
            var template = new PrintTemplate();
            FlowDocument doc = template.Document;
            // A 50-unit padding applies on every side. DataContext lets bindings in the template
            // resolve against the data.
            doc.PagePadding = new System.Windows.Thickness(50);
            doc.DataContext = data;

            //渲染文档
            if (renderer != null)
            {
                // Create builds the structure and must run before Render, which looks up the
                // blocks that Create made.
                renderer.Create(template);
                renderer.Render(template, data);
            }
            return doc;
        }

        /// <summary>
        /// 创建文档
        /// </summary>
        /// <param name="doc">文档</param>
        /// <returns>xps文档</returns>
        public static XpsDocument CreateDocument(FlowDocument doc)
        {
            var memory = new MemoryStream();
            //将内存流打包
            var package = System.IO.Packaging.Package.Open(memory, FileMode.Create, FileAccess.ReadWrite);
            //定义xps打包路径
            var packUri = new Uri("pack://InMemoryDocument" + Guid.NewGuid().ToString("N") + ".xps");
            // Each document gets its own pack URI, so a viewer that is still open keeps its package
            // for the pages it loads later; adding under a registered URI would throw.
            PackageStore.RemovePackage(packUri);
            PackageStore.AddPackage(packUri, package);
            //创建xpsDocument
            var xpsDoc = new XpsDocument(package, CompressionOption.Fast, packUri.AbsoluteUri);
            //生成写xps对象
            XpsDocumentWriter xpsDocWriter = XpsDocument.CreateXpsDocumentWriter(xpsDoc);
            //开始输出
            xpsDocWriter.Write(((IDocumentPaginatorSource)doc).DocumentPaginator);
            return xpsDoc;
        }
    }
}
