/*
 * Base data-access class whose methods each post a parameter dictionary and token to a URL through
 * HttpRequest.PostRequest and unwrap an R<T> response envelope. All share one pattern: a null
 * response returns the default (null, 0 or false) silently, code 200 returns the payload, and any
 * other code shows the server message as a Growl error, logs it under the method's name and
 * returns the default. Callers therefore cannot tell a failed call from a genuine 0, false or null
 * result. Subclasses must supply GetRouteUrl and may override any method.
 */
using HandyControl.Controls;
using TorviTro.Ui.Tables.Bean;
using TorviTro.Ui.Tables.Http;
using System.Collections.Generic;
using TorviTroCommon.Common.Log;

namespace TorviTro.Ui.Tables.Base
{
    public abstract class BaseDao
    {
        /// <summary>
        /// Each subclass supplies its route; the request methods here take the full URL from the
        /// caller instead.
        /// </summary>
        public abstract string GetRouteUrl();

        /// <summary>
        /// 获取数据
        /// </summary>
        public virtual List<Dictionary<string, object>> GetAllData(string url, Dictionary<string, object> param,
            string token)
        {
            // The payload is deserialized directly into row dictionaries, the shape
            // DefaultDocumentRenderer.Render expects.
            R<List<Dictionary<string, object>>> r =
                HttpRequest.PostRequest<R<List<Dictionary<string, object>>>>(url, param, token);
            // A null envelope returns null with no message to the user and no log entry.
            if (r == null)
            {
                return null;
            }

            // Only 200 counts as success; a 200 with null data still returns null.
            if (r.code == 200)
            {
                return r.data;
            }

            // Growl shows the server's message to the user, and the logger records it tagged with
            // the method name.
            Growl.Error(r.message, "");
            Logger.LogError("GetAllData", r.message);
            return null;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        public virtual PageBean GetDataByPage(string url, Dictionary<string, object> param, string token)
        {
            // Same flow as GetAllData, but the payload is a single PageBean for one page.
            R<PageBean> r = HttpRequest.PostRequest<R<PageBean>>(url, param, token);
            if (r == null)
            {
                return null;
            }

            if (r.code == 200)
            {
                return r.data;
            }

            Growl.Error(r.message, "");
            Logger.LogError("GetDataByPage", r.message);
            return null;
        }

        //根据ID删除数据
        public virtual int DeleteDataInfoById(string url, Dictionary<string, object> param, string token)
        {
            // The envelope is typed R<object> because the payload's type varies; each method
            // converts it with a helper.
            R<object> r = HttpRequest.PostRequest<R<object>>(url, param, token);
            if (r == null)
            {
                return 0;
            }

            if (r.code == 200)
            {
                // HttpTools.GetInt converts the untyped payload, so a server result of 0 looks the
                // same as the failure paths.
                return HttpTools.GetInt(r.data);
            }

            Growl.Error(r.message, "");
            Logger.LogError("DeleteDataInfoById", r.message);
            return 0;
        }


        //条件删除数据
        public virtual int DeleteDataInfoByCondition(string url, Dictionary<string, object> param, string token)
        {
            R<object> r = HttpRequest.PostRequest<R<object>>(url, param, token);
            if (r == null)
            {
                return 0;
            }

            if (r.code == 200)
            {
                return HttpTools.GetInt(r.data);
            }

            Growl.Error(r.message, "");
            Logger.LogError("DeleteDataInfoByCondition", r.message);
            return 0;
        }

        //条件获取数量
        public virtual int GetCountByCondition(string url, Dictionary<string, object> param, string token)
        {
            R<object> r = HttpRequest.PostRequest<R<object>>(url, param, token);
            if (r == null)
            {
                return 0;
            }

            if (r.code == 200)
            {
                // The count passes through HttpTools.GetInt, so a failed call and an empty match
                // both yield 0.
                return HttpTools.GetInt(r.data);
            }

            Growl.Error(r.message, "");
            Logger.LogError("GetCountByCondition", r.message);
            return 0;
        }

        //添加数据
        public virtual int AddNewDataInfo(string url, Dictionary<string, object> param, string token)
        {
            R<object> r = HttpRequest.PostRequest<R<object>>(url, param, token);
            if (r == null)
            {
                return 0;
            }

            if (r.code == 200)
            {
                return HttpTools.GetInt(r.data);
            }

            Growl.Error(r.message, "");
            Logger.LogError("AddNewDataInfo", r.message);
            return 0;
        }

        //添加数据
        public virtual int AddIgnoreDataInfo(string url, Dictionary<string, object> param, string token)
        {
            R<object> r = HttpRequest.PostRequest<R<object>>(url, param, token);
            if (r == null)
            {
                return 0;
            }

            if (r.code == 200)
            {
                return HttpTools.GetInt(r.data);
            }

            Growl.Error(r.message, "");
            Logger.LogError("AddIgnoreDataInfo", r.message);
            return 0;
        }

        //添加数据
        public virtual bool BatchAddData(string url, Dictionary<string, object> param, string token)
        {
            R<object> r = HttpRequest.PostRequest<R<object>>(url, param, token);
            if (r == null)
            {
                return false;
            }

            if (r.code == 200)
            {
                // The outcome is the server's boolean, converted by HttpTools.GetBool; false also
                // stands for every failure path.
                return HttpTools.GetBool(r.data);
            }

            Growl.Error(r.message, "");
            Logger.LogError("BatchAddData", r.message);
            return false;
        }

        //清空数据
        public virtual bool TruncationData(string url, Dictionary<string, object> param, string token)
        {
            R<object> r = HttpRequest.PostRequest<R<object>>(url, param, token);
            if (r == null)
            {
                return false;
            }

            if (r.code == 200)
            {
                // As in BatchAddData, success is the server's boolean, and false covers failures
                // too.
                return HttpTools.GetBool(r.data);
            }

            Growl.Error(r.message, "");
            Logger.LogError("TruncationData", r.message);
            return false;
        }

        //ID修改数据
        public virtual int UpdateDataById(string url, Dictionary<string, object> param, string token)
        {
            R<object> r = HttpRequest.PostRequest<R<object>>(url, param, token);
            if (r == null)
            {
                return 0;
            }

            if (r.code == 200)
            {
                // Update methods follow the same integer pattern as DeleteDataInfoById.
                return HttpTools.GetInt(r.data);
            }

            Growl.Error(r.message, "");
            Logger.LogError("UpdateDataById", r.message);
            return 0;
        }

        //条件修改数据
        public virtual int UpdateDataByCondition(string url, Dictionary<string, object> param, string token)
        {
            R<object> r = HttpRequest.PostRequest<R<object>>(url, param, token);
            if (r == null)
            {
                return 0;
            }

            if (r.code == 200)
            {
                return HttpTools.GetInt(r.data);
            }

            Growl.Error(r.message, "");
            Logger.LogError("UpdateDataByCondition", r.message);
            return 0;
        }

        /// <summary>
        /// The default returns null without sending any request; subclasses can override it.
        /// </summary>
        public virtual string GetStatisticsData(Dictionary<string, ParamBean> maps, string keywords)
        {
            return null;
        }
    }
}
