/*
 * Shows any data object as a print preview: the constructor builds and renders a flow document at
 * once, then queues LoadXps at application-idle priority to paginate it into XPS pages for the
 * DvPrint viewer.
 */
using System;
using System.Windows.Controls;
using TorviTro.Ui.Print.Render;

namespace TorviTro.Ui.Print
{
    /// <summary>
    /// Logica di interazione per PanelPrintViewer.xaml
    /// </summary>
    public partial class PanelPrintViewer : UserControl
    {
        private readonly object _mData;
        private readonly System.Windows.Documents.FlowDocument _mDoc;
        public PanelPrintViewer(object data 
            , IDocumentRenderer renderer = null)
        {
            InitializeComponent();
            _mData = data;
            // A null renderer leaves only the styled template with no blocks.
            _mDoc = PrintHelper.LoadDocumentAndRender(data, renderer);
            Dispatcher?.BeginInvoke((Action)LoadXps, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        public void LoadXps()
        {
            var xpsDoc = PrintHelper.CreateDocument(_mDoc);
            DvPrint.Document = xpsDoc.GetFixedDocumentSequence();
            xpsDoc.Close();
        }
    }
}
