/*
 * Supplies the route "/print/log" to BaseDao through GetRouteUrl; one shared instance is created
 * on first use.
 */
using TorviTro.Ui.Tables.Base;

namespace TorviTro.Main.Views.Table.Dao
{
    class DaoPrintLog : BaseDao
    {
        private static DaoPrintLog _instance;
        public static DaoPrintLog Instance => _instance ?? (_instance = new DaoPrintLog());

        public override string GetRouteUrl()
        {
            return "/print/log";
        }
    }
}
