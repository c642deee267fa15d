/*
 * Supplies one shared lookup of filterable block properties, keyed by property name, each paired
 * with a Chinese display label and the flag false. The dictionary is built on the first request
 * and the same instance is returned afterward, so a change made through it by any caller is seen
 * by all later callers.
 */
using System.Collections.Generic;
using TorviTroMap.Panels;

namespace TorviTro.Main.Views.Map.Edit
{
    public class MapFilterManager
    {
        /// <summary>
        /// Null until GetBlockFilter is first called.
        /// </summary>
        static Dictionary<string, FilterBean> _blockFilter;
      
        public static Dictionary<string, FilterBean> GetBlockFilter()
        {
            if (_blockFilter == null)
            {
                Dictionary<string, FilterBean> filters = new Dictionary<string, FilterBean>();
                filters.Add("Name", new FilterBean("Name", "名称", false));
                filters.Add("Text", new FilterBean("Text", "文本", false));
                filters.Add("Content", new FilterBean("Content", "内容", false));

                filters.Add("Location", new FilterBean("Location", "位置", false));
                filters.Add("TextDirection", new FilterBean("TextDirection", "方向", false));
                filters.Add("Size", new FilterBean("Size", "大小", false));
                filters.Add("Type", new FilterBean("Type", "类型", false));

                filters.Add("Color", new FilterBean("Color", "颜色", false));
                filters.Add("FontSize", new FilterBean("FontSize", "字体大小", false)); 
                _blockFilter = filters;
            }

            return _blockFilter;
        }


      
    }

}
