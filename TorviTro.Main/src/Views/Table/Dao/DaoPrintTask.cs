/*
 * Supplies the route "/print/task" to BaseDao through GetRouteUrl, with a single shared instance
 * created lazily on first access.
 */
using TorviTro.Ui.Tables.Base;

namespace TorviTro.Main.Views.Table.Dao
{
    public class DaoPrintTask : BaseDao
    {
        private static DaoPrintTask _instance;
        public static DaoPrintTask Instance => _instance ?? (_instance = new DaoPrintTask());

        public override string GetRouteUrl()
        {
            return "/print/task";
        }
    }
}
