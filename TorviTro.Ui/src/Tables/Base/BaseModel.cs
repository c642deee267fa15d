/*
 * Exposes the column name "id" as a shared static constant.
 */
namespace TorviTro.Ui.Tables.Base
{
    public class BaseModel
    {
        public static readonly string ColumnId = "id";
    }
}
