/*
 * Plain data holders: PageBean carries paging counters plus a list of key-value records, and R<T>
 * wraps a payload with a status code and message.
 */
using System;
using System.Collections.Generic;

namespace TorviTro.Ui.Tables.Bean
{
    public class PageBean
    {
        public int current;
        public int total;
        public int page;
        public int size;
        public List<Dictionary<string, Object>> records;
    }
    // 统一返回格式
    public class R<T>
    {
        public int code = 200;
        public string message = "success";
        public T data;
    }
}
