/*
 * Loads the lookbook item list from an XML file on disk and keeps it in the ASP.NET cache. The
 * cache entry depends on that file, so editing the file evicts it, and the next call rereads the
 * file and reinserts the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Albelio.Web.Models.Fenmetor.Lookbook;
using System.Web;

namespace Albelio.Web.Fenmetor
{
    public class Lookbook
    {
        public List<ItemListModel> ListOfLookbookItems() { 
            string key = "lookbook";
            List<ItemListModel> objlookbook;
            if (HttpContext.Current.Cache.Get(key) == null)
            {
                string path = HttpContext.Current.Server.MapPath("~/content/Images/uploaded/lookbook/lookbook.xml");

                DataSet ds = new DataSet();
                ds.ReadXml(path);
                objlookbook = new List<ItemListModel>();
                // Columns are read by position from the first table: column 0 is the id, then
                // image, then caption. An id that is not numeric makes Convert.ToInt32 throw.
                objlookbook = ds.Tables[0].AsEnumerable()
                     .Select(rows => new ItemListModel
                     {
                         id = Convert.ToInt32(rows[0].ToString()),
                         Image = rows[1].ToString(),
                         Caption = rows[2].ToString(),
                     }).ToList();
                HttpContext.Current.Cache.Insert(key, objlookbook, new System.Web.Caching.CacheDependency(path));
            }
            else {

                objlookbook=(List<ItemListModel>)HttpContext.Current.Cache.Get(key);
                
            }
            return objlookbook;
        }
    }
}
