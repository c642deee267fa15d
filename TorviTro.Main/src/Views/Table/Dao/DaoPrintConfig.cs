/*
 * Supplies the route "/print/config" to BaseDao through GetRouteUrl, with one lazily created
 * shared instance.
 */
using TorviTro.Ui.Tables.Base;

namespace TorviTro.Main.Views.Table.Dao
{
    class DaoPrintConfig : BaseDao
    {
        private static DaoPrintConfig _instance;
        public static DaoPrintConfig Instance => _instance ?? (_instance = new DaoPrintConfig());

        public override string GetRouteUrl()
        {
            return "/print/config";
        }
    }
}
