/*
 * Result of reading a map file: the parsed blocks and groups, each dictionary keyed by the
 * element's Name and stored as passed in.
 */
using System.Collections.Generic;

namespace TorviTro.Main.Views.Map.Controllers.Config
{
    public class MapConfigBean
    {
        public Dictionary<string, ShapeConfigBean> Shapes { get; }
        public Dictionary<string, GroupConfigBean> Groups { get; }

        public MapConfigBean(Dictionary<string, ShapeConfigBean> shapes, Dictionary<string,GroupConfigBean>  groups)
        {
            Shapes = shapes;
            Groups = groups;
        }
    }
}
